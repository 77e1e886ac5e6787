using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SellaVia.Update.WpfDialog.ViewModel;
using System.Diagnostics;

namespace SellaVia.Update.WpfDialog
{
    /// <summary>
    /// Interaction logic for UpdateWindow.xaml
    /// </summary>
    public partial class UpdateWindow : Window
    {
        UpdateWindowViewModel _viewModel = null;

        /// <summary>
        /// Creates the complete update window
        /// </summary>
        public UpdateWindow()
        {
            InitializeComponent();
            _viewModel = new UpdateWindowViewModel();
            // Bindings in the XAML resolve against this view model once it becomes the
            // DataContext.
            this.DataContext = _viewModel;
        }

        void bnUpdate_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.SearchUpdate();
        }

        void bnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is valid only while the window is shown with ShowDialog;
            // otherwise it throws.
            DialogResult = true;
            this.Close();
        }

        void bnCancel_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.CancelUpdateSearch();
        }

        /// <summary>
        /// The link opens only after the warranty is accepted, and only for absolute http or https
        /// addresses. Handled is always set, so the Hyperlink never navigates by itself, even when
        /// the user declines.
        /// </summary>
        void Hyperlink_RequestNavigate(object sender,
                              System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            WarrantyWindow win = new WarrantyWindow();
            if (win.ShowDialog() == true && IsWebLink(e.Uri))
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = e.Uri.AbsoluteUri;
                Process.Start(info);
            }
            e.Handled = true;
        }

        private static bool IsWebLink(Uri uri)
        {
            // Checked before reading Scheme, because RequestNavigate may carry no Uri.
            return uri != null && uri.IsAbsoluteUri
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Displays the update window with informations about the application update.
        /// </summary>
        /// <param name="version">Current version of the application to be checked.</param>
        /// <returns>Nullable value of boolean</returns>
        public bool? ShowDialog(System.Version version)
        {
            // Set before showing, because SearchUpdate reads both when the button is pressed. A
            // null version falls back to the entry assembly's version; an empty name falls back to
            // its name.
            _viewModel.Version = version;
            _viewModel.ApplicationName = string.Empty;
            return base.ShowDialog();
        }

        /// <summary>
        /// Displays the update window with informaions about the update for a specific application
         /// </summary>
        /// <param name="applicationName">Name of the application to be checked.</param>
        /// <param name="version">The version of the application to be checked., 
        /// can be retrived from assembly using the following code:
        /// System.Reflection.Assembly.GetEntryAssembly().GetName().Version)</param>
        /// <returns>Nullable value of boolean</returns>
        public bool? ShowDialog(string applicationName, System.Version version)
        {
            _viewModel.Version = version;
            _viewModel.ApplicationName = applicationName;
            return base.ShowDialog();
        }

    }
}
