using System;
using System.Windows;
using Common.Event;
using Common.ViewModelBase;

namespace Depot.Views
{
    /// <summary>
    /// Shows a page's editor region while the page's view model has its editor open: its
    /// NotfityOpenWindowEvent shows it, NotfityCloseWindowEvent hides it; the notice "over" names
    /// the second editor.
    /// </summary>
    public static class EditorRegion
    {
        public static void Follow(FrameworkElement page, UIElement editor, UIElement overEditor)
        {
            EventHandler<ShowEventArgs> open = (sender, e) => Pick(e, editor, overEditor).Visibility = Visibility.Visible;
            EventHandler<ShowEventArgs> close = (sender, e) => Pick(e, editor, overEditor).Visibility = Visibility.Collapsed;
            BaseViewModel viewModel = null;
            page.Loaded += (sender, e) =>
            {
                viewModel = page.DataContext as BaseViewModel;
                if (viewModel != null)
                {
                    viewModel.NotfityOpenWindowEvent += open;
                    viewModel.NotfityCloseWindowEvent += close;
                }
            };
            page.Unloaded += (sender, e) =>
            {
                if (viewModel != null)
                {
                    viewModel.NotfityOpenWindowEvent -= open;
                    viewModel.NotfityCloseWindowEvent -= close;
                }
            };
        }

        /// <summary>
        /// The close button of an editor region hides the region around it.
        /// </summary>
        public static void Close(object closeButton)
        {
            ((UIElement)((FrameworkElement)closeButton).Parent).Visibility = Visibility.Collapsed;
        }

        private static UIElement Pick(ShowEventArgs e, UIElement editor, UIElement overEditor)
        {
            return e != null && e.Tag == "over" ? overEditor : editor;
        }
    }
}
