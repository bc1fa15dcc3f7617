using Depot.ViewModels;
using Model.WWarehouseService;
using Xunit;

namespace Depot.Tests
{
    public class SmokeTests : TestServer
    {
        [Fact]
        public void Warehouses()
        {
            Store.Warehouses.Add(new TWWarehouse { _id = 1, _warehouse_code = "W1", _warehouse_title = "一号库", _stop = 0 });
            var vm = Resolve<WarehouseMaintenanceViewModel>();
            vm.Refresh();
            Assert.Single(vm.WarehouseList);
            Assert.Equal("一号库", vm.WarehouseList[0]._warehouse_title);
        }
    }
}
