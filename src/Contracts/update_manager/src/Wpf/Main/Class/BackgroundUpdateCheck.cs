/*
 * Runs an update search on a BackgroundWorker for the host application and, when an update is
 * reported, asks the user whether to get it. Start fills a ProgramData from the given or
 * entry-assembly name and version, captures a dispatcher and starts the worker, whose DoWork
 * passes that data to UpdateManager.SearchUpdate. The completion handler raises
 * UpdateSearchCompleted through the dispatcher, then for an available update shows a confirmation
 * box and, on OK, the warranty dialog. The link is opened and the main window closed only if that
 * dialog is accepted and the link is an absolute http or https URI.
 */
using System;
using System.Linq;
using SellaVia.Update.Contracts;
using System.Windows.Threading;
using System.Windows;
using System.Diagnostics;
using SellaVia.Update.WpfDialog.Properties;
using System.Threading;
using System.Reflection;

namespace SellaVia.Update.WpfDialog
{
    public class BackgroundUpdateCheck
    {
        /// <summary>
        /// Version shown to the user as the installed one; set by the most recent Start call.
        /// </summary>
        Version version;
        IProgramData data;
        UpdateManager updateMan;
        System.ComponentModel.BackgroundWorker backgroundWorker;

        public event EventHandler UpdateSearchCompleted;

        public BackgroundUpdateCheck()
        {
            updateMan = new UpdateManager();
            // Subscribed once here, so every search started by this instance reports through the
            // same handler.
            updateMan.SearchCompleted += new UpdateManager.SearchProgressCompleteHandler(updateMan_SearchCompleted);

            backgroundWorker = new System.ComponentModel.BackgroundWorker();
            backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker_DoWork);
        }

        public void Start()
        {
            Start(string.Empty, null);
        }

        public void Start(string applicationName)
        {
            Start(applicationName, null);
        }

        public void Start(Version version)
        {
            Start(string.Empty, version);
        }

        /// <summary>
        /// An empty applicationName keeps the entry assembly's name, and a null version takes the
        /// entry assembly's version; e.g. new Version(2, 5) gives Major "2" and Minor "5", and
        /// because unset parts are -1, Build and Revision become "-1".
        /// </summary>
        public void Start(string applicationName, Version version)
        {
            //get dispatcher from application if application is WPF application
            if (Application.Current != null)
            {
                dispatcher = Application.Current.Dispatcher;
            }
            else
            {
                // Outside a WPF application, the dispatcher of the first calling thread is kept
                // and reused by later Start calls.
                if (dispatcher == null)
                    dispatcher = Dispatcher.CurrentDispatcher;
            }

            string name = Assembly.GetEntryAssembly().GetName().Name;
            if (applicationName.Length > 0)
                name = applicationName;

            if (version == null)
                version = Assembly.GetEntryAssembly().GetName().Version;
            this.version = version;
            data = new ProgramData();
            data.Name = name;
            data.MajorRelease = version.Major.ToString();
            data.MinorRelease = version.Minor.ToString();
            data.Build = version.Build.ToString();
            data.Revision = version.Revision.ToString();
            // BackgroundWorker throws InvalidOperationException if the previous search is still
            // running.
            backgroundWorker.RunWorkerAsync();
        }

        private Dispatcher dispatcher = null;
        protected void fireUpdateSearchCompleted()
        {
            if (UpdateSearchCompleted != null)
                UpdateSearchCompleted(this, EventArgs.Empty);
        }

        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            updateMan.SearchUpdate(data);
        }

        private static bool TryGetWebLink(string value, out Uri uri)
        {
            return Uri.TryCreate(value, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private void updateMan_SearchCompleted(IUpdateResult result)
        {
            // Invoke is synchronous, so subscribers to UpdateSearchCompleted finish before any
            // message box appears.
            dispatcher.Invoke((ThreadStart)delegate
            {
                fireUpdateSearchCompleted();
            });

            if (result.Status == UpdateState.Available)
            {
                Properties.Resources.Culture = Thread.CurrentThread.CurrentCulture;
                MessageBoxResult r = MessageBox.Show(string.Format(Resources.NewerVersionOfX0FoundNNCurrentlyInstalledV, data.Name, version, result.Version),
                    Resources.Update, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk, MessageBoxResult.OK);

                if (r == MessageBoxResult.OK)
                {
                    dispatcher.Invoke((ThreadStart)delegate
                    {
                        WarrantyWindow win = new WarrantyWindow();
                        Uri link;
                        // A declined warranty, or a link that is not an absolute http or https
                        // URI, launches nothing and leaves the windows open.
                        if (win.ShowDialog() == true && TryGetWebLink(result.UpdateLink, out link))
                        {
                            Process.Start(link.AbsoluteUri);

                            if (Application.Current != null)
                                Application.Current.MainWindow.Close();
                            else
                                Process.GetCurrentProcess().CloseMainWindow();
                        }
                    });
                }
            }
        }
    }
}
