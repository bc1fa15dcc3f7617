/*
 * Hands EditorRegion.Follow this view with both its editors, Editor and OverEditor, and routes the
 * close button to EditorRegion.Close.
 */
using System.Windows;

namespace Depot.Views
{
    public partial class LossOverView
    {
        public LossOverView()
        {
            InitializeComponent();
            EditorRegion.Follow(this, Editor, OverEditor);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            EditorRegion.Close(sender);
        }
    }
}
