/*
 * Loads goods flagged by the inventory alarm query into a bindable list. The filter object passed
 * is never changed here, so each Refresh repeats the same query, and a failure only writes to the
 * console and leaves the previous list.
 */
using System;
using System.Collections.ObjectModel;
using Model;
using Model.WWarehouseService;

namespace Depot.ViewModels
{
    public class InventoryWarningReportViewModel : Common.ViewModelBase.BaseViewModel
    {
        private ObservableCollection<InventoryWarning> _twGoodsStores;
        TWGoodsStore wGoodsStore = new TWGoodsStore();
        public InventoryWarningReportViewModel()
        {
            // DepotMainVm searches for this title to tell whether the inventory warning tab is
            // already open.
            DisPlayName = "库存预警报告";
        }
        public void Refresh()
        {
            try
            {
                TwGoodsStores = WareHouseConnect.SearchInventoryAlarm(wGoodsStore);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
        public ObservableCollection<InventoryWarning> TwGoodsStores
        {
            get
            {
                if (_twGoodsStores == null)
                {
                    _twGoodsStores = new ObservableCollection<InventoryWarning>();
                }
                return _twGoodsStores;
            }
            set
            {
                _twGoodsStores = value;
                RaisePropertyChanged("TwGoodsStores");
            }
        }
    }
}
