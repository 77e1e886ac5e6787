/*
 * Exposes the localized title, header, text and button captions of the warranty dialog as
 * read-only properties; each getter reads Resources on every access, so the texts follow the
 * resource culture in effect when they are read.
 */
using SellaVia.Update.WpfDialog.Properties;

namespace SellaVia.Update.WpfDialog.ViewModel
{
    class WarrantyWindowViewModel
    {
        #region Properties

        public string WarrantyWindowTitle
        {
            get
            {
                return Resources.WarrantyWindowTitle;
            }
        }

        public string WarrantyHeader
        {
            get
            {
                return Resources.WarrantyHeader;
            }
        }

        public string WarrantyText
        {
            get
            {
                return Resources.WarrantyText;
            }
        }

        public string CancelDescription
        {
            get
            {
                return Resources.CancelDescription;

            }
        }

        public string AgreeDescription
        {
            get
            {
                return Resources.AgreeDescription;
            }
        }

        #endregion
    }
}
