using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Common.Event;
using Common.ViewModelBase;
using Microsoft.Practices.Prism.Regions;

namespace Depot.Views
{
    /// <summary>
    /// Shows a page's editor region while the page's view model has its editor open: its
    /// NotfityOpenWindowEvent shows it, NotfityCloseWindowEvent hides it; the notice "over" names
    /// the second editor. Each opening gives the editor's region a new view of its view model.
    /// </summary>
    public static class EditorRegion
    {
        public static void Follow(FrameworkElement page, UIElement editor, UIElement overEditor)
        {
            EventHandler<ShowEventArgs> open = (sender, e) => Open(Pick(e, editor, overEditor));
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

        /// <summary>
        /// The region's view model is one shared instance, and not all that its view binds tells
        /// of a change: a new view shows the view model as it is now. The old view lets go of the
        /// view model first, as WPF's recycled item views do, so that it neither answers the view
        /// model's changes nor writes to it.
        /// </summary>
        private static void Open(UIElement editor)
        {
            foreach (var region in ((Panel)editor).Children.OfType<ContentControl>().Where(c => RegionManager.GetRegionName(c) != null))
            {
                var shown = region.Content as ContentControl ?? region;
                object viewModel = shown.Content;
                shown.Content = BindingOperations.DisconnectedSource;
                region.Content = new ContentControl { Content = viewModel };
            }
            editor.Visibility = Visibility.Visible;
        }

        private static UIElement Pick(ShowEventArgs e, UIElement editor, UIElement overEditor)
        {
            return e != null && e.Tag == "over" ? overEditor : editor;
        }
    }
}
