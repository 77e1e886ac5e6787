using System;
using System.Windows;

namespace SellaVia.Update.WpfDialog.Example
{
    /// <summary>
    /// Checks for an update of DemoApp 1.0.0.0 in the background and shows the update window
    /// </summary>
    class Program
    {
        /// <summary>
        /// WPF windows need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Created first so the windows below have an Application to belong to.
            Application application = new Application();
            new BackgroundUpdateCheck().Start("DemoApp", new Version(1, 0, 0, 0));
            new UpdateWindow().ShowDialog("DemoApp", new Version(1, 0, 0, 0));
        }
    }
}
