/*
 * Hands EditorRegion.Follow this view and its Editor, with null for the second editor, and routes
 * the close button to EditorRegion.Close.
 */
using System.Windows;

namespace Depot.Views
{
    public partial class CheckStoreView
    {
        public CheckStoreView()
        {
            InitializeComponent();
            EditorRegion.Follow(this, Editor, null);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            EditorRegion.Close(sender);
        }
    }
}
