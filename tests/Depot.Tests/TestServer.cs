using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Model;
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
        protected readonly IUnityContainer Container = Bootstrapper.CreateContainer();

        protected TestServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ServiceConnect.ServerAddress = "http://localhost:" + port + "/Depot/";
            _host = WarehouseService.Start(ServiceConnect.ServerAddress, Store);
        }

        protected T Resolve<T>()
        {
            return Container.Resolve<T>(typeof(T).Name);
        }

        public void Dispose()
        {
            _host.Close();
        }
    }
}
