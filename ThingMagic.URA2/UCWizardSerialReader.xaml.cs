/*
 * Code-behind for a WPF user control that builds its XAML content and sets its binding source.
 */
using System.Windows.Controls;

namespace ThingMagic.URA2
{
    /// <summary>
    /// Interaction logic for ucWizardSerialReader.xaml
    /// </summary>
    public partial class ucWizardSerialReader : UserControl
    {
        public ucWizardSerialReader()
        {
            InitializeComponent();
            // Bindings in this control's XAML resolve against whatever GetDashboardViewInstance
            // returns.
            this.DataContext = UtilityFunctions.GetDashboardViewInstance();
        }
    }
}
