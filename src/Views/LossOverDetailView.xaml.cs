/*
 * Code-behind shared by two editors. After a cell edit, the typed goods name goes to GetGoodList
 * on whichever of the two view models is the DataContext.
 */
using System.Windows.Controls;
using Depot.ViewModels;

namespace Depot.Views
{
    /// <summary>
    /// The editor of LossOverDetailViewModel and of OverDeatilViewModel.
    /// </summary>
    public partial class LossOverDetailView
    {
        public LossOverDetailView()
        {
            InitializeComponent();
        }

        private void Lines_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            string name = AllotDetailView.EditedName(e);
            // The DataContext is read here, when the edit ends, so the deferred call reaches the
            // view model that was bound at that moment.
            var lossOver = DataContext as LossOverDetailViewModel;
            var over = DataContext as OverDeatilViewModel;
            if (name != null)
            {
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    // When the context is a LossOverDetailViewModel, that one is used; in every
                    // other case the call goes to the OverDeatilViewModel.
                    if (lossOver != null)
                    {
                        lossOver.GetGoodList(name);
                    }
                    else
                    {
                        over.GetGoodList(name);
                    }
                }));
            }
        }
    }
}
