/*
 * Lists stock-out forms and the lines of the selected one, and opens the entry form for new ones.
 * The storeroom choice, date range and search text are kept on one shared TWGoodsOut and sent
 * together with each list query, while a form's lines are fetched by its code alone. AddCheckOut
 * resets and refreshes the named CheckStoreDeatilVm, listens for its view event and asks for a
 * window; when that event fires, the window is closed and the list is searched again.
 */
using Common;
using Common.Command;
using Common.Event;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Model;
using Model.WWarehouseService;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using CheckOutClient = Model.CheckOutClient;
using CheckStoreDetailClient = Model.CheckStoreDetailClient;
using Common.ViewModelBase;

namespace Depot.ViewModels
{
    public class CheckStoreViewModel : BaseViewModel
    {
        #region Field

        private IRegionManager _region;
        private IUnityContainer _unity;
        private TWWarehouse _selectTwWarehous;
        private TWGoodsStore twGoodsStore = new TWGoodsStore();
        /// <summary>
        /// Shared query filter; the storeroom, dates and search text written by different members
        /// stay on it between queries.
        /// </summary>
        private TWGoodsOut twGoodsOut = new TWGoodsOut();
        /// <summary>
        /// Default range: the last five days up to the moment the instance is built.
        /// </summary>
        private DateTime _beginDateTime=DateTime.Now.AddDays(-5);
        private DateTime _endDateTime = DateTime.Now;
        private ObservableCollection<TWWarehouse> _twWarehouses;
        private string _searchText;
        private ICommand _searchCommand;
        private RelayCommand _addCommand;
        private ObservableCollection<CheckOutClient> _checkOutList;
        private CheckOutClient _selectCheckOutSerialNo;
        private ObservableCollection<CheckStoreDetailClient> _checkStoreDetailList;
        #endregion

        public CheckStoreViewModel(IRegionManager region, IUnityContainer unity)
        {
            _region = region;
            _unity = unity;
            DisPlayName = "出库";
            // The entry region resolves the same named CheckStoreDeatilVm that AddCheckOut resolves,
            // so both work on one instance.
            _region.RegisterViewWithRegion("AddCheckStoreGoods", () => unity.Resolve<CheckStoreDeatilVm>("CheckStoreDeatilVm"));
        }

        /// <summary>
        /// After Refresh the list comes from the unfiltered query in GetSearchWGoodsOut, since it
        /// runs after the storeroom setter's filtered query and replaces its result.
        /// </summary>
        public void Refresh()
        {
            GetWarehouse();
            //查询出所有的出库单
            GetSearchWGoodsOut();
        }

        private void GetSearchWGoodsOut()
        {
            // Uses a new empty TWGoodsOut, so none of the shared filter values apply.
            CheckOutList = WareHouseConnect.SearchWGoodsOut(new TWGoodsOut());
        }


        private void GetWarehouse()
        {
            TWWarehouse twWarehouse = new TWWarehouse();
            try
            {
                TwWarehouses = WareHouseConnect.SearchWWarehouse(twWarehouse, "1");
                // A placeholder entry with no storeroom code is put first, so the default
                // selection queries with an unset storeroom code.
                TwWarehouses.Insert(0, new TWWarehouse() { _warehouse_title = "所有仓库" });
                if (!string.IsNullOrEmpty(twGoodsStore._warehouse_code))//选择默认的仓库
                    SelectTwWarehouse = TwWarehouses.First(a => a._warehouse_code == twGoodsStore._warehouse_code);
                else
                    SelectTwWarehouse = TwWarehouses[0];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // On failure the error is written to the console and a general error message is
                // shown.
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ERROR0 });
            }
        }

        /// <summary>
        /// 选中仓库
        /// </summary>
        public TWWarehouse SelectTwWarehouse
        {
            get { return _selectTwWarehous ?? (_selectTwWarehous = new TWWarehouse()); }
            set
            {
                _selectTwWarehous = value;
                RaisePropertyChanged("SelectTwWarehouse");
                // Changing the storeroom re-queries at once with it, together with whatever dates
                // and text the last search left on the filter.
                twGoodsOut._out_warehouse_code = _selectTwWarehous._warehouse_code;
                CheckOutList = WareHouseConnect.SearchWGoodsOut(twGoodsOut);
            }
        }

        /// <summary>
        /// 所有仓库列表
        /// </summary>
        public ObservableCollection<TWWarehouse> TwWarehouses
        {
            get { return _twWarehouses ?? (_twWarehouses = new ObservableCollection<TWWarehouse>()); }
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
                // Every change of the text runs a search, so the list follows typing.
                ExcuteSearchCommand();
            }
        }

        public ICommand SearchCommand
        {
            get
            {

                if (_searchCommand == null)
                {
                    _searchCommand = new RelayCommand(param => ExcuteSearchCommand(), param => IsSearchCommand);
                }
                return _searchCommand;
            }
        }

        public RelayCommand AddCommand
        {
            get {
                if (_addCommand == null)
                {

                    // Cached after the first read; CanAddCheckOut always allows it.
                    _addCommand = new RelayCommand(param => AddCheckOut(), param => CanAddCheckOut);
                }
                return _addCommand;
            }
        }

        public bool CanAddCheckOut
        {

            get { return true; }
        }

        private void AddCheckOut()
        {
            // OnDispose must come before Refresh: it clears the form and lines that Refresh then
            // fills with five blank rows and a new code.
            CheckStoreDeatilVm checkStoreDeatilVm = _unity.Resolve<CheckStoreDeatilVm>("CheckStoreDeatilVm");
            checkStoreDeatilVm.OnDispose();
            checkStoreDeatilVm.Refresh();
            checkStoreDeatilVm.NotfityViewEvent += ExcuteNotfityViewEvent;
            OnNotfityOpenWindowEvent(new ShowEventArgs(""));
        }

        private void ExcuteNotfityViewEvent(object sender, ShowEventArgs e)
        {
            // Fired by the entry form after a successful save: the window closes and the list is
            // searched again so the new form can show up.
            OnNotfityCloseWindowEvent(new ShowEventArgs(""));
            ExcuteSearchCommand();
        }

        public bool IsSearchCommand
        {
            get { return true; }
        }

        private void ExcuteSearchCommand()
        {
            twGoodsOut._where_begintime = BeginDateTime;
            // Example: an end date of the 10th at 00:00 is sent as the 11th at 00:00, so forms
            // from the whole 10th lie below the bound.
            twGoodsOut._where_endtime = EndDateTime.AddDays(1);
            twGoodsOut._out_code = SearchText;
            CheckOutList = WareHouseConnect.SearchWGoodsOut(twGoodsOut);
        }

        public ObservableCollection<CheckOutClient> CheckOutList
        {
            // Null until the first query sets it.
            get { return _checkOutList; }
            set
            {
                _checkOutList = value;
                RaisePropertyChanged("CheckOutList");
            }
        }

        /// <summary>
        /// 选中某个出库单号
        /// </summary>
        public CheckOutClient SelectCheckOutSerialNo
        {
            get { return _selectCheckOutSerialNo; }
            set
            {
                _selectCheckOutSerialNo = value;
                RaisePropertyChanged("SelectCheckOutSerialNo");
                // When the selection is cleared, the detail lines are cleared and not queried.
                if (SelectCheckOutSerialNo == null)
                {
                    CheckStoreDetailList = new ObservableCollection<CheckStoreDetailClient>();
                    return;
                }
                // A local filter holding only the code, so the detail query ignores the storeroom,
                // dates and text on the shared filter.
                TWGoodsOut twGoodsOut = new TWGoodsOut();
                twGoodsOut._out_code = SelectCheckOutSerialNo.OutCode;
                CheckStoreDetailList = WareHouseConnect.QueryWGoodsOut(twGoodsOut);
            }
        }
        /// <summary>
        /// 明细
        /// </summary>
        public ObservableCollection<CheckStoreDetailClient> CheckStoreDetailList
        {
            get { return _checkStoreDetailList; }
            set
            {
                _checkStoreDetailList = value;
                RaisePropertyChanged("CheckStoreDetailList");
            }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginDateTime
        {
            get { return _beginDateTime; }
            set
            {
                _beginDateTime = value;
                RaisePropertyChanged("BeginDateTime");
            }
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDateTime
        {
            get { return _endDateTime; }
            set
            {
                _endDateTime = value;
                RaisePropertyChanged("EndDateTime");
            }
        }
    }
}
