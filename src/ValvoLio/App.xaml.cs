using System;
using System.Windows;
using ValvoLio.APIManager;

namespace ValvoLio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Stops the service's callbacks to this process, then ends the application.
        /// </summary>
        public void AppShutdown()
        {
            try
            {
                FentetiaGateway.Instance.DAXAdvanced.UnregisterCallback();
            }
            catch (Exception)
            {
            }
            Shutdown();
        }
    }
}
