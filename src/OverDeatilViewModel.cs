/*
 * Drives a form for a stock loss or overflow voucher: a header (LossOverClient) holding the
 * warehouse, voucher code and type, and a grid of detail rows (LossOverDetailList). Refresh loads
 * the warehouses and selects one, fetches a serial number and the goods list, then seeds five
 * blank rows. Each row the view model creates is wired to twGoods_PropertyChanged, so typing a
 * goods name runs a store search and opens the popup, and changing a quantity recomputes that
 * row's total. Choosing a good fills the current row and locks the warehouse combo box. Saving
 * sends the header and each named row through WareHouseConnect.SaveWLossOverflow.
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
using Unity;
using Microsoft.Practices.Prism.Commands;
using Model;
using Model.WWarehouseService;
using IRegionManager = Microsoft.Practices.Prism.Regions.IRegionManager;

namespace Depot.ViewModels
{
    public class OverDeatilViewModel : BaseViewModel
    {
        private IRegionManager _region;
        private IUnityContainer _unity;
        /// <summary>
        /// Remembers the code of the last selected warehouse. OnDispose does not reset it, so the
        /// next Refresh selects that warehouse again in GetWarehouse.
        /// </summary>
        private TWGoodsStore twGoodsStore = new TWGoodsStore();
        /// <summary>
        /// The row that SelectGoods and GetGoodList fill in, set through CuttentGoods.
        /// </summary>
        private LossOverDetailClient _currentGoods;
        private ObservableCollection<LossOverDetailClient> _lossOverDetailList;
        private ObservableCollection<WGoods> _twGoodsList;
        private DateTime _curDateTime = DateTime.Now;
        /// <summary>
        /// True while the warehouse may still be changed. SelectGoods clears it once a good is
        /// picked.
        /// </summary>
        private bool _comBoxIsEnable = true;
        private LossOverClient _lossOverClient;
        private ObservableCollection<TWWarehouse> _twWarehouses;
        private TWWarehouse _selectTwWarehous;
        private bool _isOpenPop;
        private ICommand _openCommand;
        private ICommand _saveCommand;

        public OverDeatilViewModel(IRegionManager region, IUnityContainer unity)
        {

            _region = region;
            _unity = unity;
        }

        public void Refresh()
        {
            // The warehouse is loaded first because GetAllGoods reads SelectTwWarehouse to scope
            // its query.
            GetWarehouse();
            GetSerialNo();
            GetAllGoods();
            for (int i = 0; i < 5; i++)
            {
                var model = new LossOverDetailClient()
                {
                    GoodsName = ""
                };
                // Seeded rows join the shared change handler, so typing into them starts a search.
                model.PropertyChanged += twGoods_PropertyChanged;
                _lossOverDetailList.Add(model);
            }
        }
        


        private void GetSerialNo()
        {
            // The new serial number becomes the voucher code that added rows and selected goods
            // copy.
            LossOverClient._voucher_code = WareHouseConnect.GetSerialNo(Constants.WPD);
        }

        private void GetAllGoods()
        {
            TWGoods twGoods = new TWGoods();
            // The code comes from the selected warehouse, or else from the first loaded one. With
            // neither, the query goes out without a warehouse code and without a name filter.
            if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))
            {
                twGoods._warehouse_Code = SelectTwWarehouse._warehouse_code;
            }
            else if (TwWarehouses.Count > 0)
            {
                twGoods._warehouse_Code = TwWarehouses[0]._warehouse_code;
            }
            TwGoodsList = WareHouseConnect.SelectTWGoodsStore(twGoods, "1");
        }

        public LossOverDetailClient CuttentGoods
        {
            get { return _currentGoods; }
            set
            {
                _currentGoods = value;
                RaisePropertyChanged("CuttentGoods");
            }
        }
 

        ///// <summary>
        ///// 清空
        ///// </summary>
        public override void OnDispose()
        {
            // Resets the form for reuse. The rows, the error and the header are replaced, and the
            // new header keeps voucher type 2. twGoodsStore is left alone, so the warehouse choice
            // carries over.
            ErrorTip = "";
            LossOverDetailList = new ObservableCollection<LossOverDetailClient>();
            LossOverClient = new LossOverClient { _voucher_type = 2 };
            ComBoxIsEnable = true;
        }

        /// <summary>
        /// 库存品名下拉列表
        /// </summary>
        public ObservableCollection<LossOverDetailClient> LossOverDetailList
        {
            get
            {
                // Created on first read, so bindings and callers of the property get an empty grid
                // rather than null.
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
        /// 查询的品名列表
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
                    // The default header is stamped with the creation time and voucher type 2, the
                    // same type a checked OutCommand sets.
                    _lossOverClient = new LossOverClient
                    {
                        _create_time = DateTime.Now,
                        _voucher_type = 2,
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
        /// 获取仓库
        /// </summary>
        private void GetWarehouse()
        {
            var wWarehouse = new TWWarehouse();
            try
            {
                TwWarehouses = WareHouseConnect.SearchWWarehouse(wWarehouse, "1");
                // On a refresh, the warehouse picked before is selected again. First throws when
                // that warehouse is no longer listed; the catch then leaves the selection and the
                // header's warehouse as they were.
                if (!string.IsNullOrEmpty(twGoodsStore._warehouse_code))
                {
                    SelectTwWarehouse =
                        TwWarehouses.First(a => a._warehouse_code == twGoodsStore._warehouse_code);
                }
                else if (TwWarehouses.Count > 0)
                {
                    SelectTwWarehouse = TwWarehouses[0];
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return;
            }

        }

        public DateTime CurDateTime
        {
            get { return _curDateTime; }
            set
            {
                _curDateTime = value;
                RaisePropertyChanged("CurDateTime");
            }
        }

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

        public TWWarehouse SelectTwWarehouse
        {
            get
            {
                if (_selectTwWarehous == null)
                {
                    // A blank placeholder stands in until a warehouse is chosen. Callers testing
                    // its _warehouse_code with IsNullOrWhiteSpace then fall through to the first
                    // loaded warehouse.
                    _selectTwWarehous = new TWWarehouse();
                }
                return _selectTwWarehous;
            }
            set
            {
                _selectTwWarehous = value;
                RaisePropertyChanged("SelectTwWarehouse");
                // The choice is copied to twGoodsStore, to be restored on the next Refresh, and to
                // the header, whose code ExcuteSaveCommand checks and sends.
                twGoodsStore._warehouse_code = _selectTwWarehous._warehouse_code;
                LossOverClient._warehouse_code = _selectTwWarehous._warehouse_code;
            }
        }

        /// <summary>
        /// 是否打开列表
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

        public ICommand OpenTipCommand
        {
            get
            {
                if (_openCommand == null)
                {
                    // Built once and cached. It can always execute, because IsOpenCommand returns
                    // true.
                    _openCommand = new RelayCommand(param => ExcuteOpenCommand(), param => IsOpenCommand);
                }
                return _openCommand;
            }
        }

        public bool IsOpenCommand
        {
            get { return true; }
        }

        private void ExcuteOpenCommand()
        {
            IsOpenPop = true;
            // Reloads the goods for the current warehouse with no name filter.
            GetAllGoods();
        }

        public ICommand OkCommand
        {
            get
            {
                // The popup's confirm; its parameter must be the chosen TWGoods, which SelectGoods
                // reads.
                return new DelegateCommand<object>(SelectGoods);
            }

        }

        /// <summary>
        /// 添加一行
        /// </summary>
        public ICommand AddRowCommand
        {
            get
            {
                return new DelegateCommand<object>(ExcuteAddRowCommand);
            }
        }
        /// <summary>
        /// 添加一行
        /// </summary>
        /// <param name="obj"></param>
        private void ExcuteAddRowCommand(object obj)
        {
            // The new row takes the current voucher code and joins the same change handler as the
            // seeded rows.
            var wGoods = new LossOverDetailClient()
            {
                _voucher_code = LossOverClient._voucher_code,
            };
            wGoods.PropertyChanged += twGoods_PropertyChanged;
            LossOverDetailList.Add(wGoods);
        }

        /// <summary>
        /// 选择那行的
        /// </summary>
        /// <param name="goods"></param>
        public void SelectGoods(object goods)
        {
            var tempData = goods as TWGoods;
            // Setting GoodsName fires the row's handler, which runs a search and opens the popup.
            // IsOpenPop is set false further down, so the popup ends up closed.
            CuttentGoods.GoodsName = tempData._goods_title;
            CuttentGoods._goods_code = tempData._goods_code;
            // The price is set before _num, so a total recomputed on the _num change uses the new
            // price.
            CuttentGoods._in_price = tempData._ref_price;
            CuttentGoods._voucher_code = LossOverClient._voucher_code;
            CuttentGoods._num = 1;
            // Once a good is in the grid, the warehouse combo box stays locked. It unlocks again
            // on dispose or when deletes leave no named row.
            ComBoxIsEnable = false;
            IsOpenPop = false;
            IsSave = true;
        }

        /// <summary>
        /// 品名改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void twGoods_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var model = sender as LossOverDetailClient;
            if (model == null)
            {
                return;
            }
            // Any change on a row with an empty name closes the popup. For a name change, the
            // switch below can open it again.
            if (string.IsNullOrEmpty(model.GoodsName))
            {
                IsOpenPop = false;
            }
            switch (e.PropertyName)
            {
                case "GoodsName":
                    {
                        // When isEditOver is set, one name change skips the search: the flag is
                        // cleared and saving is allowed instead.
                        if (isEditOver)
                        {
                            isEditOver = false;
                            IsSave = true;
                            return;
                        }

                        var twGoods = new TWGoods();
                        // The typed name goes out as the _spell filter, scoped to a warehouse the
                        // same way as GetAllGoods.
                        twGoods._spell = model.GoodsName;
                        if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))
                        {
                            twGoods._warehouse_Code = SelectTwWarehouse._warehouse_code;
                        }
                        else if (TwWarehouses.Count > 0)
                        {
                            // With no warehouse chosen, the first loaded warehouse is used; with
                            // none loaded, the search goes out with no warehouse code.
                            twGoods._warehouse_Code = TwWarehouses[0]._warehouse_code;
                        }
                        TwGoodsList = WareHouseConnect.SelectTWGoodsStore(twGoods, "1");
                        IsOpenPop = true;
                        break;
                    }
                case "_num":
                    {
                        // Example: _num 3 and _in_price 2.5 give a TotalMoney of 7.5. Only a
                        // change named "_num" recomputes it; a change to the price alone does not.
                        model.TotalMoney = model._num * model._in_price;
                        break;
                    }
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public ICommand DelCommand
        {
            get
            {
                // Its parameter is the row to delete.
                return new DelegateCommand<LossOverDetailClient>(ExcuteDDelCommand);
            }
        }

        /// <summary>
        /// 右键复制
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                return new DelegateCommand<LossOverDetailClient>(ExcuteCopyCommand);
            }
        }

        /// <summary>
        /// 复制一行
        /// </summary>
        /// <param name="obj"></param>
        private void ExcuteCopyCommand(LossOverDetailClient obj)
        {
            // Copies the row clicked; with no row, a blank one is added.
            var wGoods = obj == null ? new LossOverDetailClient()
            {
                GoodsName = "",
            } : obj.CopyTo<LossOverDetailClient>();
            // The copy is subscribed here so that it reacts to name and quantity edits like the
            // other rows.
            wGoods.PropertyChanged += twGoods_PropertyChanged;
            LossOverDetailList.Add(wGoods);
        }

        private void ExcuteDDelCommand(LossOverDetailClient obj)
        {
            // Deleting never leaves the grid empty. When the last row goes, a blank row replaces
            // it, the warehouse combo box unlocks and the user is told.
            if (LossOverDetailList.Count > 1)
            {
                LossOverDetailList.Remove(obj);

                // Example: rows A (named), B and C (blank). Deleting A leaves two rows with no
                // name, so num is 0 and the combo box unlocks.
                int num =
                    LossOverDetailList.Count(detailClient => !string.IsNullOrEmpty(detailClient.GoodsName));
                if (num <= 0)
                {
                    ComBoxIsEnable = true;
                }
            }
            else
            {
                LossOverDetailList.Remove(obj);
                var detailClient = new LossOverDetailClient()
                {
                    GoodsName = "",
                };
                detailClient.PropertyChanged += twGoods_PropertyChanged;
                LossOverDetailList.Add(detailClient);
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
            // Without a warehouse on the header the voucher is not sent. The header's code is
            // the one saved, and a reopened form that found no warehouse to select leaves it empty.
            if (string.IsNullOrEmpty(LossOverClient._warehouse_code))
            {
                ErrorTip = Constants.SElECTWWAREHOUSE;
                return;
            }
            var lossList = new List<TWLossOverflowDetail>();
            foreach (var detailClient in LossOverDetailList)
            {
                // Rows with an empty goods name, such as unused seeded blanks, are skipped. A row
                // sends only its goods code, quantity, voucher code and change flag, not its price
                // or total.
                if (string.IsNullOrEmpty(detailClient.GoodsName))
                {
                    continue;
                }
                var overflowDetail = new TWLossOverflowDetail
                {
                    _goods_code = detailClient._goods_code,
                    _num = detailClient._num,
                    _voucher_code = detailClient._voucher_code,
                    _isChanged = detailClient._isChanged,
                };
                lossList.Add(overflowDetail);
            }
            // The service call takes an array, so the list is copied into one of exactly its
            // length.
            var array = new TWLossOverflowDetail[lossList.Count];
            lossList.CopyTo(array, 0);
            var result = WareHouseConnect.SaveWLossOverflow(new TWLossOverflow()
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
            }, array);
            if (result)
            {
                
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs{Message = Constants.SUCCESS});
                    // After the success message, OnNotfityViewEvent(null) notifies the view. The
                    // form itself is not reset here.
                    OnNotfityViewEvent(null);
            }
            else
            {
                ErrorTip = "保存失败,确定数量和品名不为空";
            }
        }
        /// <summary>
        /// 入库
        /// </summary>
        public ICommand InCommand
        {
            get
            {
                return new DelegateCommand<object>(ExcutePutOrInCommand);
            }
        }

        private void ExcutePutOrInCommand(object param)
        {
            // Convert.ToBoolean maps the parameter: true or "True" give voucher type 1, while
            // false, null or "False" give 2. Any other string throws FormatException.
            if (Convert.ToBoolean(param))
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

        private void ExcuteOutCommand(object param)
        {
            // The mirror of ExcutePutOrInCommand: true gives type 2 and false gives 1, so In sets
            // 1 and Out sets 2 when checked.
            if (Convert.ToBoolean(param))
            {
                LossOverClient._voucher_type = 2;
            }
            else
            {
                LossOverClient._voucher_type = 1;
            }
        }

        public void GetGoodList(String wGoods)
        {
            // Checks a typed goods name against the store in the current warehouse. With no match,
            // saving is blocked, a message is shown and ErrorTip puts the typed text before the
            // message constant. With a match, a row with no price yet is filled from the first
            // match through SelectGoods, which also locks the combo box; a row that already has a
            // price keeps its goods.
            TWGoods twGoods = new TWGoods();
            twGoods._spell = wGoods;
            if (!string.IsNullOrWhiteSpace(SelectTwWarehouse._warehouse_code))
            {
                twGoods._warehouse_Code = SelectTwWarehouse._warehouse_code;
            }
            else if (TwWarehouses.Count > 0)
            {
                twGoods._warehouse_Code = TwWarehouses[0]._warehouse_code;
            }
            ObservableCollection<WGoods> matches = WareHouseConnect.SelectTWGoodsStore(twGoods,"1");
            if (matches.Count <= 0)
            {
                IsSave = false;
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ISEXISTGOOD });
                ErrorTip = wGoods + Constants.ISEXISTGOOD;
                return;
            }
            if (CuttentGoods._in_price == null)
            {
                SelectGoods(matches[0]);
            }
            IsSave = true;
            ErrorTip = "";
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

        /// <summary>
        /// When true, the next GoodsName change skips the search, and twGoods_PropertyChanged
        /// clears it.
        /// </summary>
        private bool isEditOver;
        private bool isSave;

        /// <summary>
        /// Set true by a selection or a matching lookup, and false when GetGoodList finds no goods.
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
