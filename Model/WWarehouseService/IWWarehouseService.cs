/*
 * Declares the operations the warehouse server offers over WCF; the client calls them only through
 * WareHouseConnect. Search and Query operations take a contract instance as their criteria and
 * return arrays. Each Save takes a voucher header and its detail lines in one call, so both travel
 * together. Warehouse and goods writes report success as bool, while category writes return a
 * string instead.
 */
using System.ServiceModel;

namespace Model.WWarehouseService
{
    /// <summary>
    /// The warehouse service. A state argument of "1" lists only enabled records, "0" all but
    /// deleted ones.
    /// </summary>
    [ServiceContract]
    public interface IWWarehouseService
    {
        /// <summary>
        /// The server builds the serial number from the given prefix and returns it.
        /// </summary>
        [OperationContract] string GetSerialNo(string prefix);
        /// <summary>
        /// The state string chooses which _stop values are listed, as described above the
        /// interface.
        /// </summary>
        [OperationContract] TWWarehouse[] SearchWWarehouse(TWWarehouse warehouse, string state);
        [OperationContract] bool UpdateorAddWWarehouse(TWWarehouse warehouse);
        [OperationContract] TWGoodsCategory[] SearchWGoodsCategory(TWGoodsCategory category);
        [OperationContract] string UpdateorAddWGoodsCategory(TWGoodsCategory category);
        [OperationContract] string DeleteWGoodsCategory(TWGoodsCategory category);
        [OperationContract] TWGoods[] SearchWGoods(TWGoods goods, string state);
        [OperationContract] bool AddWGoods(TWGoods goods);
        [OperationContract] bool UpdateWGoods(TWGoods goods);
        [OperationContract] TWGoods[] SelectTWGoodsStore(TWGoods goods, string state);
        [OperationContract] TWGoodsStore[] QueryWGoodsStore(TWGoodsStore store);
        [OperationContract] TWGoodsStore[] SearchInventoryAlarm(TWGoodsStore store);
        /// <summary>
        /// Header and lines go in one operation, so the server receives a transfer whole.
        /// </summary>
        [OperationContract] bool SaveWStoreAllot(TWStoreAllot allot, TWAllotDetail[] details);
        [OperationContract] TWStoreAllot[] SearchWStoreAllot(TWStoreAllot allot);
        /// <summary>
        /// Given a transfer header, returns that transfer's lines, not headers.
        /// </summary>
        [OperationContract] TWAllotDetail[] QueryTwStoreAllot(TWStoreAllot allot);
        [OperationContract] bool SaveWLossOverflow(TWLossOverflow voucher, TWLossOverflowDetail[] details);
        [OperationContract] TWLossOverflow[] QueryWLossOverflow(TWLossOverflow voucher);
        /// <summary>
        /// Takes the header type as criteria and returns the detail lines.
        /// </summary>
        [OperationContract] TWLossOverflowDetail[] QueryWLossOverflowDetail(TWLossOverflow voucher);
        [OperationContract] bool SaveWGoodsOut(TWGoodsOut goodsOut, TWGoodsOutDetail[] details);
        [OperationContract] TWGoodsOut[] SearchWGoodsOut(TWGoodsOut goodsOut);
        /// <summary>
        /// Despite the Query prefix, returns the lines of the stock-out header it is given.
        /// </summary>
        [OperationContract] TWGoodsOutDetail[] QueryWGoodsOut(TWGoodsOut goodsOut);
        [OperationContract] TWGoodsIn[] SearchWGoodsIn(TWGoodsIn goodsIn);
        [OperationContract] TWSale[] SearchWSale(TWSale sale);
        [OperationContract] TWSupplier[] SearchWSupplier(TWSupplier supplier, string state);
        /// <summary>
        /// The criteria go in as an account record, and the answer comes back per supplier rather
        /// than per record.
        /// </summary>
        [OperationContract] TWSupplier[] SelectTWAccountsPayable(TWUnitAccount account);
    }
}
