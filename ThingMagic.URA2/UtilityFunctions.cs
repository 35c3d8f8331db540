using System.Windows;

namespace ThingMagic.URA2
{
    public static class UtilityFunctions
    {
        /// <summary>
        /// The program's dashboard view: its main window, which is set as soon as that window is
        /// created, before it builds the pages it hosts.
        /// </summary>
        public static DashboardView GetDashboardViewInstance()
        {
            return (DashboardView)Application.Current.MainWindow;
        }
    }
}
