using System.Windows;

namespace ThingMagic.URA2
{
    /// <summary>
    /// The program's main window; it hosts the wizard pages, which bind against it.
    /// </summary>
    public partial class DashboardView : Window
    {
        public DashboardView()
        {
            InitializeComponent();
        }
    }
}
