/*
 * Drives a profit statistics report with a warehouse picker, a date range held in Chooserq, and
 * the sales rows from WareHouseConnect.SearchWSale. The constructor and Refresh both load
 * warehouses, put an entry without a warehouse code at the top and select it. The constructor then
 * runs Search. Search, run also by SearchCommand, filters by the selected warehouse and the dates.
 * Refresh instead reloads sales with no warehouse code.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Common;
using Common.Command;
using Common.ViewModelBase;
using Model;
using Model.WWarehouseService;

namespace Depot.ViewModels
{
    public class ProfitStatisticsReportVm : BaseViewModel
    {
        private TWSale[] _twSale;
        private TWWarehouse[] _twWarehouses;
        private RelayCommand _searchCommand;
        private ObservableCollection<WSale> _twSales;
        private TWWarehouse _selectTwWarehous;
        private Chooserq _chooserq;
        private ObservableCollection<TWWarehouse> _warehouseList;

        public ObservableCollection<TWWarehouse> WarehouseList
        {
            get { return _warehouseList; }
            set
            {
                _warehouseList = value;
                RaisePropertyChanged("WarehouseList");
            }
        }

        public ProfitStatisticsReportVm()
        {
            DisPlayName = "利润统计报告";
            // Set before the search so that a thrown search still leaves a collection for the
            // Insert below.
            WarehouseList = new ObservableCollection<TWWarehouse>();
            var twWarehouse = new TWWarehouse();
            try
            {
                WarehouseList = WareHouseConnect.SearchWWarehouse(twWarehouse, "1");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            WarehouseList.Insert(0, new TWWarehouse() { _warehouse_title = "所有仓库" });
            SelectTwWarehouse = WarehouseList[0];
            // Search reads the _selectTwWarehous field directly, bypassing the lazy getter, so the
            // selection must be set before this call.
            Search();
        }

        /// <summary>
        /// Reloads warehouses and resets the selection to the top entry, but keeps the current
        /// Chooserq dates.
        /// </summary>
        public void Refresh()
        {
            WarehouseList = new ObservableCollection<TWWarehouse>();
            TWWarehouse twWarehouse = new TWWarehouse();
            try
            {
                WarehouseList = WareHouseConnect.SearchWWarehouse(twWarehouse, "1");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ERROR0 });
            }
            WarehouseList.Insert(0, new TWWarehouse() { _warehouse_title = "所有仓库" });
            SelectTwWarehouse = WarehouseList[0];

            WSaleList = new ObservableCollection<WSale>();
            // All warehouses, within the chosen dates.
            TWSale twSale = new TWSale() { _where_begintime = Chooserq._where_begintime, _where_endtime = Chooserq._where_endtime };
            try
            {
                WSaleList = WareHouseConnect.SearchWSale(twSale);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ERROR0 });
            }
        }
        /// <summary>
        /// One RelayCommand is built on first read and reused; its parameter is ignored.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return _searchCommand ??
                    (_searchCommand = new RelayCommand((param =>
                    {
                        Search();
                    })));
            }
        }

        private void Search()
        {
            // Clearing empties the old collection for any view still bound to it before the new
            // one replaces it.
            WSaleList.Clear();
            WSaleList = new ObservableCollection<WSale>();

            // Each date bounds the range only when it is chosen.
            TWSale sale = new TWSale()
            {
                _warehouse_code = _selectTwWarehous._warehouse_code,
                _where_begintime = Chooserq._where_begintime,
                _where_endtime = Chooserq._where_endtime
            };
            try
            {
                WSaleList = WareHouseConnect.SearchWSale(sale);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ERROR0 });
            }
        }

        /// <summary>
        /// Never null when read, so Search can Clear it before any assignment.
        /// </summary>
        public ObservableCollection<WSale> WSaleList
        {
            get
            {
                if (_twSales == null)
                {
                    _twSales = new ObservableCollection<WSale>();
                }
                return _twSales;
            }
            set
            {
                _twSales = value;
                RaisePropertyChanged("WSaleList");
            }
        }

        public TWWarehouse SelectTwWarehouse
        {
            get
            {
                if (_selectTwWarehous == null)
                {
                    _selectTwWarehous = new TWWarehouse();
                }
                return _selectTwWarehous;
            }
            set
            {
                _selectTwWarehous = value;
                RaisePropertyChanged("SelectTwWarehouse");
            }
        }

        /// <summary>
        /// Created on first read; setting it raises no change notification, unlike the other
        /// properties.
        /// </summary>
        public Chooserq Chooserq
        {
            get
            {
                if (_chooserq == null)
                {
                    _chooserq = new Chooserq();
                }
                return _chooserq;
            }
            set
            {
                _chooserq = value;
            }
        }
    }
}
