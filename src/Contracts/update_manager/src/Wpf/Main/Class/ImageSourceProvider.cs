/*
 * Supplies pack URIs of the status images for the update window; UpdateWindowViewModel picks them
 * by position.
 */
using System.Collections.Generic;
using System.Windows.Resources;
using System.Windows;

namespace SellaVia.Update.WpfDialog
{
    class ImageSourceProvider
    {
        private IList<string> _updateImageSources;

        public ImageSourceProvider()
        {
            // Order is relied on by index: 0 up to date, 1 server error or cancel, 2 idle or
            // searching, 3 update available.
            _updateImageSources = new List<string>();
            _updateImageSources.Add("/SellaVia.Update.WpfDialog;component/Images/Gradient Ok.ico");
            _updateImageSources.Add("/SellaVia.Update.WpfDialog;component/Images/Gradient Cancel.ico");
            _updateImageSources.Add("/SellaVia.Update.WpfDialog;component/Images/dummy.png");
            _updateImageSources.Add("/SellaVia.Update.WpfDialog;component/Images/Download.ico");

        }

        #region Properties

        public IList<string> UpdateImageSources
        {
            get { return _updateImageSources; }
            set { _updateImageSources = value; }
        }

        #endregion


    }
}
