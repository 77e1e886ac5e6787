/*
 * Holds the bindable state of the update window and drives an update search through its own
 * UpdateManager. SearchUpdate resets the link and status, builds ProgramData from ApplicationName
 * and Version (falling back to the entry assembly when they are empty or null), shows the progress
 * bar and starts the search. Progress and completion arrive through the UpdateManager events, and
 * ShowSearchResults maps the final status to a message, an image and, for an available update, the
 * download link. Texts and images are picked by index from fresh MessageProvider and
 * ImageSourceProvider lists, so the order of those lists must stay in step with the indices used
 * here.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using SellaVia.Update.WpfDialog.Properties;
using SellaVia.Update.Contracts;

namespace SellaVia.Update.WpfDialog.ViewModel
{
    class UpdateWindowViewModel : INotifyPropertyChanged
    {
        #region fields

        /// <summary>
        /// Its ProgressChanged and SearchCompleted events are wired in the constructor and feed
        /// UpdateSearchProgress and the status properties.
        /// </summary>
        UpdateManager _updateMan;
        string _imageSource;
        int _updateSearchProgress;
        string _message;
        string _updateLink;
        string _updateLinkDescription;
        Visibility _progressBarVisibility;
        /// <summary>
        /// Null means the entry assembly's version is used both for the search and in the
        /// update-found message.
        /// </summary>
        Version _version;
        /// <summary>
        /// Starts empty so the Length check in SearchUpdate works before ApplicationName is set;
        /// empty means the entry assembly's name is used.
        /// </summary>
        string applicationName = string.Empty;

        #endregion

        #region Properties

        public string ApplicationName
        {
            get
            { return applicationName; }
            set
            {
                // Each setter raises PropertyChanged only when the value actually changes, so
                // assigning the same value again causes no binding refresh.
                if (applicationName != value)
                {
                    applicationName = value;
                    FirePropertyChanged("ApplicationName");
                }
            }
        }

        /// <summary>
        /// The progress in percent
        /// </summary>
        public int UpdateSearchProgress
        {
            get { return _updateSearchProgress; }
            set 
            {
                if (_updateSearchProgress != value)
                {
                    _updateSearchProgress = value;
                    FirePropertyChanged("UpdateSearchProgress");
                }
            }
        }

        /// <summary>
        /// The path of the status image
        /// </summary>
        public string ImageSource
        {
            get { return _imageSource; }
            set
            {
                if (_imageSource != value)
                {
                    _imageSource = value;
                    FirePropertyChanged("ImageSource");
                }
            }
        }

        /// <summary>
        /// The status message
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    FirePropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// The link for downloading the update
        /// </summary>
        public string UpdateLink
        {
            get { return _updateLink; }
            set
            {
                if (_updateLink != value)
                {
                    _updateLink = value;
                    FirePropertyChanged("UpdateLink");
                }
            }
        }

        /// <summary>
        /// The message of the link for downloading the update
        /// </summary>
        public string UpdateLinkDescription
        {
            get { return _updateLinkDescription; }
            set
            {
                if (_updateLinkDescription != value)
                {
                    _updateLinkDescription = value;
                    FirePropertyChanged("UpdateLinkDescription");
                }
            }
        }

        /// <summary>
        /// The visibility of the progressbar
        /// </summary>
        public Visibility ProgressbarVisibility
        {
            get { return _progressBarVisibility; }
            set
            {
                if (_progressBarVisibility != value)
                {
                    _progressBarVisibility = value;
                    FirePropertyChanged("ProgressbarVisibility");
                }
            }
        }

        /// <summary>
        /// The current version of the running application
        /// </summary>
        public Version Version
        {
            get { return _version; }
            set
            {
                // System.Version overloads !=, so an equal version in a different instance raises
                // no notification.
                if (_version != value)
                {
                    _version = value;
                    FirePropertyChanged("Version");
                }
            }
        }

        /// <summary>
        /// Description for retract update button
        /// </summary>
        public string CancelDescription
        {
            get
            {
                return Resources.CancelDescription;
            }
        }

        /// <summary>
        /// Description for search for updates button
        /// </summary>
        public string UpdateDescription
        {
            get
            {
                return Resources.UpdateDescription;
            }
        }

        /// <summary>
        /// Description for confirm button
        /// </summary>
        public string OkDescription
        {
            get
            {
                return Resources.OkDescription;
            }
        }

        public string UpdateWindowTitle
        {
            get
            {
                return Resources.UpdateWindowTitle;
            }
        }

        #endregion

        #region Implementation of Interface INotifyPropertyChanged

        /// <summary>
        /// Indicates that a property within the object has chanced its value
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public UpdateWindowViewModel()
        {
            _updateMan = new UpdateManager();
            _updateMan.ProgressChanged += new UpdateManager.SearchProgressChangedHandler(_updateMan_ProgressChanged);
            _updateMan.SearchCompleted += new UpdateManager.SearchProgressCompleteHandler(_updateMan_SearchCompleted);
            // Fields are set directly because no binding has subscribed yet; message 0 is the
            // check-for-updates prompt and image 2 the neutral one.
            _message = new MessageProvider("", "").Messages[0];
            _imageSource = new ImageSourceProvider().UpdateImageSources[2];
            _progressBarVisibility = Visibility.Hidden;
            _version = null;
            _updateLink = "";
        }

        /// <summary>
        /// Searches for updates
        /// </summary>
        public void SearchUpdate()
        {
            // Clearing the link and its text first removes an earlier result's download link while
            // the new search runs; message 4 is the in-progress text.
            UpdateLink = "";
            UpdateLinkDescription = "";
            ImageSource = new ImageSourceProvider().UpdateImageSources[2];
            Message = new MessageProvider("", "").Messages[4];

            string name = Assembly.GetEntryAssembly().GetName().Name;
            if (applicationName.Length > 0)
                name = applicationName;

            Version version;
            if (_version != null)
                version = _version;
            else
                version = Assembly.GetEntryAssembly().GetName().Version;
                
            IProgramData data = new ProgramData();
            data.Name = name;
            // Unset Version parts are -1, so a version 3.1 is sent as Major "3", Minor "1", Build
            // "-1", Revision "-1".
            data.MajorRelease = version.Major.ToString();
            data.MinorRelease = version.Minor.ToString();
            data.Build = version.Build.ToString();
            data.Revision = version.Revision.ToString();

            ProgressbarVisibility = Visibility.Visible;
            // A ServerError returned directly is shown here; every other outcome is shown only
            // when SearchCompleted is raised.
            IUpdateResult result = _updateMan.SearchUpdate(data);
            if (result.Status == UpdateState.ServerError)
                ShowSearchResults(result);
        }

        /// <summary>
        /// Show the search results in UI
        /// </summary>
        /// <param name="result">The informations about the update search.</param>
        private void ShowSearchResults(IUpdateResult result)
        {
            //hide progress
            ProgressbarVisibility = Visibility.Hidden;

            // Statuses without a case leave the message and image as they were; only the progress
            // bar is hidden.
            switch (result.Status)
            {
                case UpdateState.Available:
                    // Same fallback as SearchUpdate, so the message shows the version that was
                    // searched for.
                    string currentVersion = _version != null
                        ? _version.ToString()
                        : Assembly.GetEntryAssembly().GetName().Version.ToString();
                    // Message 1 is formatted with the app name, the installed version and the new
                    // version; message 6 is the text for the download link.
                    Message = new MessageProvider(currentVersion, result.Version).Messages[1];
                    ImageSource = new ImageSourceProvider().UpdateImageSources[3];
                    UpdateLink = result.UpdateLink;
                    UpdateLinkDescription = new MessageProvider(currentVersion, result.Version).Messages[6];
                    break;

                case UpdateState.UpToDate:
                    Message = new MessageProvider("", "").Messages[2];
                    ImageSource = new ImageSourceProvider().UpdateImageSources[0];
                    break;

                case UpdateState.ServerError:
                    Message = new MessageProvider("", "").Messages[3];
                    ImageSource = new ImageSourceProvider().UpdateImageSources[1];  
                    break;

                // Cancel uses the same failure image as a server error and resets the progress
                // value.
                case UpdateState.SearchCanceled:
                    Message = new MessageProvider("", "").Messages[5];
                    ImageSource = new ImageSourceProvider().UpdateImageSources[1];
                    UpdateSearchProgress = 0;
                    break;
            }
        }

        /// <summary>
        /// Cancels the current update search
        /// </summary>
        public void CancelUpdateSearch()
        {
            // Only forwards the request; the UI changes only when a result later reaches
            // ShowSearchResults.
            _updateMan.CancelUpdateSearch();
        }

        /// <summary>
        /// Fires off the PropertyChanged event
        /// </summary>
        /// <param name="propertyName"> name of the changed property</param>
        private void FirePropertyChanged(string propertyName)
        {
            // Without subscribers the event is null and nothing is raised.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region EventHandler

        void _updateMan_SearchCompleted(IUpdateResult result)
        {
            ShowSearchResults(result);
            // If SearchCompleted is also raised for a ServerError already shown by SearchUpdate,
            // the same values are set again and the setters raise no further notifications.
            UpdateSearchProgress = 100;
        }

        void _updateMan_ProgressChanged(int percent)
        {
            // Passed through unchanged; the setter skips repeated equal values.
            UpdateSearchProgress = percent;
        }

        #endregion
    }
}
