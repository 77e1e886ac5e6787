using System.Reflection;
using System.Collections.Generic;
using SellaVia.Update.WpfDialog.Properties;
using System.Windows;

namespace SellaVia.Update.WpfDialog
{
    /// <summary>
    /// Provides the localized status messages
    /// </summary>
    class MessageProvider
    {
        private IList<string> _messages;

        /// <param name="oldVersion">Current version of the application</param>
        /// <param name="newVersion">Newest version provided by updateService</param>
        public MessageProvider(string oldVersion, string newVersion)
        {
            // Callers read these by index, from 0 (checking) to 6 (download link text), so the
            // order is the contract. Only indexes 0 and 1 are formatted, and the versions go into
            // index 1 alone.
            _messages = new List<string>();
            _messages.Add(string.Format(Resources.CheckForUpdatesMessage, GetAppName()));
            _messages.Add(string.Format(Resources.UpdateFoundMessage, GetAppName(), oldVersion, newVersion));
            _messages.Add(Resources.NoUpdateFoundMessage);
            _messages.Add(Resources.ConnectionErrorMessage);
            _messages.Add(Resources.UpdateProgressMessage);
            _messages.Add(Resources.UpdateProgressCanceledMessage);
            _messages.Add(Resources.DownloadLinkMessage);
        }

        /// <summary>
        /// A list of localized strings, unlocalized vars are left blank
        /// </summary>
        public IList<string> Messages
        {
            get { return _messages; }
            set { _messages = value; }
        }

        private string GetAppName()
        {
             // This is always the entry assembly's name. It does not use any application name set
             // on the view model.
             return Assembly.GetEntryAssembly().GetName().Name;
        }
    }
}
