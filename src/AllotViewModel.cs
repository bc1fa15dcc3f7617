/*
 * Lists stock transfers filtered by date range and code, shows the lines of a chosen transfer and
 * opens the form for a new one. Refresh loads the warehouse list first because every search passes
 * it to SearchWStoreAllot. The first listing uses an empty filter; later ones go through
 * ExcuteSearchCommand, which also runs on each SearchText change. AddAllot resets the named
 * AllotDetailViewModel and asks for a window; when that form saves, the window closes and the
 * search reruns.
 */
using Common.ViewModelBase;
using Depot.Views;
using Model;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System.Collections.ObjectModel;
using Model.WWarehouseService;
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Common.Event;
using Common.Command;


namespace Depot.ViewModels
{
    public class AllotViewModel : BaseViewModel
    {
       
        private IRegionManager _region;
        private IUnityContainer _unity;
        public AllotViewModel(IRegionManager region, IUnityContainer unity)
        {
            _region = region;
            _unity = unity;
            DisPlayName = "调拨";
            // The delegate resolves the named AllotDetailViewModel when the region asks for its
            // view.
            _region.RegisterViewWithRegion("AddAllot", () => _unity.Resolve<AllotDetailViewModel>("AllotDetailViewModel"));

        }

        public void Refresh()
        {
            GetWareHousesList();
            GetSearchWGoodsIn();
        }

        /// <summary>
        /// Reused filter for ExcuteSearchCommand; each search overwrites its time range and code.
        /// </summary>
        TWStoreAllot _twStoreAllot = new TWStoreAllot();
        
        private void GetSearchWGoodsIn()
        {
            // Uses a new, empty filter instead of the date and code filter that
            // ExcuteSearchCommand sets.
            AllotSerialNoList = WareHouseConnect.SearchWStoreAllot(new TWStoreAllot(),_twWarehousesList);
        }

         /// <summary>
         /// Filled by GetWareHousesList and passed to every transfer search.
         /// </summary>
         ObservableCollection<TWWarehouse> _twWarehousesList = new ObservableCollection<TWWarehouse>();
        private void GetWareHousesList()
        {
            _twWarehousesList = WareHouseConnect.SearchWWarehouse(new TWWarehouse(), "1");
        }
        private ObservableCollection<AllotSerialNo> _allotSerialNoList;
        public ObservableCollection<AllotSerialNo> AllotSerialNoList
        {
            get { return _allotSerialNoList; }
            set
            {
                _allotSerialNoList = value;
                RaisePropertyChanged("AllotSerialNoList");
            }
        }
        private string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
                // Each change of SearchText runs a search at once with the current dates.
                ExcuteSearchCommand();
            }
        }
        /// <summary>
        /// The default range starts five days before the view model is built and ends at that
        /// moment.
        /// </summary>
        DateTime _beginDateTime = DateTime.Now.AddDays(-5);
        DateTime _endDateTime = DateTime.Now;
        public DateTime BeginDateTime
        {
            get { return _beginDateTime; }
            set
            {
                _beginDateTime = value;
                RaisePropertyChanged("BeginDateTime");
            }
        }
        public DateTime EndDateTime
        {
            get { return _endDateTime; }
            set
            {
                _endDateTime = value;
                RaisePropertyChanged("EndDateTime");
            }
        }
        #region 增加调到单
        /// <summary>
        /// 增加
        /// </summary>
        private RelayCommand _addAllotCommand;

        public RelayCommand AddAllotCommand
        {
            get
            {
                if (_addAllotCommand == null)
                    _addAllotCommand = new RelayCommand(param => this.AddAllot(), param => this.CanAddAllot);

                return _addAllotCommand;
            }
        }


        public bool CanAddAllot
        {
            get { return true; }
        }
        private void AddAllot()
        {
            // OnDispose and then Refresh turn the resolved instance into a blank form with a new
            // serial number.
            var addAllotViewModel = _unity.Resolve<AllotDetailViewModel>("AllotDetailViewModel");
            addAllotViewModel.OnDispose();
            addAllotViewModel.Refresh();
            // Subscribes so that a successful save in the form closes the window and refreshes
            // this list.
            addAllotViewModel.NotfityViewEvent += ExcuteNotfityViewEvent;
            OnNotfityOpenWindowEvent(null);
        }

        private void ExcuteNotfityViewEvent(object sender, EventArgs e)
        {
            // Runs after the detail form saves: closes the window and reloads the list so that the
            // new transfer shows up.
            OnNotfityCloseWindowEvent(null);
            ExcuteSearchCommand();
        }
        #endregion


        #region 调到单查询
        private ICommand _searchCommand;
        public ICommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                    _searchCommand = new RelayCommand(param => this.ExcuteSearchCommand(), param => this.IsSearchCommand);

                return _searchCommand;
            }
        }



        public bool IsSearchCommand
        {
            get { return true; }
        }
        private void ExcuteSearchCommand()
        {
       
            _twStoreAllot._where_begintime = BeginDateTime;
            // The end bound is pushed one day past EndDateTime; for example, an end of the 10th at
            // 15:00 gives the 11th at 15:00.
            _twStoreAllot._where_endtime = EndDateTime.AddDays(1);
            _twStoreAllot._allot_code = SearchText;
            AllotSerialNoList = WareHouseConnect.SearchWStoreAllot(_twStoreAllot, _twWarehousesList);
        }
        #endregion



        #region 编辑行
        private AllotSerialNo _selecAllotSerialNo;
        public AllotSerialNo SelectAllotSerialNo
        {
            get { return _selecAllotSerialNo; }
            set
            {
                _selecAllotSerialNo = value;
                RaisePropertyChanged("SelectAllotSerialNo");
                TWStoreAllot twAllot = new TWStoreAllot();
                // Clearing the selection also clears the lines of the transfer no longer selected.
                if (value == null)
                {
                    TwAllotDetailList = new ObservableCollection<AllotDetailClient>();
                    return;
                }
                // Loads the lines of the newly selected transfer by its code.
                twAllot._allot_code = SelectAllotSerialNo.AllotCode;
                TwAllotDetailList = WareHouseConnect.QueryTwStoreAllot(twAllot);
            }
        }

        private ObservableCollection<AllotDetailClient> _twAllotDetailList;
        public ObservableCollection<AllotDetailClient> TwAllotDetailList
        {
            get
            {
                if (_twAllotDetailList == null)
                {
                    _twAllotDetailList = new ObservableCollection<AllotDetailClient>();
                }
                return _twAllotDetailList;
            }
            set
            {
                _twAllotDetailList = value;
                RaisePropertyChanged("TwAllotDetailList");
            }
        }
        public ICommand CloseDetail
        {
            get
            {
                return new DelegateCommand<object>(ExcuteCloseDetail);
            }
        }


        private void ExcuteCloseDetail(object obj)
        {
            // Only hides the detail panel; the loaded lines stay in TwAllotDetailList.
            LookDetail = false;
        }
        public ICommand EditCommand 
        {
             get
            {
                return new DelegateCommand<AllotSerialNo>(ExcuteEditCommand);
            } 
        }

        /// <summary>
        /// Loads the lines of the passed row, whatever the grid selection is.
        /// </summary>
        private void ExcuteEditCommand(AllotSerialNo obj)
        {
            LookDetail = true;
            TWStoreAllot twAllot = new TWStoreAllot
                                  {
                                      _allot_code = obj.AllotCode,
                                  };




            TwAllotDetailList = WareHouseConnect.QueryTwStoreAllot(twAllot);
        }
        private bool _lookDetail = false;
        /// <summary>
        /// Shown by EditCommand and hidden by CloseDetail; selecting a row loads its lines without
        /// showing the panel.
        /// </summary>
        public bool LookDetail
        {
            get { return _lookDetail; }
            set
            {
                _lookDetail = value;
                RaisePropertyChanged("LookDetail");
            }
        }
        #endregion
        public EventHandler<CustomEventArgs> NotfityStoreManagerEvent;
        protected virtual void OnNotfityStoreManagerEvent(CustomEventArgs args)
        {
            // Copied to a local before the null check, so the call uses one snapshot of the
            // handler list.
            EventHandler<CustomEventArgs> handler = NotfityStoreManagerEvent;
            if (handler != null) handler(this, args);
        }
    }
}
