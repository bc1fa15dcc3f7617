using System.Windows.Controls;
using Depot.ViewModels;

namespace Depot.Views
{
    public partial class AllotDetailView
    {
        public AllotDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A committed goods name is looked up once the row has taken it.
        /// </summary>
        private void Lines_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            string name = EditedName(e);
            if (name != null)
            {
                Dispatcher.BeginInvoke(new System.Action(() => ((AllotDetailViewModel)DataContext).GetGoodList(name)));
            }
        }

        /// <summary>
        /// The text of a committed edit of the 品名 column, else null.
        /// </summary>
        internal static string EditedName(DataGridCellEditEndingEventArgs e)
        {
            var box = e.EditingElement as TextBox;
            return e.EditAction == DataGridEditAction.Commit && box != null && (string)e.Column.Header == "品名" && box.Text != "" ? box.Text : null;
        }
    }
}
