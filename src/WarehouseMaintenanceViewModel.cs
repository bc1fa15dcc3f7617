/*
 * Holds the warehouse list shown on the maintenance screen and sends pause, enable and delete
 * changes through WareHouseConnect. Each change goes out as a new TWWarehouse that carries only
 * _id and _stop. The list is reloaded only after a change the server accepts; a refused change
 * shows its message instead.
 */
using System;
using System.Collections.ObjectModel;
using Common;
using Common.ShowWindow;
using Common.ViewModelBase;
using Model;
using Model.WWarehouseService;

namespace Depot.ViewModels
{
    /// <summary>
    /// The warehouses, enabled or paused; the view adds and edits them in AddWareHouseWindow.
    /// </summary>
    public class WarehouseMaintenanceViewModel : BaseViewModel
    {
        private ObservableCollection<TWWarehouse> _warehouseList;

        public WarehouseMaintenanceViewModel()
        {
            DisPlayName = "仓库维护";
        }

        public ObservableCollection<TWWarehouse> WarehouseList
        {
            // The list is created empty on first read, so a binding never gets null before Refresh
            // has run.
            get { return _warehouseList ?? (_warehouseList = new ObservableCollection<TWWarehouse>()); }
            set
            {
                _warehouseList = value;
                RaisePropertyChanged("WarehouseList");
            }
        }

        public void Refresh()
        {
            try
            {
                // Refresh replaces the whole collection, which raises PropertyChanged. If the call
                // throws, the old list stays and the message only goes to the console.
                WarehouseList = WareHouseConnect.SearchWWarehouse(new TWWarehouse(), "0");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Switches _stop between 1 (paused) and 0 (enabled), as goods do.
        /// </summary>
        public void ExcuteStopCommand(TWWarehouse obj)
        {
            // Worked example: _stop 1 gives 0, and 0, null or any other value gives 1, so a
            // deleted warehouse (-1) would become paused.
            Update(new TWWarehouse { _id = obj._id, _stop = obj._stop == 1 ? 0 : 1 }, Constants.ERROR0);
        }

        /// <summary>
        /// After the user confirms, marks the warehouse deleted (_stop -1).
        /// </summary>
        public void ExcuteDelCommand(TWWarehouse obj)
        {
            var check = UMessageBox.Show(Constants.TOOLTIPTITLE, Constants.TOOLTIPDEL);
            // Both a null result and false cancel the delete.
            if (check == null || check == false)
            {
                return;
            }
            Update(new TWWarehouse { _id = obj._id, _stop = -1 }, "删除失败");
        }

        private void Update(TWWarehouse warehouse, string failure)
        {
            // The failure text is shown through CustomShowMessage and Refresh is skipped, so the
            // list keeps its old values.
            if (!WareHouseConnect.UpdateorAddWWarehouse(warehouse))
            {
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = failure });
                return;
            }
            Refresh();
        }
    }
}
