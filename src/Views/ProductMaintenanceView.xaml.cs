/*
 * Code-behind of the goods maintenance screen. Tree selection and the stop and delete buttons all
 * forward to the ProductMaintenanceViewModel in DataContext. Each button finds its goods item
 * through its own DataContext.
 */
using System.Windows;
using Depot.ViewModels;
using Model;

namespace Depot.Views
{
    public partial class ProductMaintenanceView
    {
        public ProductMaintenanceView()
        {
            InitializeComponent();
        }

        private ProductMaintenanceViewModel ViewModel
        {
            // The cast runs on every access, so DataContext must be a ProductMaintenanceViewModel
            // whenever a handler runs.
            get { return (ProductMaintenanceViewModel)DataContext; }
        }

        /// <summary>
        /// Selecting another node drops a pending edit; the goods of the node are listed.
        /// </summary>
        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var node = e.NewValue as WGoodsCategory;
            // ChangedSelectedTreeView runs when the new item is not a WGoodsCategory or its
            // IsVisibility is false. The goods query runs in every case, with a null node when the
            // item is not a category.
            if (node == null || !node.IsVisibility)
            {
                ViewModel.ChangedSelectedTreeView();
            }
            ViewModel.QueryWGoodsBySelectCategory(node);
        }

        private void BtnStop_Click(object sender, RoutedEventArgs e)
        {
            // A button whose DataContext is not a WGoods is ignored; the same check guards the
            // delete button.
            var goods = ((FrameworkElement)sender).DataContext as WGoods;
            if (goods != null)
            {
                ViewModel.ExcuteStopCommand(goods);
            }
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            var goods = ((FrameworkElement)sender).DataContext as WGoods;
            if (goods != null)
            {
                ViewModel.ExcuteDelCommand(goods);
            }
        }
    }
}
