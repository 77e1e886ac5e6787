/*
 * Code-behind of the warranty dialog: its view model provides the texts, and the two buttons close
 * it with DialogResult false or true, which callers test so that a download link is opened only
 * after Agree.
 */
using System.Windows;
using System.Windows.Controls;
using SellaVia.Update.WpfDialog.ViewModel;

namespace SellaVia.Update.WpfDialog
{
    /// <summary>
    /// Interaction logic for WarrantyWindow.xaml
    /// </summary>
    public partial class WarrantyWindow : Window
    {
        WarrantyWindowViewModel _viewModel = null;

        public WarrantyWindow()
        {
            InitializeComponent();
            _viewModel = new WarrantyWindowViewModel();
            this.DataContext = _viewModel;
        }

        void bnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        void bnAgree_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }
    }
}
