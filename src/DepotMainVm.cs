/*
 * Hosts a set of stock-management screens as tabs: DepotMainColl holds the open screen view
 * models, and a command takes a tab title string, adds the matching screen if no open tab has that
 * display name, and selects it. The child view models are resolved from the Unity container by
 * name when DepotMainColl is first read, and at that point only the goods-stock screen is opened
 * and refreshed. The fields holding the children stay null until then, so the collection getter
 * must run before any child field is used. Selection goes through the collection's default view,
 * so a control bound to that view follows the current item.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Common.Event;
using Common.ViewModelBase;
using Microsoft.Practices.Prism.Commands;
using Unity;

namespace Depot.ViewModels
{
    public class DepotMainVm : BaseViewModel
    {
        /// <summary>
        /// Container used only inside the DepotMainColl getter to resolve the thirteen screen view
        /// models by registration name.
        /// </summary>
        private IUnityContainer _unity;
        /// <summary>
        /// One field per screen; each stays null until DepotMainColl is first read, and the same
        /// instance is the one added and selected by every later command for that title.
        /// </summary>
        private WarehouseMaintenanceViewModel wareHouse;
        private SupplierMaintenanceViewModel supplier;
        private ProductMaintenanceViewModel product;
        private AccountMaintenanceViewModel account;
        private GoodsStoreViewModel goodsStore;
        private PutInStockViewModel putInGoods;
        private AllotViewModel allot;
        private LossOverViewModel lossOver;
        private CheckStoreViewModel checkStore;
        private SalesStatisticsReportVm salesstatistic;
        private ProfitStatisticsReportVm profitstatistic;
        private InventoryWarningReportViewModel inventory;
        private OutstandingPayablesReportVm outstanding;
        /// <summary>
        /// Default view of DepotMainColl, fetched again on each command and used to move the
        /// current item to the chosen screen.
        /// </summary>
        private ICollectionView collectionView;
        /// <summary>
        /// Backing list of open tabs, created lazily by the DepotMainColl getter.
        /// </summary>
        private ObservableCollection<BaseViewModel> _depotMainColl;
        /// <summary>
        /// Public delegate field raised through OnNotfityStoreManagerEvent with this view model as
        /// sender.
        /// </summary>
        public EventHandler<CustomEventArgs> NotfityStoreManagerEvent;

        /// <summary>
        /// Only the host's own tab title is set and the container stored, so no child screen exists
        /// until DepotMainColl is read.
        /// </summary>
        public DepotMainVm(IUnityContainer unity)
        {
            DisPlayName = "库存管理";
            _unity = unity;
        }

        /// <summary>
        /// A new DelegateCommand is built on each read; its string parameter is the tab title
        /// passed to AddTabItemHandle.
        /// </summary>
        public ICommand AddTabItemCommand
        {
            get { return new DelegateCommand<string>(AddTabItemHandle); }
        }

        /// <summary>
        /// For each known title, if no open tab has the matching display name, the screen is
        /// appended and refreshed so it shows current data; otherwise the open instance is only
        /// chosen, without a refresh. Example: a first "调拨" call adds allot and refreshes it, and a
        /// second "调拨" call just reselects allot. An unrecognized title matches no case.
        /// </summary>
        public void AddTabItemHandle(string str)
        {
            // Placeholder that each case replaces; it is what MoveCurrentTo receives when no case
            // matches, and it is not in the collection.
            BaseViewModel viewModel=new BaseViewModel();
            switch (str)
            {
                case "货品库存":
                    // Reading DepotMainColl here also resolves every child field on the first
                    // call, so goodsStore is set before the next line adds it.
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "货品库存") == null)
                    {
                        DepotMainColl.Add(goodsStore);
                        viewModel = goodsStore;
                        //新添加的标签页*****************************
                        goodsStore.Refresh();
                    }
                    else
                    {
                        viewModel = goodsStore;
                    }

                    break;
                case "报损报溢":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "报损报溢") == null)
                    {
                        DepotMainColl.Add(lossOver);
                        viewModel = lossOver;
                        //新添加的标签页*****************************
                        lossOver.Refresh();
                    }
                    else
                    {
                        viewModel = lossOver;
                    }
                    break;
                case "进货退货":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "进货退货") == null)
                    {
                        DepotMainColl.Add(putInGoods);
                        viewModel = putInGoods;
                        //新添加的标签页*****************************
                        putInGoods.Refresh();
                    }
                    else
                    {
                        viewModel = putInGoods;
                    }
                    break;
                case "出库":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "出库") == null)
                    {
                        DepotMainColl.Add(checkStore);
                        viewModel = checkStore;
                        //新添加的标签页*****************************
                        checkStore.Refresh();
                    }
                    else
                    {
                        viewModel = checkStore;
                    }
                    break;
                case "调拨":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "调拨") == null)
                    {
                        DepotMainColl.Add(allot);
                        viewModel = allot;
                        //新添加的标签页*****************************
                        allot.Refresh();
                    }
                    else
                    {
                        viewModel = allot;
                    }
                    break;
                case "仓库维护":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "仓库维护") == null)
                    {
                        DepotMainColl.Add(wareHouse);
                        viewModel = wareHouse;
                        //新添加的标签页*****************************
                        wareHouse.Refresh();
                    }
                    else
                    {
                        viewModel = wareHouse;
                    }
                   

                    break;
                case "货品维护":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "货品维护") == null)
                    {
                        DepotMainColl.Add(product);
                        viewModel = product;
                        //新添加的标签页*****************************
                        product.Refresh();
                    }
                    else
                    {
                        viewModel = product;
                    }
                   
                    break;
                case "账户维护":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "账户维护") == null)
                    {
                        DepotMainColl.Add(account);
                        viewModel = account;
                        //新添加的标签页*****************************
                        account.Refresh();
                    }
                    else
                    {
                        viewModel = account;
                    }
                    
                    break;
                case "供应商维护":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "供应商维护") == null)
                    {
                        DepotMainColl.Add(supplier);
                        viewModel = supplier;
                        //新添加的标签页*****************************
                        supplier.Refresh();
                    }
                    else
                    {
                        viewModel = supplier;
                    }

                    break;
                // For the report screens the title passed in and the display name searched for
                // differ: "销售统计" is looked up as "销售统计报告", so the lookup relies on the report view
                // model's DisPlayName being that longer text, as the inventory warning report sets
                // "库存预警报告".
                case "销售统计":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "销售统计报告") == null)
                    {
                        DepotMainColl.Add(salesstatistic);
                        viewModel = salesstatistic;
                        //新添加的标签页*****************************
                        salesstatistic.Refresh();
                    }
                    else
                    {
                        viewModel = salesstatistic;
                    }

                    break;
                case "利润统计":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "利润统计报告") == null)
                    {
                        DepotMainColl.Add(profitstatistic);
                        viewModel = profitstatistic;
                        //新添加的标签页*****************************
                        profitstatistic.Refresh();
                    }
                    else
                    {
                        viewModel = profitstatistic;
                    }

                    break;
                case "库存预警":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "库存预警报告") == null)
                    {
                        DepotMainColl.Add(inventory);
                        viewModel = inventory;
                        //新添加的标签页*****************************
                        inventory.Refresh();
                    }
                    else
                    {
                        viewModel = inventory;
                    }

                    break;

                case "应付欠款":
                    if (DepotMainColl.FirstOrDefault(s => s.DisPlayName == "应付欠款报告") == null)
                    {
                        DepotMainColl.Add(outstanding);
                        viewModel = outstanding;
                        //新添加的标签页*****************************
                        outstanding.Refresh();
                    }
                    else
                    {
                        viewModel = outstanding;
                    }

                    break;
                }
            // GetDefaultView returns the same default view WPF keeps for this collection, so
            // moving its current item changes the selection seen by controls bound to
            // DepotMainColl.
            collectionView = CollectionViewSource.GetDefaultView(DepotMainColl);
            // Selects the screen just added or found; for a tab that is already open this is the
            // only effect of the command.
            collectionView.MoveCurrentTo(viewModel);

            
        }

        /// <summary>
        /// On first read this creates the list, resolves all thirteen screens by name from the
        /// container, and opens only the goods-stock screen as the initial tab.
        /// </summary>
        public ObservableCollection<BaseViewModel> DepotMainColl
        {
            get
            {
                if (_depotMainColl == null)
                {
                    _depotMainColl = new ObservableCollection<BaseViewModel>();
                    // Each screen is resolved by a registration name equal to its type name.
                    wareHouse = _unity.Resolve<WarehouseMaintenanceViewModel>("WarehouseMaintenanceViewModel");
                    supplier = _unity.Resolve<SupplierMaintenanceViewModel>("SupplierMaintenanceViewModel");
                    product = _unity.Resolve<ProductMaintenanceViewModel>("ProductMaintenanceViewModel");
                    account = _unity.Resolve<AccountMaintenanceViewModel>("AccountMaintenanceViewModel");
                    goodsStore = _unity.Resolve<GoodsStoreViewModel>("GoodsStoreViewModel");
                    putInGoods = _unity.Resolve<PutInStockViewModel>("PutInStockViewModel");
                    allot = _unity.Resolve<AllotViewModel>("AllotViewModel");
                    lossOver = _unity.Resolve<LossOverViewModel>("LossOverViewModel");
                    checkStore = _unity.Resolve<CheckStoreViewModel>("CheckStoreViewModel");
                    salesstatistic = _unity.Resolve<SalesStatisticsReportVm>("SalesStatisticsReportVm");
                    profitstatistic = _unity.Resolve<ProfitStatisticsReportVm>("ProfitStatisticsReportVm");
                    inventory = _unity.Resolve<InventoryWarningReportViewModel>("InventoryWarningReportViewModel");
                    outstanding = _unity.Resolve<OutstandingPayablesReportVm>("OutstandingPayablesReportVm");
                    // The goods-stock screen is the starting tab and is filled with data before
                    // the list is returned, so the first bound view shows stock rows.
                    _depotMainColl.Add(goodsStore);
                    goodsStore.Refresh();
                    // Stores the default view so collectionView is set even before any command
                    // runs.
                    collectionView = CollectionViewSource.GetDefaultView(_depotMainColl);
                    goodsStore.Refresh();
                }
                return _depotMainColl;
            }
        }
        /// <summary>
        /// Copies the delegate to a local first so a subscriber removed between the null check and
        /// the call cannot cause a null invocation; with no subscribers nothing happens.
        /// </summary>
        protected virtual void OnNotfityStoreManagerEvent(CustomEventArgs args)
        {
            EventHandler<CustomEventArgs> handler = NotfityStoreManagerEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
