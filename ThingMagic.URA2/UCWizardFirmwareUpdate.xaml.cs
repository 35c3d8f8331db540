using System.Windows.Controls;

namespace ThingMagic.URA2
{
    /// <summary>
    /// Interaction logic for UCWizardFirmwareUpdate.xaml
    /// </summary>
    public partial class ucWizardFirmwareUpadate : UserControl
    {
        public ucWizardFirmwareUpadate()
        {
            // No DataContext is set here, so it inherits its host's.
            InitializeComponent();
        }
    }
}
