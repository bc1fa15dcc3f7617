/*
 * Code-behind of the stock-out editor. A finished cell edit sends the typed goods name to
 * GetGoodList on the view model, and the OK button sends the selected GoodsList item to
 * SelectGoods.
 */
using System.Windows;
using System.Windows.Controls;
using Depot.ViewModels;

namespace Depot.Views
{
    public partial class CheckStoreDetailView
    {
        public CheckStoreDetailView()
        {
            InitializeComponent();
        }

        private void Lines_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            string name = AllotDetailView.EditedName(e);
            if (name != null)
            {
                // BeginInvoke queues the lookup, so it runs only after this handler has returned
                // and the grid has finished ending the edit. DataContext must be a
                // CheckStoreDeatilVm by then, or the cast throws.
                Dispatcher.BeginInvoke(new System.Action(() => ((CheckStoreDeatilVm)DataContext).GetGoodList(name)));
            }
        }

        /// <summary>
        /// The stock-out editor has no OK command: the picked goods go to SelectGoods.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (GoodsList.SelectedItem != null)
            {
                ((CheckStoreDeatilVm)DataContext).SelectGoods(GoodsList.SelectedItem);
            }
        }
    }
}
