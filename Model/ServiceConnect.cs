using System.Configuration;
using System.ServiceModel;
using Model.HotelService;
using Model.WWarehouseService;

namespace Model
{
    /// <summary>
    /// Client proxies of the server's two services over basicHttpBinding.
    /// </summary>
    public static class ServiceConnect
    {
        /// <summary>
        /// The server's base address: the ServerAddress setting of the program's App.config.
        /// </summary>
        public static string ServerAddress = ConfigurationManager.AppSettings["ServerAddress"];

        public static IHotelService HotelConnect
        {
            get { return Open<IHotelService>("HotelService"); }
        }

        public static IWWarehouseService WarehouseConnect
        {
            get { return Open<IWWarehouseService>("WWarehouseService"); }
        }

        private static T Open<T>(string service)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            return new ChannelFactory<T>(binding, new EndpointAddress(ServerAddress + service)).CreateChannel();
        }
    }
}
