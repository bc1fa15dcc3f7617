/*
 * Edits one stock transfer between two warehouses. It holds a grid of detail rows, an
 * out-warehouse and in-warehouse pair, and a goods lookup popup. Refresh loads the warehouse lists
 * and a new serial number into AllotClient, then adds blank rows. Every row created here is hooked
 * to twGoods_PropertyChanged, which searches goods when a row's GoodsName changes and recomputes
 * TotalMoney when its _goods_num changes. SelectGoods fills CuttentGoods and locks the warehouse
 * combo boxes. Saving validates the warehouse pair, copies the named rows and the header into
 * service objects, calls SaveWStoreAllot and notifies the owner on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Model;
using Unity;
using System.Collections.ObjectModel;
using Common.ViewModelBase;
using System.ComponentModel;
using Model.WWarehouseService;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Common.Event;


namespace Depot.ViewModels
{
    public class AllotDetailViewModel : BaseViewModel
    {
        private IUnityContainer _unity;
        public AllotDetailViewModel(IUnityContainer unity)
        {
            _unity = unity;
        }

        
        /// <summary>
        /// Appends rows rather than replacing them, so AllotViewModel.AddAllot calls OnDispose
        /// first to start from an empty grid.
        /// </summary>
        public void Refresh()
        {
            GetWarehouse();
            GetSerialNo();
            // Five blank rows start the grid; each is hooked so that typing a goods name into it
            // triggers a search.
            for (int i = 0; i < 5;i++ )
            {
                var allotdetail = new AllotDetailClient();

                allotdetail.PropertyChanged += twGoods_PropertyChanged;
                AllotDetailList.Add(allotdetail);
            }
           
           
            
        }

        /// <summary>
        /// Resets the form for reuse: an empty row collection, unlocked combo boxes, saving
        /// disabled and no tip. AllotClient is not replaced; Refresh only gives it a new
        /// _allot_code.
        /// </summary>
        public override void OnDispose()
        {
            AllotDetailList = new ObservableCollection<AllotDetailClient>();
          
            ComBoxIsEnable = true;
            IsSave = false;
            ErrorTip = "";
        }
        #region 删除行
        public ICommand DelCommand
        {
            get
            {
                // A new command object is built on every get; its parameter is the row to delete.
                return new DelegateCommand<AllotDetailClient>(ExcuteDelCommand);

            }
        }
        #endregion

        #region 复制行
        public ICommand CopyCommand
        {
            get { return new DelegateCommand<AllotDetailClient>(ExcuteCopyCommand); }
        }
        private void ExcuteCopyCommand(AllotDetailClient obj)
        {
            // Copies the passed row; with no row, an empty one is added.
            var tempClient = obj == null ? new AllotDetailClient
            {
                GoodsName = ""
            } : obj.CopyTo<AllotDetailClient>();
            // Hooked like every other row so that edits to the copy also run the goods search and
            // the total recalculation.
            tempClient.PropertyChanged += twGoods_PropertyChanged;
            AllotDetailList.Add(tempClient);
        }
        #endregion
   
        /// <summary>
        /// The grid always keeps at least one row: deleting the only row replaces it with a blank
        /// one, unlocks the warehouse combo boxes and shows a tip instead of leaving the grid empty.
        /// </summary>
        private void ExcuteDelCommand(AllotDetailClient obj)
        {
            if (AllotDetailList.Count > 1)
            {
                AllotDetailList.Remove(obj);
                // Counts the rows that still hold goods; when none remain, nothing ties the form
                // to the chosen out-warehouse. Example: rows [A, blank], delete A, count 0, so the
                // combo boxes are unlocked.
                int con = AllotDetailList.Count(detailClient => !string.IsNullOrEmpty(detailClient.GoodsName));
                if (con <= 0)
                {
                    ComBoxIsEnable = true;
                }
            }
            else
            {
                // If obj is not in the list, Remove does nothing and the blank row is still added,
                // so a one-row grid then has two rows.
                AllotDetailList.Remove(obj);
                var tempClient = new AllotDetailClient
                {
                    GoodsName = ""
                };
                tempClient.PropertyChanged += twGoods_PropertyChanged;
                AllotDetailList.Add(tempClient);
                ComBoxIsEnable = true;
                ErrorTip = "!已是最后一行";
            }
        }


        #region 获得流水号


        /// <summary>
        /// Gets the next serial number of the Constants.WDP kind from the warehouse service as the
        /// header's _allot_code. Rows from AddRowCommand or SelectGoods copy it.
        /// </summary>
        private void GetSerialNo()
        {
            AllotClient._allot_code = WareHouseConnect.GetSerialNo(Constants.WDP);
        }
        #endregion
        #region 获取所有商品
        /// <summary>
        /// Only its _warehouse_code is touched, kept in step with the selected out-warehouse by the
        /// SelectTwWarehouse setter.
        /// </summary>
        TWGoodsStore twGoodsStore = new TWGoodsStore();
        /// <summary>
        /// Likewise holds only the selected in-warehouse code, set by the SelectTwInWarehouse
        /// setter.
        /// </summary>
        TWGoodsStore twInGoodsStore = new TWGoodsStore();
        /// <summary>
        /// Fills the popup with the goods of the selected out-warehouse. After GetWarehouse, the
        /// TwWarehouses[0] fallback is the code-less placeholder, so with no real selection the
        /// list is cleared and the user is asked to pick a warehouse.
        /// </summary>
        private void GetAllGoods()
        {
            TWGoods tempGoods = new TWGoods();
            if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))
            {
                tempGoods._warehouse_Code = SelectTwWarehouse._warehouse_code;
            }
            else
            {
                tempGoods._warehouse_Code = TwWarehouses[0]._warehouse_code;
            }
            if (string.IsNullOrWhiteSpace(tempGoods._warehouse_Code))
            {
                TwGoodsList.Clear();
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.SElECTWWAREHOUSE });
                return;
            }
            IsOpenPop = true;
            TwGoodsList = WareHouseConnect.SelectTWGoodsStore(tempGoods, "1");
        }
        /// <summary>
        /// Starts true so warehouses can be chosen; SelectGoods sets it false, and deleting the
        /// last named row or OnDispose sets it back.
        /// </summary>
        bool _comBoxIsEnable = true;
        #endregion

        #region 添加新行
        public ICommand AddRowCommand
        {
            get { return new DelegateCommand<object>(ExcuteAddRowCommand); }
        }
        private void ExcuteAddRowCommand(object obj)
        {
            // New rows take the current transfer number at once, so SelectGoods is not needed to
            // set it.
            var allotClient = new AllotDetailClient { _allot_code = AllotClient._allot_code };
            allotClient.PropertyChanged += twGoods_PropertyChanged;
            AllotDetailList.Add(allotClient);
        }
        #endregion



        #region 获取调出调入仓库

        /// <summary>
        /// Both lists share the same warehouse objects. Each then gets its own title-only
        /// placeholder at index 0, and both selections start on it, so the save checks reject the
        /// form until real warehouses with codes are picked.
        /// </summary>
        private void GetWarehouse()
        {
            TWWarehouse twWarehouse = new TWWarehouse();
            try
            {
                TwWarehouses = WareHouseConnect.SearchWWarehouse(twWarehouse, "1");
                // Cleared and refilled rather than reassigned, so the same TwInWarehouses
                // collection instance is kept across refreshes.
                TwInWarehouses.Clear();
                foreach (var tWWarehouse in TwWarehouses)
                {
                    TwInWarehouses.Add(tWWarehouse);
                }
                TwWarehouses.Insert(0, new TWWarehouse { _warehouse_title = "调出仓库" });
                TwInWarehouses.Insert(0, new TWWarehouse { _warehouse_title = "调入仓库" });
                // Assigning through the setters also writes the codes into the goods-store objects
                // and AllotClient, and the out setter clears GoodsName on existing rows.
                SelectTwWarehouse = TwWarehouses[0];
                SelectTwInWarehouse = TwInWarehouses[0];
            }
            catch (Exception ex)
            {
                // On a service failure the lists stay as they were and the user is told.
                Console.WriteLine(ex.Message);
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ERROR0 });
            }

        }
        #endregion
        #region 属性


      
        /// <summary>
        /// Created on first read so callers never get null; a collection assigned through the
        /// setter is not hooked to twGoods_PropertyChanged here.
        /// </summary>
        private ObservableCollection<AllotDetailClient> _allotDetailList;
        public ObservableCollection<AllotDetailClient> AllotDetailList
        {
            get
            {
                if (_allotDetailList == null)
                {
                    _allotDetailList = new ObservableCollection<AllotDetailClient>();
                }
                return _allotDetailList;
            }
            set
            {
                _allotDetailList = value;
                RaisePropertyChanged("AllotDetailList");

            }
        }
        
        /// <summary>
        /// Transfer header, created on first read with _allot_time set to that moment. The
        /// warehouse setters and GetSerialNo fill in its codes.
        /// </summary>
        private AllotClient _allotClient;
        public AllotClient AllotClient
        {
            get
            {
                if (_allotClient == null)
                {
                    _allotClient = new AllotClient { _allot_time = DateTime.Now };
                }
                return _allotClient;
            }
            set
            {
                _allotClient = value;
                RaisePropertyChanged("AllotClient");
            }
        }

        private ObservableCollection<TWWarehouse> _twWarehouses;
        public ObservableCollection<TWWarehouse> TwWarehouses
        {
            get
            {
                if (_twWarehouses == null)
                {
                    _twWarehouses = new ObservableCollection<TWWarehouse>();
                }
                return _twWarehouses;
            }
            set
            {
                _twWarehouses = value;
                RaisePropertyChanged("TwWarehouses");
            }
        }

        private ObservableCollection<TWWarehouse> _twInWarehouses;
        public ObservableCollection<TWWarehouse> TwInWarehouses
        {
            get
            {
                if (_twInWarehouses == null)
                {
                    _twInWarehouses = new ObservableCollection<TWWarehouse>();
                }
                return _twInWarehouses;
            }
            set
            {
                _twInWarehouses = value;
                RaisePropertyChanged("TwInWarehouses");
            }
        }

        /// <summary>
        /// The getter falls back to an empty TWWarehouse, so the save and search checks read its
        /// code instead of failing on null.
        /// </summary>
        private TWWarehouse _selectTwWarehous;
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
                // The header's out-warehouse code is written here, and that code is what gets
                // saved.
                twGoodsStore._warehouse_code = _selectTwWarehous._warehouse_code;
                AllotClient._out_ware_code = _selectTwWarehous._warehouse_code;
                // Goods were looked up in the old out-warehouse, so changing it clears the goods
                // name of every row that has one.
                foreach (var allotDetailClient in AllotDetailList)
                {
                    if (allotDetailClient.GoodsName != null)
                    {
                        allotDetailClient.GoodsName = null;
                    }
                }
            }
        }

        private TWWarehouse _selectTwInWarehous;
        /// <summary>
        /// Unlike the out-warehouse setter, this one leaves rows untouched and only records the
        /// code on twInGoodsStore and the header.
        /// </summary>
        public TWWarehouse SelectTwInWarehouse
        {
            get
            {
                if (_selectTwInWarehous == null)
                {
                    _selectTwInWarehous = new TWWarehouse();
                }
                return _selectTwInWarehous;
            }
            set
            {
                _selectTwInWarehous = value;
                RaisePropertyChanged("SelectTwInWarehouse");
                twInGoodsStore._warehouse_code = _selectTwInWarehous._warehouse_code;
                AllotClient._in_ware_code = _selectTwInWarehous._warehouse_code;
            }
        }

        private bool _isOpenPop;
        /// <summary>
        /// Opened by GetAllGoods and by the GoodsName search; closed by SelectGoods or when the
        /// edited row's name becomes empty.
        /// </summary>
        public bool IsOpenPop
        {
            get { return _isOpenPop; }
            set
            {
                _isOpenPop = value;
                RaisePropertyChanged("IsOpenPop");
            }
        }
        private ObservableCollection<WGoods> _twGoodsList;
        /// <summary>
        /// Holds the results of the latest goods query; each query replaces the whole collection.
        /// </summary>
        public ObservableCollection<WGoods>  TwGoodsList
        {
            get
            {
                if (_twGoodsList == null)
                {
                    _twGoodsList = new ObservableCollection<WGoods>();
                }
                return _twGoodsList;
            }
            set
            {
                _twGoodsList = value;
                RaisePropertyChanged("TwGoodsList");
            }
        }
        private AllotDetailClient _currentGoods;
        /// <summary>
        /// The row that SelectGoods and GetGoodList write into; it has to point at a grid row
        /// before either runs.
        /// </summary>
        public AllotDetailClient CuttentGoods
        {
          get { return _currentGoods; }
            set
            {
                _currentGoods = value;
                RaisePropertyChanged("CuttentGoods");
            }
        }
     

        #endregion

        #region 保存

        private ICommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                return new DelegateCommand<object>(ExcuteSaveCommand);
            }
        }

        private void ExcuteSaveCommand(object obj)
        {
            // Checks stop at the first failure and report it in ErrorTip: missing out-warehouse,
            // missing in-warehouse, then identical codes. Example: out W1 and in W1 pass the first
            // two checks and fail the third.
            if (string.IsNullOrEmpty(SelectTwWarehouse._warehouse_code))
            {
                ErrorTip = "请选择调出仓库";
                return;
            }

            if (string.IsNullOrEmpty(SelectTwInWarehouse._warehouse_code))
            {
                ErrorTip = "请选择调入仓库";
                return;
            }

            if (SelectTwWarehouse._warehouse_code == SelectTwInWarehouse._warehouse_code)
            {
                ErrorTip = "调出调入仓库相同";
                return;    
            }

            var tempList = new List<TWAllotDetail>();
           
                // Rows without a goods name are skipped, so untouched blank rows never reach the
                // service.
                foreach (var allotDetailClient in AllotDetailList)
                {
                    if (!string.IsNullOrEmpty(allotDetailClient.GoodsName))
                    {
                        var allotDetail = new TWAllotDetail();
                        allotDetail._goods_code = allotDetailClient._goods_code;
                        allotDetail._goods_num = allotDetailClient._goods_num;
                        allotDetail._hotel_code = allotDetailClient._hotel_code;
                        allotDetail._id = allotDetailClient._id;
                        allotDetail._allot_code =allotDetailClient._allot_code;
                        allotDetail._isChanged = allotDetailClient._isChanged;
                        tempList.Add(allotDetail);
                    }
                }

                // The service call takes an array, so the filtered list is copied into one of the
                // same length.
                TWAllotDetail[] twAllotDetail = new TWAllotDetail[tempList.Count];
                tempList.CopyTo(twAllotDetail, 0);
                TWStoreAllot twStoreAllot = new TWStoreAllot();
                twStoreAllot._hotel_code = AllotClient._hotel_code;
                twStoreAllot._id = AllotClient._id;
                twStoreAllot._allot_code = AllotClient._allot_code;
                twStoreAllot._allot_time = AllotClient._allot_time;
                twStoreAllot._in_ware_code = AllotClient._in_ware_code;
                // The warehouse codes come from AllotClient, which the selection setters keep in
                // step with the combo boxes.
                twStoreAllot._out_ware_code = AllotClient._out_ware_code;
                twStoreAllot._isChanged = AllotClient._isChanged;
                twStoreAllot._isDeleted = AllotClient._isDeleted;
                twStoreAllot._operator = AllotClient._operator;
                twStoreAllot._remark = AllotClient._remark;
                bool isSave = WareHouseConnect.SaveWStoreAllot(twStoreAllot, twAllotDetail);
                Console.WriteLine(isSave);
                // On success, OnNotfityViewEvent lets AllotViewModel, which subscribes to
                // NotfityViewEvent, close the window and search again. On failure the form stays
                // open with a tip.
                if (isSave)
                    {
                        CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.SUCCESS });
                        OnNotfityViewEvent(null);
                    }
                else
                {
                    ErrorTip = "保存失败,确定数量和品名不为空";
                }

        }


        #endregion

        #region 打开查询
        private ICommand _openCommand;
        public ICommand OpenTipCommand
        {
            get
            {
                // Built once and cached, unlike the commands in this class that create a new
                // object on every get.
                if (_openCommand == null)
                    _openCommand = new Common.Command.RelayCommand(param => this.ExcuteOpenCommand(), param => this.IsOpenCommand);

                return _openCommand;
            }
        }

        public bool IsOpenCommand
        {
            get { return true; }
        }
        private void ExcuteOpenCommand()
        {
            GetAllGoods();
        }
        #endregion

        #region 查询确定
        private ICommand _okCommand;
        public ICommand OkCommand
        {
            get { return new DelegateCommand<object>(SelectGoods); }
        }

        public void SelectGoods(object goods)
        {
            var wGoods = goods as TWGoods;
            // Assumes CuttentGoods is set by the grid and goods is a TWGoods; either being null
            // throws here.
            CuttentGoods.GoodsName = wGoods._goods_title;
            CuttentGoods._goods_code = wGoods._goods_code;
            // The quantity starts at 1, so TotalMoney equals the reference price (price 12.5 gives
            // total 12.5). Later quantity edits recompute it from _in_price.
            CuttentGoods._goods_num = 1;
            CuttentGoods._allot_code = AllotClient._allot_code;
            CuttentGoods._in_price = wGoods._ref_price;
            CuttentGoods.TotalMoney = CuttentGoods._goods_num * wGoods._ref_price;
            // Locks the warehouse choice once a row holds goods, since changing the out-warehouse
            // would clear them.
            ComBoxIsEnable = false;
            IsOpenPop = false;
            IsSave = true;

        }
        /// <summary>
        /// When true, the next GoodsName change skips the search, only enables saving, and resets
        /// the flag.
        /// </summary>
        bool isEditOver;
        #endregion
        #region 库存变动
        void twGoods_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var detailClient = sender as AllotDetailClient;
            if (detailClient == null)
            {
                return;
            }
            // An empty name closes the popup whatever property changed.
            if (string.IsNullOrEmpty(detailClient.GoodsName))
            {
                IsOpenPop = false;
            }
            switch (e.PropertyName)
            {
                case ("GoodsName"):
                    if (isEditOver)
                    {
                        isEditOver = false;
                        IsSave = true;
                        return;
                    }
                    // The typed name becomes the _spell filter, limited to the out-warehouse or
                    // TwWarehouses[0]'s code, and the popup opens on the results.
                    var tempGoods = new TWGoods();
                    tempGoods._spell = detailClient.GoodsName;
                    if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))
                    {
                        tempGoods._warehouse_Code = SelectTwWarehouse._warehouse_code;
                    }
                    else
                    {
                        tempGoods._warehouse_Code = TwWarehouses[0]._warehouse_code;
                    }
                    if (string.IsNullOrWhiteSpace(tempGoods._warehouse_Code))
                    {
                        CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.SElECTWWAREHOUSE });
                        return;
                    }
                    TwGoodsList = WareHouseConnect.SelectTWGoodsStore(tempGoods, "1");
                    IsOpenPop = true;
                    break;
                case ("_goods_num"):
                        // Total is quantity times the row's _in_price, e.g. 3 × 4.0 = 12.0. With
                        // no price yet (no goods picked), the lifted multiplication gives a null
                        // total.
                        detailClient.TotalMoney = detailClient._goods_num * detailClient._in_price;
                        break;
            }
        }
        #endregion

        /// <summary>
        /// Looks up goods by spell without opening the popup. No match disables saving and reports
        /// the name; a match enables saving and fills the current row from the first result when
        /// that row has no price yet.
        /// </summary>
        public void GetGoodList(string wGoods)
        {
            TWGoods tempGoods = new TWGoods();
            tempGoods._spell = wGoods;
            if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))
            {
                tempGoods._warehouse_Code = SelectTwWarehouse._warehouse_code;
            }
            else
            {
                tempGoods._warehouse_Code = TwWarehouses[0]._warehouse_code;
            }

            if (string.IsNullOrWhiteSpace(tempGoods._warehouse_Code))
            {
                // With no warehouse code it returns silently, leaving IsSave and ErrorTip as they
                // were.
                return;
            }
            ObservableCollection<WGoods> wGoodses = WareHouseConnect.SelectTWGoodsStore(tempGoods, "1");
            if (wGoodses.Count <= 0)
            {
                IsSave = false;
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ISEXISTGOOD });
                ErrorTip=wGoods+Constants.ISEXISTGOOD;
            }
            else
            {
                // A row that already has a price keeps its chosen goods, so a repeated lookup does
                // not overwrite it.
                if (!CuttentGoods._in_price.HasValue)
                {
                 SelectGoods(wGoodses[0]);   
                }
                IsSave = true;
                ErrorTip = "";
            }

            
        }

        public bool ComBoxIsEnable
        {
            get { return _comBoxIsEnable; }
            set
            {
                _comBoxIsEnable = value;
                RaisePropertyChanged("ComBoxIsEnable");
            }
        }

        private bool isSave;
        /// <summary>
        /// Turned on by SelectGoods, successful lookups and the skipped-search branch; turned off
        /// by OnDispose and by lookups with no match.
        /// </summary>
        public bool IsSave
        {
            get { return isSave; }
            set
            {
                isSave = value;
                RaisePropertyChanged("IsSave");
            }
        }
       
    }


}
