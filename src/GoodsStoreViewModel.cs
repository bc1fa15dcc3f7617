/*
 * Shows stock rows for goods, filtered by warehouse and by a search text. One shared TWGoodsStore
 * object carries both filters, and setting either the selected warehouse or the search text copies
 * the value into it and queries again. Refresh first reloads the warehouse list, whose selection
 * step already runs one query, and then queries once more with the same filter.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using Microsoft.Practices.Prism.Commands;
using Model;
using Model.WWarehouseService;

namespace Depot.ViewModels
{
    public class GoodsStoreViewModel : Common.ViewModelBase.BaseViewModel
    {
        private TWWarehouse _selectTwWarehous;
        private ObservableCollection<GoodsStoreClient> _twGoodsStores;
        private ObservableCollection<TWWarehouse> _twWarehouses;
        private string _searchText;
        /// <summary>
        /// Shared query filter; its warehouse code and title-spell fields persist between
        /// refreshes, so a reload keeps the last choices.
        /// </summary>
        TWGoodsStore twGoodsStore=new TWGoodsStore();

        public GoodsStoreViewModel()
        {
            DisPlayName = "货品库存";
        }
        /// <summary>
        /// GetWarehouse restores the selection from the filter's stored warehouse code before
        /// GetGoodsStore runs the final query.
        /// </summary>
        public void Refresh()
        {
            GetWarehouse();
            GetGoodsStore();
        }
        private void GetGoodsStore()
        {
            try
            {
                // On failure the previous rows stay and a generic error message is shown, whereas
                // GetWarehouse only writes to the console.
                TwGoodsStores = WareHouseConnect.QueryWGoodsStore(twGoodsStore);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ERROR0 });
            }
        }


        public ICommand SearchCommand
        {
            get { return new DelegateCommand<string>(ExcuteSearchCommand); }
        }

        /// <summary>
        /// The command argument is not read; the query uses whatever filter the warehouse and
        /// search setters last stored.
        /// </summary>
        private void ExcuteSearchCommand(string s)
        {
            TwGoodsStores = WareHouseConnect.QueryWGoodsStore(twGoodsStore);
        }



        private void GetWarehouse()
        {
            var twWarehouse = new TWWarehouse();
            try
            {
                TwWarehouses = WareHouseConnect.SearchWWarehouse(twWarehouse,"1");
                // The added first entry has no warehouse code and stands for all warehouses;
                // selecting it copies that unset code into the filter.
                TwWarehouses.Insert(0, new TWWarehouse() { _warehouse_title = "所有仓库" });
                if (!string.IsNullOrEmpty(twGoodsStore._warehouse_code))
                {
                    // If that code is no longer listed, all warehouses are selected again.
                    SelectTwWarehouse=TwWarehouses.FirstOrDefault(a => a._warehouse_code == twGoodsStore._warehouse_code) ?? TwWarehouses[0];
                }
                else
                {
                    SelectTwWarehouse = TwWarehouses[0];   
                }
                
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }


        public TWWarehouse SelectTwWarehouse
        {
            get
            {
                // Returns an empty warehouse rather than null so bindings can read it before any
                // list is loaded.
                if (_selectTwWarehous == null)
                {
                    _selectTwWarehous=new TWWarehouse();
                }
                return _selectTwWarehous;
            }
            set
            {
                _selectTwWarehous = value;
                RaisePropertyChanged("SelectTwWarehouse");
                // Every selection change, including the one made by GetWarehouse, reloads the rows
                // at once.
                twGoodsStore._warehouse_code = _selectTwWarehous._warehouse_code;
                TwGoodsStores = WareHouseConnect.QueryWGoodsStore(twGoodsStore);
            }
        }


        public ObservableCollection<GoodsStoreClient> TwGoodsStores
        {
            get
            {
                if (_twGoodsStores == null)
                {
                    _twGoodsStores = new ObservableCollection<GoodsStoreClient>();
                }
                return _twGoodsStores;
            }
            set
            {
                _twGoodsStores = value;
                RaisePropertyChanged("TwGoodsStores");
            }
        }


        public ObservableCollection<TWWarehouse> TwWarehouses
        {
            get
            {
                if (_twWarehouses == null)
                {
                    _twWarehouses= new ObservableCollection<TWWarehouse>();
                }
                return _twWarehouses;
            }
            set
            {
                _twWarehouses = value;
                RaisePropertyChanged("TwWarehouses");
            }
        }


        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
                // The search text filters on the goods title spell field and is combined with the
                // current warehouse code in the same query.
                twGoodsStore._where_goods_title_spell = _searchText;
                TwGoodsStores = WareHouseConnect.QueryWGoodsStore(twGoodsStore);
            }
        }
    }
}
