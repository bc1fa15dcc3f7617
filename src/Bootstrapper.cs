/*
 * Builds the Unity container in one pass: the region manager as a singleton, then every view model
 * type as a named singleton keyed by its class name. Callers depend on that key, as
 * AddProductViewModel's lookup of "ProductMaintenanceViewModel" does, so renaming a class changes
 * its key.
 */
using System;
using Depot.ViewModels;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Depot
{
    /// <summary>
    /// The program's container: each view model under its class name as one shared instance, as
    /// the view models resolve them, and the region manager. It loads no view type.
    /// </summary>
    public static class Bootstrapper
    {
        public static IUnityContainer CreateContainer()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterSingleton<IRegionManager, RegionManager>();
            Type[] viewModels =
            {
                typeof(MainShellViewModel), typeof(NavigationHeaderViewModel), typeof(NavigationTwoHeaderViewModel),
                typeof(NavigationTwoHeaderItemViewModel), typeof(NavigationBottomViewModel), typeof(DepotMainVm),
                typeof(SystemSetViewModel), typeof(RapportDeGestionVm), typeof(GoodsStoreViewModel),
                typeof(AllotViewModel), typeof(AllotDetailViewModel), typeof(LossOverViewModel),
                typeof(LossOverDetailViewModel), typeof(OverDeatilViewModel), typeof(CheckStoreViewModel),
                typeof(CheckStoreDeatilVm), typeof(PutInStockViewModel), typeof(WarehouseMaintenanceViewModel),
                typeof(ProductMaintenanceViewModel), typeof(AddProductViewModel), typeof(AddProductTypeViewModel),
                typeof(AccountMaintenanceViewModel), typeof(AddBankAccountViewModel), typeof(SupplierMaintenanceViewModel),
                typeof(SalesStatisticsReportVm), typeof(ProfitStatisticsReportVm), typeof(InventoryWarningReportViewModel),
                typeof(OutstandingPayablesReportVm)
            };
            foreach (Type type in viewModels)
            {
                // This is a named registration only; resolving one of these types without its name
                // misses it, and Unity would build a separate instance.
                container.RegisterSingleton(type, type.Name);
            }
            return container;
        }
    }
}
