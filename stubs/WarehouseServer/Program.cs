// Replacement for the hotel system's back-end server: starts the services on the ServerAddress of its
// App.config, with an empty store or the data file named on the command line.
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;

namespace WarehouseServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Store store = args.Length > 0 ? Store.Load(args[0]) : new Store();
            string address = ConfigurationManager.AppSettings["ServerAddress"];
            using (ServiceHost host = WarehouseService.Start(address, store))
            {
                Console.WriteLine("WarehouseServer listens on " + address + "; Enter stops it.");
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }
    }
}
