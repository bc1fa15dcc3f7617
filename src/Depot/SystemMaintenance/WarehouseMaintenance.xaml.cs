/*
 * Code-behind for the warehouse maintenance view that turns button clicks into calls on the
 * WarehouseMaintenanceViewModel found in the view's DataContext. Add and edit open
 * AddWareHouseWindow modally, with either a new TWWarehouse or the clicked row's TWWarehouse, and
 * call Refresh once the dialog closes. Stop and delete pass the row's warehouse straight to the
 * view model's methods. The view model reference is cached on the first click that finds one.
 */
using Depot.ViewModels;
using Telerik.Windows.Controls;
using Model.WWarehouseService;
using Depot.ChildWindow;
using System.Windows;

namespace Depot.SystemMaintenance
{
    /// <summary>
    /// WarehouseMaintenance.xaml 的交互逻辑
    /// //仓库维护
    /// </summary>
    public partial class WarehouseMaintenance
    {
        WarehouseMaintenanceViewModel _vm;
        public WarehouseMaintenance()
        {
            InitializeComponent();
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The lookup waits until a click because the DataContext may not be set in the
            // constructor. If the DataContext is another type, the cast gives null, the view model
            // calls are skipped, and the next click tries again.
            if (_vm == null)
            {
                _vm = this.DataContext as WarehouseMaintenanceViewModel;
            }

            AddWareHouseWindow addwin = new AddWareHouseWindow(new TWWarehouse());
            // ShowDialog blocks until the window closes, so Refresh runs after any change made in
            // it.
            addwin.ShowDialog();
            if (_vm != null)
            {
                _vm.Refresh();
            }
        }

        private void BtnStop_Click(object sender, RoutedEventArgs e)
        {
            if (_vm == null)
            {
                _vm = this.DataContext as WarehouseMaintenanceViewModel;
            }
            // Only a RadButton sender is handled. The warehouse comes from the button's
            // DataContext, and the click is ignored when that is not a TWWarehouse.
            if (!(sender is RadButton))
            {
                return;
            }
            var warehouse = (sender as FrameworkElement).DataContext as TWWarehouse;
            if (warehouse == null)
            {
                return;
            }
            if (_vm != null)
            {
                // No Refresh is called here, unlike after the add and edit dialogs.
                _vm.ExcuteStopCommand(warehouse);
            }

        }

        private void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (_vm == null)
            {
                _vm = this.DataContext as WarehouseMaintenanceViewModel;
            }
            if (!(sender is RadButton))
            {
                return;
            }
            var warehouse = (sender as FrameworkElement).DataContext as TWWarehouse;
            if (warehouse == null)
            {
                return;
            }
            // The row's own TWWarehouse object is handed to the window, not a copy.
            AddWareHouseWindow addwin = new AddWareHouseWindow(warehouse);
            addwin.ShowDialog();
            if (_vm != null)
            {
                _vm.Refresh();
            }
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (_vm == null)
            {
                _vm = this.DataContext as WarehouseMaintenanceViewModel;
            }
            if (!(sender is RadButton))
            {
                return;
            }
            var warehouse = (sender as FrameworkElement).DataContext as TWWarehouse;
            if (warehouse == null)
            {
                return;
            }
            if (_vm != null)
            {
                _vm.ExcuteDelCommand(warehouse);
            }
        }

    }

}
