/*
 * Keeps a bindable supplier list that Refresh reloads from the warehouse service; it stays empty
 * until then.
 */
using System;
using System.Collections.ObjectModel;
using Common.ViewModelBase;
using Model;
using Model.WWarehouseService;

namespace Depot.ViewModels
{
    public class SupplierMaintenanceViewModel : BaseViewModel
    {
        private ObservableCollection<TWSupplier> _supplierList;

        public SupplierMaintenanceViewModel()
        {
            DisPlayName = "供应商维护";
        }

        public ObservableCollection<TWSupplier> SupplierList
        {
            get { return _supplierList ?? (_supplierList = new ObservableCollection<TWSupplier>()); }
            set
            {
                _supplierList = value;
                RaisePropertyChanged("SupplierList");
            }
        }

        public void Refresh()
        {
            try
            {
                // State "0" lists paused suppliers too; on failure the console gets the message
                // and the old list stays.
                SupplierList = WareHouseConnect.SearchWSupplier(new TWSupplier(), "0");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
