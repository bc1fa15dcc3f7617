/*
 * Shows an outstanding-payables report per supplier. Refresh loads the supplier list from the
 * warehouse service, puts a catch-all entry at the top, selects it and runs a search. Search
 * builds a query from the selected supplier's code and the date range in Chooserq, then replaces
 * WopayList with the service result. Service failures are written to the console, and failed
 * searches also show the user a generic error.
 */
using System;
using System.Linq;
using Common;
using Common.ViewModelBase;
using System.Collections.ObjectModel;
using Model;
using System.Windows;
using Model.WWarehouseService;

namespace Depot.ViewModels
{
    public class OutstandingPayablesReportVm: BaseViewModel
    {
        private TWSupplier[] _twWSupplier;
        private Common.Command.RelayCommand _searchCommand;
        private ObservableCollection<WSupplier> _twOpay;
        private TWSupplier _selectTwWSupplier;
        private Chooserq _chooserq;
        private ObservableCollection<TWSupplier> _wSupplierList;

        public ObservableCollection<TWSupplier> WSupplierList
        {
            get { return _wSupplierList; }
            set
            {
                _wSupplierList = value;
                RaisePropertyChanged("WSupplierList");
            }
        }

        public OutstandingPayablesReportVm()
        {
            // Sets the tab title only; no data loads until Refresh is called.
            base.DisPlayName = "应付欠款报告";
            
        }

        public void Refresh()
        {
            // Starts from an empty list, so if the service call throws, the catch-all entry below
            // is still inserted into a valid collection.
            WSupplierList = new ObservableCollection<TWSupplier>();
            TWSupplier twWSupplier = new TWSupplier();

            try
            {
                WSupplierList = WareHouseConnect.SearchWSupplier(twWSupplier, "1");
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // The added entry has a title but leaves _supplier_code unset.
            WSupplierList.Insert(0, (new TWSupplier { _supplier_title = "所有供应商" }));
            // Makes the catch-all entry the default selection, then searches with it at once.
            SelectTwWSupplier = WSupplierList[0];
            Search();
        }

        public System.Windows.Input.ICommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    // Created on first access and cached, so every binding gets the same command
                    // instance; the command ignores its parameter.
                    _searchCommand = new Common.Command.RelayCommand(
                    (parm) =>
                    {
                        Search();
                    }
                     );
                }
                return _searchCommand;
            }
        }

        

        //查询账户
        private void Search()
        {
            // Clears the old collection first so any view still holding it empties, then swaps in
            // a new one. If the service call fails, the list stays empty.
            WopayList.Clear();
            WopayList = new ObservableCollection<WSupplier>();
            // Each date bounds the range only when it is chosen.
            TWUnitAccount searhTwOpay = new TWUnitAccount { _supplier_code = _selectTwWSupplier._supplier_code, _where_begintime = Chooserq._where_begintime, _where_endtime = Chooserq._where_endtime };
            try
            {
                WopayList = WareHouseConnect.SelectTWAccountsPayable(searhTwOpay);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Besides the console trace, a generic error message is shown; a failed supplier
                // load in Refresh only logs.
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ERROR0 });
            }
        }

        public ObservableCollection<WSupplier> WopayList
        {
            get
            {
                // Created on demand, so the Clear in Search never runs on a null list.
                if (_twOpay == null)
                {
                    _twOpay = new ObservableCollection<WSupplier>();
                }
                return _twOpay;
            }
            set
            {
                _twOpay = value;
                RaisePropertyChanged("WopayList");
            }
        }

        public TWSupplier SelectTwWSupplier
        {
            get
            {
                if (_selectTwWSupplier == null)
                {
                    // The getter never returns null: a blank supplier is created on first read.
                    _selectTwWSupplier = new TWSupplier();
                }
                return _selectTwWSupplier;
            }
            set
            {
                _selectTwWSupplier = value;
                RaisePropertyChanged("SelectTwWSupplier");
            }
        }

        public Chooserq Chooserq
        {
            get
            {
                // Created on demand so Search can read the date bounds before any date is chosen.
                // The setter raises no change notification.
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
