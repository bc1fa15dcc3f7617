// Replacement for the back-end server's database: the server's data, kept in memory and read from a
// data file written with DataContractSerializer.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Model;
using Model.HotelService;
using Model.WWarehouseService;

namespace WarehouseServer
{
    [DataContract]
    public class Store
    {
        [DataMember] public int NextId = 1;
        [DataMember] public Dictionary<string, int> Serials = new Dictionary<string, int>();
        [DataMember] public List<TWWarehouse> Warehouses = new List<TWWarehouse>();
        [DataMember] public List<TWGoodsCategory> Categories = new List<TWGoodsCategory>();
        [DataMember] public List<TWGoods> Goods = new List<TWGoods>();
        /// <summary>
        /// One line a warehouse and goods item: _warehouse_code, _goods_code, _goods_num.
        /// </summary>
        [DataMember] public List<TWGoodsStore> Stocks = new List<TWGoodsStore>();
        [DataMember] public List<TWStoreAllot> Allots = new List<TWStoreAllot>();
        [DataMember] public List<TWAllotDetail> AllotDetails = new List<TWAllotDetail>();
        [DataMember] public List<TWLossOverflow> LossOverflows = new List<TWLossOverflow>();
        [DataMember] public List<TWLossOverflowDetail> LossOverflowDetails = new List<TWLossOverflowDetail>();
        [DataMember] public List<TWGoodsOut> GoodsOuts = new List<TWGoodsOut>();
        [DataMember] public List<TWGoodsOutDetail> GoodsOutDetails = new List<TWGoodsOutDetail>();
        [DataMember] public List<TWGoodsIn> GoodsIns = new List<TWGoodsIn>();
        [DataMember] public List<TWSale> Sales = new List<TWSale>();
        [DataMember] public List<TWSupplier> Suppliers = new List<TWSupplier>();
        [DataMember] public List<TWUnitAccount> UnitAccounts = new List<TWUnitAccount>();
        [DataMember] public List<THBankAccount> BankAccounts = new List<THBankAccount>();

        public static Store Load(string path)
        {
            using (FileStream file = File.OpenRead(path))
            {
                return (Store)new DataContractSerializer(typeof(Store)).ReadObject(file);
            }
        }
    }
}
