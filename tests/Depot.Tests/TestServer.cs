/*
 * Starts the warehouse service for each test on a free localhost port, backed by a fresh in-memory
 * store, and points the client's static server address at it. Tests then reach the service only
 * through view models from the program's container, and they seed or check data directly in the
 * same store the service uses. Messages the program shows are collected so tests can assert on
 * them. Parallel runs are disabled because the server address and the message event are shared
 * statics, so two tests at once would talk to each other's servers.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Common;
using Model;
using Model.WWarehouseService;
using Unity;
using WarehouseServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Depot.Tests
{
    /// <summary>
    /// Each test's server: the server's services on a free localhost port with a fresh store, the
    /// client setting pointed at it, and the program's container.
    /// </summary>
    public abstract class TestServer : IDisposable
    {
        private readonly ServiceHost _host;
        protected readonly Store Store = new Store();
        /// <summary>
        /// Built once for each test class instance, and xUnit creates a new instance for every
        /// test.
        /// </summary>
        protected readonly IUnityContainer Container = Bootstrapper.CreateContainer();
        protected readonly List<string> Messages = new List<string>();

        protected TestServer()
        {
            // Binding to port 0 makes the system pick a free port, which is read back and then
            // released for the service host to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ServiceConnect.ServerAddress = "http://localhost:" + port + "/Depot/";
            _host = WarehouseService.Start(ServiceConnect.ServerAddress, Store);
            // The message event is static, so it must be detached in Dispose or later tests would
            // write into this instance's list.
            CustomShowMessage.ShowMessageEvent += OnMessage;
        }

        private void OnMessage(object sender, EventHandlerArgs e)
        {
            Messages.Add(e.Message);
        }

        /// <summary>
        /// Two warehouses, a category with two goods, and their stock.
        /// </summary>
        protected void SeedStock()
        {
            Store.Warehouses.Add(new TWWarehouse { _id = 1, _warehouse_code = "CK01", _warehouse_title = "主仓库", _stop = 0 });
            Store.Warehouses.Add(new TWWarehouse { _id = 2, _warehouse_code = "CK02", _warehouse_title = "副仓库", _stop = 0 });
            Store.Categories.Add(new TWGoodsCategory { _id = 3, _cate_code = "WFL001", _cate_title = "饮料", _parent_cate_code = "0" });
            Store.Goods.Add(new TWGoods { _id = 4, _goods_code = "G1", _goods_title = "可乐", _spell = "KL", _cate_code = "WFL001", _ref_price = 3, _alarm_num = 20, _stop = 0 });
            Store.Goods.Add(new TWGoods { _id = 5, _goods_code = "G2", _goods_title = "矿泉水", _spell = "KQS", _cate_code = "WFL001", _ref_price = 2, _alarm_num = 50, _stop = 0 });
            Store.Stocks.Add(new TWGoodsStore { _warehouse_code = "CK01", _goods_code = "G1", _goods_num = 100 });
            Store.Stocks.Add(new TWGoodsStore { _warehouse_code = "CK01", _goods_code = "G2", _goods_num = 30 });
            Store.Stocks.Add(new TWGoodsStore { _warehouse_code = "CK02", _goods_code = "G1", _goods_num = 10 });
            // New ids start at 10, after the seeded ids 1 to 5.
            Store.NextId = 10;
        }

        protected double? StockOf(string warehouseCode, string goodsCode)
        {
            // Find returns null when no stock row matches, and then reading _goods_num throws.
            return Store.Stocks.Find(s => s._warehouse_code == warehouseCode && s._goods_code == goodsCode)._goods_num;
        }

        protected T Resolve<T>()
        {
            // Types are registered by their class name, so the name is passed as well as the type.
            return Container.Resolve<T>(typeof(T).Name);
        }

        public void Dispose()
        {
            CustomShowMessage.ShowMessageEvent -= OnMessage;
            _host.Close();
        }
    }
}
