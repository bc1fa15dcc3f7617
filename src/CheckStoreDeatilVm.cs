/*
 * Drives the entry form for one stock-out. Refresh loads the storerooms, draws a new form code and
 * adds five blank lines, each wired to twGoods_PropertyChanged. Typing a goods name on a line
 * queries matching stock in the selected storeroom and opens a popup. SelectGoods then fills that
 * line, uses isEditOver to swallow its own name change, and locks the storeroom box, and changing
 * a line's quantity recomputes its total. Save turns the header and every named line into one
 * service call and raises the view event on success; OnDispose is expected to run before Refresh,
 * since it resets the form and lines that Refresh fills.
 */
using Common;
using Common.Command;
using Common.Event;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Model;
using Model.WWarehouseService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CheckStoreDetailClient = Model.CheckStoreDetailClient;
using CheckOutClient = Model.CheckOutClient;
using Common.ViewModelBase;

namespace Depot.ViewModels
{

    public class CheckStoreDeatilVm : BaseViewModel
    {
        #region Field

        private IRegionManager _region;
        private IUnityContainer _unity;
        private CheckStoreDetailClient _currentGoods;
        private bool isSave;
        private ICommand _saveCommand;
        /// <summary>
        /// Set by SelectGoods and cleared by the next GoodsName change, so that one change is not
        /// treated as typing.
        /// </summary>
        private bool isEditOver;
        private ObservableCollection<WGoods> _twGoodsList;
        private ObservableCollection<TWWarehouse> _twWarehouses;
        /// <summary>
        /// Holds only the code of the last selected storeroom, so a later GetWarehouse can select
        /// the same storeroom again.
        /// </summary>
        private TWGoodsStore twGoodsStore = new TWGoodsStore();
        private TWWarehouse _selectTwWarehous;
        /// <summary>
        /// Set once when the instance is built and not reset by OnDispose; it is saved as the
        /// form's stock-out time.
        /// </summary>
        private DateTime _curDateTime = DateTime.Now;
        private bool _isOpenPop = false;
        private bool _comBoxIsEnable = true;
        private ICommand _openCommand;
        private ObservableCollection<CheckStoreDetailClient> _checkStoreDetailList;
        private CheckOutClient _checkOutClient;
        #endregion

        public CheckStoreDeatilVm(IRegionManager region, IUnityContainer unity)
        {
            _region = region;
            _unity = unity;
        }


        /// <summary>
        /// Order matters: GetWarehouse sets the selected storeroom, and through its setter the
        /// form's storeroom code, before GetAllGoods reads that storeroom. Each call adds five more
        /// rows to whatever list is present, which is why OnDispose empties it first.
        /// </summary>
        public void Refresh()
        {
            GetWarehouse();
            GetSerialNo();
            GetAllGoods();
            //新增五条空明细
            for (int i = 0; i < 5; i++)
            {
                var twG = new CheckStoreDetailClient() { GoodsName = "" };
                twG.PropertyChanged += twGoods_PropertyChanged;
                CheckStoreDetailList.Add(twG);

            }
        }

   

        private void GetSerialNo()
        {
            // Fills the code on the current form header; the same code is later stamped on each
            // line picked through SelectGoods and sent as the form code on save.
            CheckOutClient.OutCode = WareHouseConnect.GetSerialNo(Constants.WCKD);
        }



        private void GetAllGoods()
        {
            TWGoods twGoods = new TWGoods();
            // If no storeroom code is selected, this falls back to the first storeroom; with none
            // loaded, the query goes out with no storeroom code.
            if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))//选择默认的仓库
                twGoods._warehouse_Code = SelectTwWarehouse._warehouse_code;
            else if (TwWarehouses.Count > 0)
                twGoods._warehouse_Code = TwWarehouses[0]._warehouse_code;
            // The query carries only the storeroom code and no spelling, so it loads the full
            // goods list for the popup.
            TwGoodsList = WareHouseConnect.SelectTWGoodsStore(twGoods, "1");
        }

        private void GetWarehouse()
        {
            TWWarehouse twWarehouse = new TWWarehouse();
            try
            {
                TwWarehouses = WareHouseConnect.SearchWWarehouse(twWarehouse, "1");
                // On a later refresh the previously chosen storeroom is picked again by code;
                // First throws if that code is no longer listed, and an empty list makes the index
                // throw, both ending in the catch with the selection left as it was.
                if (!string.IsNullOrEmpty(twGoodsStore._warehouse_code))//选择默认的仓库
                    SelectTwWarehouse = TwWarehouses.First(a => a._warehouse_code == twGoodsStore._warehouse_code);
                else
                    SelectTwWarehouse = TwWarehouses[0];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }


        /// <summary>
        /// GetGoodList and SelectGoods both write to this row, so it must be set to the line being
        /// edited before either runs.
        /// </summary>
        public CheckStoreDetailClient CuttentGoods
        {
            get { return _currentGoods; }
            set
            {
                _currentGoods = value;
                RaisePropertyChanged("CuttentGoods");
            }
        }

        public override void OnDispose()
        {
            // Resets the form and lines for a new entry; the storeroom code on the fresh
            // CheckOutClient stays empty until Refresh selects a storeroom again.
            ErrorTip = "";
            CheckOutClient = new CheckOutClient();
            CheckStoreDetailList = new ObservableCollection<CheckStoreDetailClient>();
            ComBoxIsEnable = true;
        }

        void twGoods_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CheckStoreDetailClient t = sender as CheckStoreDetailClient;
            if (t == null) return;
            // Any change on a line whose name is empty closes the popup, before the property name
            // is looked at.
            if (string.IsNullOrEmpty(t.GoodsName))
                IsOpenPop = false;
            switch (e.PropertyName)
            {
                case "GoodsName":
                    // SelectGoods sets isEditOver before it writes GoodsName, so the name change
                    // caused by picking a goods item is consumed here. That keeps the pick from
                    // starting a new search and reopening the popup.
                    if (isEditOver)
                    {
                        isEditOver = false;
                        IsSave = true;
                        return;
                    }
                    // The typed text is sent as the spelling filter, restricted to the selected
                    // storeroom or, failing that, the first listed one.
                    TWGoods tWGoods = new TWGoods();
                    tWGoods._spell = t.GoodsName;
                    if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))//选择默认的仓库
                        tWGoods._warehouse_Code = SelectTwWarehouse._warehouse_code;
                    else if (TwWarehouses.Count > 0)
                        tWGoods._warehouse_Code = TwWarehouses[0]._warehouse_code;
                    TwGoodsList = WareHouseConnect.SelectTWGoodsStore(tWGoods, "1");
                    IsOpenPop = true;

                    break;
                case "_num":
                    // Example: a quantity of 3 at an in price of 2.5 gives a total of 7.5;
                    // SelectGoods setting the quantity to 1 also comes through here when the line
                    // reports that change.
                    t.TotalMoney = t._num * t._in_price;
                    break;
            }
        }
        public bool IsSave
        {
            get { return isSave; }
            set
            {
                isSave = value;
                RaisePropertyChanged("IsSave");
            }
        }
        /// <summary>
        /// Resolves typed text to goods in the current storeroom. With no match it marks the entry
        /// unsaveable, shows a message and records the missing text in ErrorTip; with matches it
        /// picks the first one only when the current row has no in price yet, so a row already
        /// filled is not overwritten.
        /// </summary>
        public void GetGoodList(string wGoods)
        {
            TWGoods tWGoods = new TWGoods();
            tWGoods._spell = wGoods;
            if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))//选择默认的仓库
                tWGoods._warehouse_Code = SelectTwWarehouse._warehouse_code;
            else if (TwWarehouses.Count > 0)
                tWGoods._warehouse_Code = TwWarehouses[0]._warehouse_code;
            var matches =
                WareHouseConnect.SelectTWGoodsStore(tWGoods, "1");
            if (matches.Count <= 0)
            {

                IsSave = false;
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs() { Message = Constants.ISEXISTGOOD });
                ErrorTip = wGoods + Constants.ISEXISTGOOD;
                return;
            }
            if (CuttentGoods._in_price == null) SelectGoods(matches[0]);
            IsSave = true;
            ErrorTip = "";
        }

        public ICommand SaveCommand
        {
            get
            {
                // Each read builds a new command object around ExcuteSaveCommand.
                return new DelegateCommand<object>(ExcuteSaveCommand);
            }
        }

        /// <summary>
        /// Only lines with a non-empty goods name are sent, so the blank placeholder rows are
        /// skipped. Without a storeroom on the stock-out (the code that is saved) nothing is sent.
        /// </summary>
        private void ExcuteSaveCommand(object obj)
        {
            if (string.IsNullOrEmpty(CheckOutClient._out_warehouse_code))
            {
                ErrorTip = Constants.SElECTWWAREHOUSE;
                return;
            }
            List<TWGoodsOutDetail> outDetailList = new List<TWGoodsOutDetail>();
            foreach (var clientDetail in CheckStoreDetailList)
            {
                if (!string.IsNullOrEmpty(clientDetail.GoodsName))
                {
                    TWGoodsOutDetail outDetail = new TWGoodsOutDetail();
                    outDetail._goods_code = clientDetail._goods_code;
                    outDetail._out_num = clientDetail._num;
                    outDetail._out_code = clientDetail._out_code;
                    outDetail._isChanged = clientDetail._isChanged;
                    outDetailList.Add(outDetail);

                }
            }
            // The service takes an array, so the list is copied into one sized to the named lines.
            TWGoodsOutDetail[] outDetailArray = new TWGoodsOutDetail[outDetailList.Count];
            outDetailList.CopyTo(outDetailArray, 0);

            // The header takes its stock-out time from CurDateTime and its storeroom from the
            // selection mirrored onto CheckOutClient.
            if (WareHouseConnect.SaveWGoodsOut(new TWGoodsOut
                {
                    _hotel_code = CheckOutClient._hotel_code,
                    _id = CheckOutClient._id,
                    _out_code = CheckOutClient.OutCode,
                    _out_type = CheckOutClient._out_type,
                    _out_time = CurDateTime,
                    _isChanged = CheckOutClient._isChanged,
                    _isDeleted = CheckOutClient._isDeleted,
                    _operator = CheckOutClient._operator,
                    _remark = CheckOutClient._remark,
                    _out_warehouse_code=CheckOutClient._out_warehouse_code
                }, outDetailArray))
            {
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs() { Message = Constants.SUCCESS });
                // Raising the view event with no argument lets the listening list view close this
                // window and search again.
                OnNotfityViewEvent(null);
            }
            else
            {
                // When the service reports failure the form stays open, with a tip pointing at
                // quantity and goods name.
                ErrorTip = "保存失败,确定数量和品名不为空";
            }
        }
        public ICommand DelCommand
        {
            get
            {
                // The command passes the row to remove; like the other commands here it is rebuilt
                // on each read.
                return new DelegateCommand<CheckStoreDetailClient>(ExcuteDDelCommand);
            }
        }

        public ICommand CopyCommand
        {
            get
            {
                return new DelegateCommand<CheckStoreDetailClient>(ExcuteCopyCommand);
            }
        }

        private void ExcuteCopyCommand(CheckStoreDetailClient obj)
        {
            // Copies the passed line; with no line, an empty one is added.
            var twG = obj == null ? new CheckStoreDetailClient() { GoodsName = "" } : obj.CopyTo<CheckStoreDetailClient>();
            // Subscribing the new row gives it the same search and total handling as the others.
            twG.PropertyChanged += twGoods_PropertyChanged;
            CheckStoreDetailList.Add(twG);
        }

        /// <summary>
        /// 删除一行
        /// </summary>
        /// <param name="obj"></param>
        private void ExcuteDDelCommand(CheckStoreDetailClient obj)
        {
            // At least one row always stays in the grid. When no row names goods any more, or the
            // last row is replaced, the storeroom may be changed again.
            if (CheckStoreDetailList.Count > 1)
            {
                // Example: three rows where only one names goods; deleting that one leaves two
                // blank rows, the count is 0 and the storeroom box is enabled again.
                CheckStoreDetailList.Remove(obj);
                //如果清空明细仓库可修改
                int count =
                    CheckStoreDetailList.Count(detailClient => !string.IsNullOrEmpty(detailClient.GoodsName));
                if (count <= 0)
                {
                    ComBoxIsEnable = true;
                }
            }
            //如果是最后一行数据，替换垃圾数据
            else
            {
                // The last row is replaced by a fresh, subscribed blank row, not just removed, so
                // the grid never ends up empty.
                CheckStoreDetailList.Remove(obj);
                var twG = new CheckStoreDetailClient() { GoodsName = "" };
                twG.PropertyChanged += twGoods_PropertyChanged;
                CheckStoreDetailList.Add(twG);
                ComBoxIsEnable = true;
                ErrorTip = "!已是最后一行";
            }
        }

        /// <summary>
        /// Expects a TWGoods. isEditOver is set first so the GoodsName change below is taken as a
        /// pick, not as typing. The row gets the goods title, code and reference price as in price,
        /// the form's code and a quantity of 1; the storeroom box is then locked so every line
        /// stays in the storeroom the goods were searched in.
        /// </summary>
        public void SelectGoods(object goods)
        {
            isEditOver = true;
            TWGoods twGoods = goods as TWGoods;
            CuttentGoods.GoodsName = twGoods._goods_title;
            CuttentGoods._goods_code = twGoods._goods_code;
            CuttentGoods._in_price = twGoods._ref_price;
            CuttentGoods._out_code = CheckOutClient.OutCode;
            CuttentGoods._num = 1;
            ComBoxIsEnable = false;
            IsOpenPop = false;
        }

        public ObservableCollection<WGoods> TwGoodsList
        {
            get { return _twGoodsList ?? (_twGoodsList = new ObservableCollection<WGoods>()); }
            set
            {
                _twGoodsList = value;
                RaisePropertyChanged("TwGoodsList");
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


        /// <summary>
        /// 当前时间
        /// </summary>
        public DateTime CurDateTime
        {
            get
            {
                return _curDateTime;
            }
            set
            {
                _curDateTime = value;
                RaisePropertyChanged("CurDateTime");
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
                // Both copies follow the selection: twGoodsStore so the next GetWarehouse
                // reselects it, CheckOutClient so the save check and the saved header carry it.
                twGoodsStore._warehouse_code = _selectTwWarehous._warehouse_code;
                CheckOutClient._out_warehouse_code = _selectTwWarehous._warehouse_code;

            }
        }

        /// <summary>
        /// 弹出效果
        /// </summary>
        public bool IsOpenPop
        {
            get
            {
                return _isOpenPop;
            }
            set
            {
                _isOpenPop = value;
                RaisePropertyChanged("IsOpenPop");
            }
        }

        /// <summary>
        /// 打开商品弹出框命令
        /// </summary>
        public ICommand OpenTipCommand
        {
            get
            {

                if (_openCommand == null)
                {
                    // Created once and cached; IsOpenCommand always allows it.
                    _openCommand = new RelayCommand(param => ExcuteOpenCommand(), param => IsOpenCommand);
                }
                return _openCommand;
            }
        }
        /// <summary>
        /// check出库明细
        /// </summary>
        public ObservableCollection<CheckStoreDetailClient> CheckStoreDetailList
        {
            get
            {
                // Lazily created; OnDispose swaps in a new empty list, and Refresh then adds rows
                // to that one.
                return _checkStoreDetailList ?? (_checkStoreDetailList = new ObservableCollection<CheckStoreDetailClient>());
            }
            set
            {
                _checkStoreDetailList = value;
                RaisePropertyChanged("CheckStoreDetailList");

            }
        }
        /// <summary>
        /// 仓库是见否可用
        /// </summary>
        public bool ComBoxIsEnable
        {
            get
            {
                return _comBoxIsEnable;
            }
            set
            {
                _comBoxIsEnable = value;
                RaisePropertyChanged("ComBoxIsEnable");

            }
        }

        /// <summary>
        /// check出库客户端
        /// </summary>
        public CheckOutClient CheckOutClient
        {
            get { return _checkOutClient ?? (_checkOutClient = new CheckOutClient()); }
            set
            {
                _checkOutClient = value;
                RaisePropertyChanged("CheckOutClient");
            }
        }

        public bool IsOpenCommand
        {
            get { return true; }
        }

        private void ExcuteOpenCommand()
        {
            // Reloads the whole goods list for the storeroom, without the spelling filter a typed
            // name applies, before opening the popup.
            GetAllGoods();
            IsOpenPop = true;
        }
    }
}
