// Replacement for Prism 4's Microsoft.Practices.Prism.Regions: IRegionManager, RegionManager with its
// RegionName attached property, and RegisterViewWithRegion; only what Depot calls.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
        /// <summary>
        /// The content factory of each region, by the region's name.
        /// </summary>
        IDictionary<string, Func<object>> RegionViews { get; }
    }

    public static class RegionManagerExtensions
    {
        /// <summary>
        /// Keeps the factory under the region's name; a ContentControl of that region name gets
        /// the factory's content when the view sets its RegionName.
        /// </summary>
        public static IRegionManager RegisterViewWithRegion(this IRegionManager regionManager, string regionName, Func<object> getContentDelegate)
        {
            regionManager.RegionViews[regionName] = getContentDelegate;
            return regionManager;
        }
    }

    /// <summary>
    /// One registry of region contents for the whole program, as Prism's view registry is.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        private static readonly Dictionary<string, Func<object>> Views = new Dictionary<string, Func<object>>();

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public IDictionary<string, Func<object>> RegionViews
        {
            get { return Views; }
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        private static void OnRegionNameChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as ContentControl;
            Func<object> getContent;
            if (control != null && e.NewValue != null && Views.TryGetValue((string)e.NewValue, out getContent))
            {
                control.Content = getContent();
            }
        }
    }
}
