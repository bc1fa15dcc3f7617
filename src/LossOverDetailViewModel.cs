/*
 * Drives the entry form for one voucher, which has a header (LossOverClient), a warehouse choice
 * and a grid of LossOverDetailClient rows, all saved together through WareHouseConnect. The owner
 * calls OnDispose and then Refresh. Refresh loads the warehouses, fetches a voucher code, loads
 * the goods store and adds blank rows. Every row this class creates is wired to
 * twGoods_PropertyChanged, so typing a goods name searches the store and opens the popup, and a
 * pick goes through SelectGoods into CuttentGoods. SelectTwWarehouse pushes its code into both the
 * header and twGoodsStore, and save sends only rows that have a goods name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Common;
using Common.Command;
using Common.Event;
using Common.ViewModelBase;
using Depot.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Model;
using Model.WWarehouseService;
using Telerik.Windows.Controls.GridView;

namespace Depot.ViewModels
{
    public class LossOverDetailViewModel : BaseViewModel
    {
        private IRegionManager _region;
        private IUnityContainer _unity;

        /// <summary>
        /// Target row for SelectGoods and GetGoodList; no method in this class assigns it, so it is
        /// only set through the CuttentGoods setter.
        /// </summary>
        private LossOverDetailClient _currentGoods;

        private ObservableCollection<LossOverDetailClient> _lossOverDetailList;

        private ObservableCollection<WGoods> _twGoodsList;
        private LossOverClient _lossOverClient;
        private ObservableCollection<TWWarehouse> _twWarehouses;
        private TWWarehouse _selectTwWarehous;
        private DateTime _curDateTime = DateTime.Now;
        private bool _isOpenPop = false; //弹出框
        private ICommand _openCommand;
        private ICommand _saveCommand;
        private bool isEditOver = false;
        /// <summary>
        /// Starts true and OnDispose sets it back to true; SelectGoods turns it off once a good
        /// fills a row, and deleting rows turns it on again when no row keeps a goods name.
        /// </summary>
        private bool _comBoxIsEnable = true;
        private bool isSave = false;

        public LossOverDetailViewModel(IRegionManager region, IUnityContainer unity)
        {
            _region = region;
            _unity = unity;
        }

        /// <summary>
        /// Must follow OnDispose: GetWarehouse selects a warehouse before GetAllGoods reads it, and
        /// both it and GetSerialNo write into the header that OnDispose just replaced. Calling it
        /// again without OnDispose adds five more blank rows to the existing grid.
        /// </summary>
        public void Refresh()
        {
            GetWarehouse();
            GetSerialNo();
            GetAllGoods();

            // Starts the grid with five empty rows. They go into the backing field directly, so
            // the list must already exist, which OnDispose ensures. These rows get a voucher code
            // only when SelectGoods fills them.
            for (int i = 0; i < 5; i++)
            {
                var twGoods = new LossOverDetailClient() {GoodsName = ""};
                twGoods.PropertyChanged += twGoods_PropertyChanged;
                _lossOverDetailList.Add(twGoods);
            }
        }

        //产生单号
        private void GetSerialNo()
        {
            // Stores the fresh code on the header; rows from AddRowCommand and every SelectGoods
            // pick copy it from there.
            LossOverClient._voucher_code = WareHouseConnect.GetSerialNo(Constants.WPD);
        }

        /// <summary>
        /// Only its _warehouse_code is used: the SelectTwWarehouse setter records the chosen code
        /// here, and the next GetWarehouse uses it to reselect the same warehouse after reloading
        /// the list.
        /// </summary>
        private TWGoodsStore twGoodsStore = new TWGoodsStore();
        /// <summary>
        /// Loads the selected warehouse's whole goods store with no name filter, and falls back to
        /// the first listed warehouse when the selection carries no code.
        /// </summary>
        private void GetAllGoods()
        {
            var twgoods = new TWGoods();
            if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))
            {
                twgoods._warehouse_Code = SelectTwWarehouse._warehouse_code;
            }
            else
            {

                if (TwWarehouses.Count > 0)
                {
                    twgoods._warehouse_Code = TwWarehouses[0]._warehouse_code;
                }
            }
           TwGoodsList = WareHouseConnect.SelectTWGoodsStore(twgoods, "1");
        }

        public LossOverDetailClient CuttentGoods
        {
            get
            {
                return _currentGoods;
            }
            set
            {
                _currentGoods = value;
                RaisePropertyChanged("CuttentGoods");
            }
        }

        /// <summary>
        /// Resets the form before reuse, because the view model is resolved by name and its state
        /// carries over between openings. Refresh supplies the visible rows.
        /// </summary>
        public override void OnDispose()
        {
            ErrorTip = "";
            // The new header has voucher type 1 but no warehouse or voucher code; Refresh fills
            // both through GetWarehouse and GetSerialNo. Unlike the lazy getter, it sets no
            // _create_time, which save does not send anyway.
            LossOverClient = new LossOverClient {_voucher_type = 1};
            LossOverDetailList = new ObservableCollection<LossOverDetailClient>();
            ComBoxIsEnable = true;
        }

        public ObservableCollection<LossOverDetailClient> LossOverDetailList
        {
            get
            {
                if (_lossOverDetailList == null)
                {
                    _lossOverDetailList = new ObservableCollection<LossOverDetailClient>();
                }
                return _lossOverDetailList;
            }

            set
            {
                _lossOverDetailList = value;
                RaisePropertyChanged("LossOverDetailList");
            }
        }

        /// <summary>
        /// 商品列表
        /// </summary>
        public ObservableCollection<WGoods> TwGoodsList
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

        public LossOverClient LossOverClient
        {
            get
            {
                if (_lossOverClient == null)
                {
                    _lossOverClient = new LossOverClient()
                    {
                        _create_time = DateTime.Now,
                        _voucher_type = 1
                    };
                }
                return _lossOverClient;
            }

            set
            {
                _lossOverClient = value;
                RaisePropertyChanged("LossOverClient");
            }
        }

        /// <summary>
        /// Reloads all warehouses and reselects the one remembered in twGoodsStore, or else the
        /// first. An empty list leaves the selection as it was.
        /// </summary>
        private void GetWarehouse()
        {
            var twWarehouse = new TWWarehouse();
            try
            {
                TwWarehouses = WareHouseConnect.SearchWWarehouse(twWarehouse, "1");
                if (!string.IsNullOrEmpty(twGoodsStore._warehouse_code))
                {
                    // First throws when the remembered code is missing from the reloaded list, and
                    // the catch then leaves the selection and the header's warehouse code
                    // unchanged.
                    SelectTwWarehouse = TwWarehouses.First(a => a._warehouse_code == twGoodsStore._warehouse_code);
                }
                else if (TwWarehouses.Count > 0)
                {
                    SelectTwWarehouse = TwWarehouses[0];
                }
            }
            catch (Exception ex)
            {
                // Query and lookup failures only reach the console; the form keeps whatever list
                // and selection were set before the failure.
                Console.WriteLine(ex.Message);
            }
        }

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
        /// 仓库列表
        /// </summary>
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

        /// <summary>
        /// 选择的仓库
        /// </summary>
        public TWWarehouse SelectTwWarehouse
        {
            get
            {
                // Never returns null; an empty TWWarehouse is returned instead, so callers read
                // _warehouse_code directly and fall back to the first warehouse when it holds
                // nothing.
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
                // Copies the code to twGoodsStore, so the next Refresh reselects this warehouse,
                // and to the header, whose code is what save checks and sends.
                twGoodsStore._warehouse_code = _selectTwWarehous._warehouse_code;
                LossOverClient._warehouse_code = _selectTwWarehous._warehouse_code;
            }
        }

        /// <summary>
        /// 是否弹出框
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

        public ICommand OpenTipCommand
        {
            get
            {
                if (_openCommand == null)
                {
                    _openCommand = new RelayCommand(param => ExcuteOpenCommand(), param => IsOpenCommand);
                }
                return _openCommand;
            }
        }

        public bool IsOpenCommand
        {
            get
            {
                return true;
            }
        }

        private void ExcuteOpenCommand()
        {
            // Opens the popup, then replaces its list with the whole store of the selected
            // warehouse, which drops any earlier name filter.
            IsOpenPop = true;
            GetAllGoods();
        }
        public ICommand OkCommand
        {
            get
            {
                // Each read builds a new command object and nothing is cached, unlike
                // OpenTipCommand; the other DelegateCommand properties below work the same way.
                return new DelegateCommand<object>(SelectGoods);
            }
        }

        public ICommand AddRowCommand
        {
            get
            {
                return new DelegateCommand<object>(ExcuteAddRowCommand);
            }
        }
        /// <summary>
        /// Appends a row that already carries the header's voucher code and the change handler. Its
        /// name stays unset, so save skips it until a good is picked.
        /// </summary>
        private void ExcuteAddRowCommand(object obj)
        {
            var twGoods = new LossOverDetailClient()
            {
                _voucher_code = LossOverClient._voucher_code
            };
            twGoods.PropertyChanged += twGoods_PropertyChanged;
            LossOverDetailList.Add(twGoods);
        }

        /// <summary>
        /// Fills CuttentGoods from the picked TWGoods with quantity 1 and its reference price, then
        /// locks the warehouse combo box and closes the popup.
        /// </summary>
        public void SelectGoods(object goods)
        {
            var twGoods = goods as TWGoods;
            // When the row reports this change, twGoods_PropertyChanged searches by the new name
            // and reopens the popup, which is why IsOpenPop is cleared only afterwards.
            CuttentGoods.GoodsName = twGoods._goods_title;
            CuttentGoods._goods_code = twGoods._goods_code;
            CuttentGoods._in_price = twGoods._ref_price;
            CuttentGoods._voucher_code = LossOverClient._voucher_code;
            // The price is set before the quantity, so a _num change computes TotalMoney from the
            // new price: a price of 8 gives a total of 8.
            CuttentGoods._num = 1;
            ComBoxIsEnable = false;
            IsOpenPop = false;
            IsSave = true;
        }

        /// <summary>
        /// Runs for every row this class creates. A GoodsName change runs a name search in the
        /// selected warehouse's store and opens the popup; a _num change recomputes the row total.
        /// </summary>
        private void twGoods_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var twGoods = sender as LossOverDetailClient;
            if (twGoods != null)
            {
                // A row with no name closes the popup. For a GoodsName change the search below
                // reopens it even with an empty name, so this close holds only for other
                // properties.
                if (string.IsNullOrEmpty(twGoods.GoodsName))
                {
                    IsOpenPop = false;
                }

                switch (e.PropertyName)
                {
                    case "GoodsName":
                        if (isEditOver)
                        {
                            isEditOver = false;
                            IsSave = true;
                            return;
                        }
                        var twGood = new TWGoods();
                        twGood._spell = twGoods.GoodsName;

                        if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))
                        {
                            twGood._warehouse_Code = SelectTwWarehouse._warehouse_code;
                        }
                        else if (TwWarehouses.Count > 0)
                        {
                            // With an empty warehouse list the search goes out with no warehouse code.
                            twGood._warehouse_Code = TwWarehouses[0]._warehouse_code;
                        }
                        TwGoodsList = WareHouseConnect.SelectTWGoodsStore(twGood, "1");
                        IsOpenPop = true;
                        break;
                    case "_num":
                        // Quantity times unit price: _num 3 at _in_price 2.5 gives 7.5. A price
                        // change alone does not recompute it.
                        twGoods.TotalMoney = twGoods._num * twGoods._in_price;
                        break;
                }
            }
        }

        public ICommand DelCommand
        {
            get
            {
                return new DelegateCommand<LossOverDetailClient>(ExcuteDDelCommand);
            }
        }

        //复制
        public ICommand CopyCommand
        {
            get
            {
                return new DelegateCommand<LossOverDetailClient>(ExcuteCopyCommand);
            }
        }

        private void ExcuteCopyCommand(LossOverDetailClient obj)
        {
            // Copies the passed row; with no row, an empty one is added.
            var twGoods = obj == null ? new LossOverDetailClient { GoodsName = "" } : obj.CopyTo<LossOverDetailClient>();
            // The added row gets its own subscription, so edits to it search and total like those
            // to any other row.
            twGoods.PropertyChanged += twGoods_PropertyChanged;
            LossOverDetailList.Add(twGoods);
        }

        /// <summary>
        /// The grid never becomes empty: removing the last row puts in a blank one and shows a tip.
        /// The combo box unlocks again once no row has a name, as after removing the last row.
        /// </summary>
        private void ExcuteDDelCommand(LossOverDetailClient obj)
        {
            // With more than one row, the row is removed and the names of the rest are counted.
            // For example, removing the only named row of three leaves a count of 0 and unlocks
            // the combo box.
            if (LossOverDetailList.Count > 1)
            {
                LossOverDetailList.Remove(obj);
                var count = LossOverDetailList.Count(detailClient => !string.IsNullOrEmpty(detailClient.GoodsName));
                if (count <= 0) ComBoxIsEnable = true;
            }
            else
            {
                LossOverDetailList.Remove(obj);
                var twGoods = new LossOverDetailClient { GoodsName = "" };
                twGoods.PropertyChanged += twGoods_PropertyChanged;
                LossOverDetailList.Add(twGoods);
                ComBoxIsEnable = true;
                ErrorTip = "!已是最后一行";
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return new DelegateCommand<object>(ExcuteSaveCommand);
            }
        }

        private void ExcuteSaveCommand(object obj)
        {
            // The header's code is the one saved; it is empty when a reopened form found no
            // warehouse to select, even if the combo box still shows the old one.
            if (string.IsNullOrEmpty(LossOverClient._warehouse_code))
            {
                ErrorTip = Constants.SElECTWWAREHOUSE;
                return;
            }

            // Only rows with a goods name are sent: of five rows with two filled, two lines go
            // out. Price and total stay on the client; each line carries the goods code, quantity,
            // voucher code and change flag.
            var detailList = new List<TWLossOverflowDetail>();
            foreach (var twLossOverflowDetail in LossOverDetailList)
            {
                if (!string.IsNullOrEmpty(twLossOverflowDetail.GoodsName))
                {
                    var temp = new TWLossOverflowDetail();
                    temp._goods_code = twLossOverflowDetail._goods_code;
                    temp._num = twLossOverflowDetail._num;
                    temp._voucher_code = twLossOverflowDetail._voucher_code;
                    temp._isChanged = twLossOverflowDetail._isChanged;
                    detailList.Add(temp);
                }
            }

            // SaveWLossOverflow takes an array, so the list is copied into one of equal length;
            // when no row is named, an empty array is sent.
            TWLossOverflowDetail[] goodsArray = new TWLossOverflowDetail[detailList.Count];
            detailList.CopyTo(goodsArray, 0);

            var result = WareHouseConnect.SaveWLossOverflow(new TWLossOverflow
            {
                _hotel_code = LossOverClient._hotel_code,
                _id = LossOverClient._id,
                _voucher_code = LossOverClient._voucher_code,
                _voucher_type = LossOverClient._voucher_type,
                _isChanged = LossOverClient._isChanged,
                _isDeleted = LossOverClient._isDeleted,
                _operator = LossOverClient._operator,
                _remark = LossOverClient._remark,
                _warehouse_code = LossOverClient._warehouse_code,
            }, goodsArray);
            if (result)
            {
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.SUCCESS });
                // LossOverViewModel listens to NotfityViewEvent; its handler closes the window and
                // reruns its search, so the saved voucher shows up in the list.
                OnNotfityViewEvent(null);
            }
            else
            {
                ErrorTip = "保存失败,确定数量和品名不为空";
            }
        }

        public ICommand InCommand
        {
            get
            {
                return new DelegateCommand<object>(ExcutePutOrInCommand);
            }
        }

        /// <summary>
        /// Converts the argument with Convert.ToBoolean, where null gives false and text that is
        /// not a boolean throws. True sets voucher type 1 and false sets 2, the mirror of
        /// OutCommand.
        /// </summary>
        private void ExcutePutOrInCommand(object obj)
        {
            if (Convert.ToBoolean(obj))
            {
                LossOverClient._voucher_type = 1;
            }
            else
            {
                LossOverClient._voucher_type = 2;
            }
        }

        public ICommand OutCommand
        {
            get
            {
                return new DelegateCommand<object>(ExcuteOutCommand);
            }
        }

        /// <summary>
        /// True selects type 2 and false type 1, the reverse of InCommand.
        /// </summary>
        private void ExcuteOutCommand(object obj)
        {
            if (Convert.ToBoolean(obj))
            {
                LossOverClient._voucher_type = 2;
            }
            else
            {
                LossOverClient._voucher_type = 1;
            }
        }

        /// <summary>
        /// Checks a typed name against the selected warehouse's store. No match clears IsSave,
        /// shows a message and sets the tip. A match clears the tip, and if CuttentGoods has no
        /// price yet, the first match fills it.
        /// </summary>
        public void GetGoodList(string wGoods)
        {
            var twGoods = new TWGoods();
            twGoods._spell = wGoods;

            if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))
            {
                twGoods._warehouse_Code = SelectTwWarehouse._warehouse_code;
            }
            else if (TwWarehouses.Count > 0)
            {

                // With an empty warehouse list the search goes out with no warehouse code.
                twGoods._warehouse_Code = TwWarehouses[0]._warehouse_code;
            }
            var matches = WareHouseConnect.SelectTWGoodsStore(twGoods, "1");
            if (matches.Count <= 0)
            {
                IsSave = false;
                CustomShowMessage.ShowMessage(null,
                    new EventHandlerArgs()
                    {
                        Message = Constants.ISEXISTGOOD
                    });
                ErrorTip = wGoods + Constants.ISEXISTGOOD;
                return;
            }

            // Only a row without a price is filled, so a row that already holds a pick keeps it; a
            // blank row with three matches takes matches[0].
            if (CuttentGoods._in_price == null)
            {
                SelectGoods(matches[0]);
            }
            IsSave = true;
            ErrorTip = "";
        }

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

        public bool IsSave
        {
            get
            {
                return isSave;
            }
            set
            {
                isSave = value;
                RaisePropertyChanged("IsSave");
            }
        }
    }
}
