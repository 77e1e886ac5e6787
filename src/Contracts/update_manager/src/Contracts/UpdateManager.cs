using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace SellaVia.Update.Contracts
{
    /// <summary>
    /// Searches the update list of the update service for a newer version of an application
    /// </summary>
    public class UpdateManager
    {
        public delegate void SearchProgressChangedHandler(int percent);
        public delegate void SearchProgressCompleteHandler(IUpdateResult result);

        public event SearchProgressChangedHandler ProgressChanged;
        public event SearchProgressCompleteHandler SearchCompleted;

        /// <summary>
        /// The most recent search's client, kept for CancelUpdateSearch; a new search replaces it.
        /// </summary>
        WebClient _client;

        /// <summary>
        /// Starts the search, the result follows with SearchCompleted
        /// </summary>
        /// <returns>Searching, or ServerError when no update service is set</returns>
        public IUpdateResult SearchUpdate(IProgramData data)
        {
            //the update service's address is a setting
            Uri url;
            // An unset or relative value fails here, so no download starts and SearchCompleted
            // never fires.
            if (!Uri.TryCreate(Environment.GetEnvironmentVariable("SELLAVIA_UPDATE_URL"), UriKind.Absolute, out url))
                return new UpdateResult { Status = UpdateState.ServerError };

            WebClient client = new WebClient();
            client.DownloadProgressChanged += delegate (object sender, DownloadProgressChangedEventArgs e)
            {
                if (ProgressChanged != null)
                    ProgressChanged(e.ProgressPercentage);
            };
            // Fires once per started search, also on cancel or error; e.Result throws in those
            // cases, so it is read only on success.
            client.DownloadStringCompleted += delegate (object sender, DownloadStringCompletedEventArgs e)
            {
                IUpdateResult result;
                if (e.Cancelled)
                    result = new UpdateResult { Status = UpdateState.SearchCanceled };
                else if (e.Error != null)
                    result = new UpdateResult { Status = UpdateState.ServerError };
                else
                    result = ReadUpdateList(e.Result, data);
                if (SearchCompleted != null)
                    SearchCompleted(result);
            };
            // Set before starting, so a cancel right after SearchUpdate reaches this client.
            _client = client;
            client.DownloadStringAsync(url);
            // Only means the download has started.
            return new UpdateResult { Status = UpdateState.Searching };
        }

        /// <summary>
        /// Cancels the current update search
        /// </summary>
        public void CancelUpdateSearch()
        {
            // Does nothing before the first search.
            if (_client != null)
                _client.CancelAsync();
        }

        /// <summary>
        /// Compares the installed version with the one the update list names for the application
        /// </summary>
        /// <param name="list">&lt;updates&gt;&lt;program name="" version="" link="" /&gt;&lt;/updates&gt;</param>
        static IUpdateResult ReadUpdateList(string list, IProgramData data)
        {
            XElement program;
            Version newest;
            try
            {
                // Names match ignoring case and the first match wins; bad XML or a missing version
                // attribute lands in the catch.
                program = XDocument.Parse(list).Root.Elements("program")
                    .FirstOrDefault(p => string.Equals((string)p.Attribute("name"), data.Name, StringComparison.OrdinalIgnoreCase));
                // An application absent from the list counts as up to date, not as an error.
                if (program == null)
                    return new UpdateResult { Status = UpdateState.UpToDate };
                newest = new Version((string)program.Attribute("version"));
            }
            catch (Exception)
            {
                // An unreadable list is reported the same way as a failed download.
                return new UpdateResult { Status = UpdateState.ServerError };
            }

            //a Build or Revision of -1 (version of 2 or 3 parts) counts as 0
            Version installed = new Version(int.Parse(data.MajorRelease), int.Parse(data.MinorRelease),
                Math.Max(0, int.Parse(data.Build)), Math.Max(0, int.Parse(data.Revision)));
            if (newest > installed)
                return new UpdateResult { Status = UpdateState.Available, Version = (string)program.Attribute("version"), UpdateLink = (string)program.Attribute("link") };
            return new UpdateResult { Status = UpdateState.UpToDate };
        }
    }
}
