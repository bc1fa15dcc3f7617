/*
 * Lists saved vouchers and the lines of the selected one, and opens the two entry windows. Refresh
 * loads every voucher, while the search command and each SearchText change query by date range and
 * voucher code. Selecting a voucher loads its lines. Each add command resets and refreshes a named
 * detail view model, subscribes to its NotfityViewEvent and asks for a window; when that event
 * fires, the window is closed and the search rerun.
 */
using System;
using System.Collections.ObjectModel;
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

namespace Depot.ViewModels
{
    public class LossOverViewModel : BaseViewModel
    {
        private IRegionManager _region;
        private IUnityContainer _unity;

        private ICommand _searchCommand;
        private ObservableCollection<LossOverSerialNo> _lossOverSerialNoList;
        private LossOverSerialNo _lossOverSerialNo;
        private ObservableCollection<LossOverDetailClient> _lossOverDetailList;
        private string _searchText;
        private RelayCommand _addLossOverCommand;
        /// <summary>
        /// One criteria object is reused by every search, so the dates and code of the last search
        /// stay on it.
        /// </summary>
        private TWLossOverflow twLossOverflow = new TWLossOverflow();
        /// <summary>
        /// The default range covers the five days up to the moment of construction.
        /// </summary>
        private DateTime _beginDateTime = DateTime.Now.AddDays(-5);

        private DateTime _endDateTime = DateTime.Now;
        private RelayCommand _addOverCommand;
        public EventHandler<CustomEventArgs> NotfityStoreManagerEvent;
        /// <summary>
        /// 构造函数
        /// </summary>
        public LossOverViewModel(IRegionManager region, IUnityContainer unity)
        {
            _region = region;
            _unity = unity;
            DisPlayName = "报损报溢";

            // The regions get factories that resolve the detail view models by the same names
            // AddLossOver and AddOver resolve.
            _region.RegisterViewWithRegion("AddLossOver",
                () => _unity.Resolve<LossOverDetailViewModel>("LossOverDetailViewModel"));

            _region.RegisterViewWithRegion("AddOver",
                () => _unity.Resolve<OverDeatilViewModel>("OverDeatilViewModel"));
        }

        public void Refresh()
        {
            GetSearchWGoodsIn();
        }
        private void GetSearchWGoodsIn()
        {
            // Queries with an empty criteria object, so the first listing ignores the date range
            // and search text.
            LossOverSerialNoList = WareHouseConnect.QueryWLossOverflow(new TWLossOverflow
            {
            });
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

        public bool IsSearchCommand
        {
            get
            {
                return true;
            }
        }

        private void ExcuteSearchCommand()
        {
            twLossOverflow._where_begintime = BeginDateTime;
            // One day is added so the end day counts: an end day D queries up to D+1, keeping
            // EndDateTime's time of day.
            twLossOverflow._where_endtime = EndDateTime.AddDays(1);
            twLossOverflow._voucher_code = SearchText;
            LossOverSerialNoList = WareHouseConnect.QueryWLossOverflow(twLossOverflow);
        }

        /// <summary>
        /// 报损报溢单流水号
        /// </summary>
        public ObservableCollection<LossOverSerialNo> LossOverSerialNoList
        {
            get
            {
                if (_lossOverSerialNoList == null)
                {
                    _lossOverSerialNoList = new ObservableCollection<LossOverSerialNo>();
                }
                return _lossOverSerialNoList;
            }

            set
            {
                _lossOverSerialNoList = value;
                RaisePropertyChanged("LossOverSerialNoList");
            }
        }

        public LossOverSerialNo LossOverSerialNo
        {
            get
            {
                return _lossOverSerialNo;
            }

            set
            {
                _lossOverSerialNo = value;
                RaisePropertyChanged("LossOverSerialNo");
                // Clearing the selection clears the previous lines.
                if (LossOverSerialNo == null)
                {
                    LossOverDetailList = new ObservableCollection<LossOverDetailClient>();
                    return;
                }
                var voucher = new TWLossOverflow();
                // The selected voucher's code is the only criterion for loading its lines.
                voucher._voucher_code = LossOverSerialNo.LossOverCode;
                LossOverDetailList = WareHouseConnect.QueryWGoodsOut(voucher);
            }
        }

        /// <summary>
        /// 报损报溢单详细
        /// </summary>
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

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
                // Each change of the text reruns the search at once with the current dates.
                ExcuteSearchCommand();
            }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginDateTime
        {
            get
            {
                return _beginDateTime;
            }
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
            get
            {
                return _endDateTime;
            }
            set
            {
                _endDateTime = value;
                RaisePropertyChanged("EndDateTime");
            }
        }

        public RelayCommand AddLossOverCommand
        {
            get
            {
                if (_addLossOverCommand == null)
                {
                    // Both add commands share CanAddLossOver, which is constant true, so they are
                    // always enabled.
                    _addLossOverCommand = new RelayCommand(param => AddLossOver(), param => CanAddLossOver);
                }
                return _addLossOverCommand;
            }
        }

        public RelayCommand AddOverCommand
        {
            get
            {
                if (_addOverCommand == null)
                {
                    _addOverCommand = new RelayCommand(param => AddOver(), param => CanAddLossOver);
                }
                return _addOverCommand;
            }
        }

        private void AddOver()
        {
            var overDeatilViewModel = _unity.Resolve<OverDeatilViewModel>("OverDeatilViewModel");
            // OnDispose has to run before Refresh, because it resets the header and grid that
            // Refresh then fills.
            overDeatilViewModel.OnDispose();
            overDeatilViewModel.Refresh();
            overDeatilViewModel.NotfityViewEvent += ExcuteNotfityOverViewEvent;
            // The tag "over" picks this window; the close in ExcuteNotfityOverViewEvent uses the
            // same tag.
            OnNotfityOpenWindowEvent(new ShowEventArgs("over"));
        }

        private void ExcuteNotfityOverViewEvent(object sender, ShowEventArgs e)
        {
            OnNotfityCloseWindowEvent(new ShowEventArgs("over"));
            ExcuteSearchCommand();
        }
        public bool CanAddLossOver
        {
            get
            {
                return true;
            }
        }

        private void AddLossOver()
        {
            //初始化工作
            var lossOverDetailViewModel = _unity.Resolve<LossOverDetailViewModel>("LossOverDetailViewModel");
            // Same reset-then-refresh order as AddOver; the empty tag below is matched by the
            // close in ExcuteNotfityViewEvent.
            lossOverDetailViewModel.OnDispose();
            lossOverDetailViewModel.Refresh();
            lossOverDetailViewModel.NotfityViewEvent += ExcuteNotfityViewEvent;
            //加载界面
            OnNotfityOpenWindowEvent(new ShowEventArgs(""));
        }

        /// <summary>
        /// 处理添加窗口关闭事件
        /// </summary>
        private void ExcuteNotfityViewEvent(object sender, EventArgs e)
        {
            //隐藏界面
            OnNotfityCloseWindowEvent(new ShowEventArgs(""));

            // Rerunning the search picks up the voucher just saved, within the current dates and
            // text.
            ExcuteSearchCommand();
        }

        /// <summary>
        /// Raises NotfityStoreManagerEvent with this view model as sender; nothing happens when no
        /// handler is attached.
        /// </summary>
        protected virtual void OnNotfityStoreManagerEvent(CustomEventArgs args)
        {
            if (NotfityStoreManagerEvent != null)
            {
                NotfityStoreManagerEvent(this, args);
            }
        }
    }
}
