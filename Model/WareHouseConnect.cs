/*
 * Wraps each server operation for the view models in a static method that runs one operation on a
 * service channel and hands back a client-side value. Results that a screen edits or decorates are
 * copied element by element into client classes through CopyTo, and some copies then get display
 * fields filled in. Other results are wrapped as they are in an ObservableCollection. Every call
 * goes through Call, which aborts the channel once the operation returns or throws; because there
 * is no catch, any exception reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using Model.HotelService;
using Model.WWarehouseService;

namespace Model
{
    /// <summary>
    /// The view models' calls to the server: each calls one service operation and turns its answer
    /// into the collection or value the caller shows.
    /// </summary>
    public static class WareHouseConnect
    {
        public static string GetSerialNo(string prefix)
        {
            return Warehouse(s => s.GetSerialNo(prefix));
        }

        public static ObservableCollection<TWWarehouse> SearchWWarehouse(TWWarehouse warehouse, string state)
        {
            // Wrapped, not copied: the rows are the contract objects themselves, and a null array
            // from the service makes the ObservableCollection constructor throw.
            return new ObservableCollection<TWWarehouse>(Warehouse(s => s.SearchWWarehouse(warehouse, state)));
        }

        public static bool UpdateorAddWWarehouse(TWWarehouse warehouse)
        {
            return Warehouse(s => s.UpdateorAddWWarehouse(warehouse));
        }

        public static ObservableCollection<WGoodsCategory> SearchWGoodsCategory(TWGoodsCategory category)
        {
            // Copied into WGoodsCategory, the type whose IsSelected and TwGoodsCategories
            // AddProductViewModel walks to find a selection.
            return ToClient<WGoodsCategory>(Warehouse(s => s.SearchWGoodsCategory(category)));
        }

        public static string UpdateorAddWGoodsCategory(TWGoodsCategory category)
        {
            return Warehouse(s => s.UpdateorAddWGoodsCategory(category));
        }

        public static string DeleteWGoodsCategory(TWGoodsCategory category)
        {
            return Warehouse(s => s.DeleteWGoodsCategory(category));
        }

        public static ObservableCollection<WGoods> SearchWGoods(TWGoods goods, string state)
        {
            return ToClient<WGoods>(Warehouse(s => s.SearchWGoods(goods, state)));
        }

        public static bool AddWGoods(TWGoods goods)
        {
            return Warehouse(s => s.AddWGoods(goods));
        }

        public static bool UpdateWGoods(TWGoods goods)
        {
            return Warehouse(s => s.UpdateWGoods(goods));
        }

        /// <summary>
        /// The goods picker: enabled goods matching the typed spelling, with their stock in the
        /// warehouse asked for.
        /// </summary>
        public static ObservableCollection<WGoods> SelectTWGoodsStore(TWGoods goods, string state)
        {
            return ToClient<WGoods>(Warehouse(s => s.SelectTWGoodsStore(goods, state)));
        }

        public static ObservableCollection<GoodsStoreClient> QueryWGoodsStore(TWGoodsStore store)
        {
            return ToClient<GoodsStoreClient>(Warehouse(s => s.QueryWGoodsStore(store)));
        }

        public static ObservableCollection<InventoryWarning> SearchInventoryAlarm(TWGoodsStore store)
        {
            return ToClient<InventoryWarning>(Warehouse(s => s.SearchInventoryAlarm(store)));
        }

        public static bool SaveWStoreAllot(TWStoreAllot allot, TWAllotDetail[] details)
        {
            return Warehouse(s => s.SaveWStoreAllot(allot, details));
        }

        /// <summary>
        /// The transfers, each naming its out and in warehouses by their title in the given list.
        /// </summary>
        public static ObservableCollection<AllotSerialNo> SearchWStoreAllot(TWStoreAllot allot, ObservableCollection<TWWarehouse> warehouses)
        {
            // Copy first, then fill the titles on the copies; the contract rows are not kept.
            var list = ToClient<AllotSerialNo>(Warehouse(s => s.SearchWStoreAllot(allot)));
            foreach (var row in list)
            {
                // Titles are looked up by code in the caller's list. No match leaves the title
                // null, and if two warehouses share a code the first one's title wins. Each row
                // scans the list twice, so the cost grows with rows times warehouses.
                row.OutWareTitle = warehouses.Where(w => w._warehouse_code == row._out_ware_code).Select(w => w._warehouse_title).FirstOrDefault();
                row.InWareTitle = warehouses.Where(w => w._warehouse_code == row._in_ware_code).Select(w => w._warehouse_title).FirstOrDefault();
            }
            return list;
        }

        public static ObservableCollection<AllotDetailClient> QueryTwStoreAllot(TWStoreAllot allot)
        {
            var list = ToClient<AllotDetailClient>(Warehouse(s => s.QueryTwStoreAllot(allot)));
            foreach (var row in list)
            {
                // GoodsName is filled from the server's _goods_title on each copy.
                row.GoodsName = row._goods_title;
            }
            return list;
        }

        public static bool SaveWLossOverflow(TWLossOverflow voucher, TWLossOverflowDetail[] details)
        {
            return Warehouse(s => s.SaveWLossOverflow(voucher, details));
        }

        public static ObservableCollection<LossOverSerialNo> QueryWLossOverflow(TWLossOverflow voucher)
        {
            return ToClient<LossOverSerialNo>(Warehouse(s => s.QueryWLossOverflow(voucher)));
        }

        /// <summary>
        /// The lines of a loss/overflow voucher.
        /// </summary>
        public static ObservableCollection<LossOverDetailClient> QueryWGoodsOut(TWLossOverflow voucher)
        {
            // Shares its name with the stock-out overload below; the argument's type,
            // TWLossOverflow here, decides which one a caller gets, and this one calls
            // QueryWLossOverflowDetail.
            var list = ToClient<LossOverDetailClient>(Warehouse(s => s.QueryWLossOverflowDetail(voucher)));
            foreach (var row in list)
            {
                row.GoodsName = row._goods_title;
            }
            return list;
        }

        public static bool SaveWGoodsOut(TWGoodsOut goodsOut, TWGoodsOutDetail[] details)
        {
            return Warehouse(s => s.SaveWGoodsOut(goodsOut, details));
        }

        public static ObservableCollection<CheckOutClient> SearchWGoodsOut(TWGoodsOut goodsOut)
        {
            return ToClient<CheckOutClient>(Warehouse(s => s.SearchWGoodsOut(goodsOut)));
        }

        /// <summary>
        /// The lines of a stock-out.
        /// </summary>
        public static ObservableCollection<CheckStoreDetailClient> QueryWGoodsOut(TWGoodsOut goodsOut)
        {
            var list = ToClient<CheckStoreDetailClient>(Warehouse(s => s.QueryWGoodsOut(goodsOut)));
            foreach (var row in list)
            {
                row.GoodsName = row._goods_title;
                // The stock-out quantity arrives as _out_num and is copied into _num as well, so
                // the row holds it under both names.
                row._num = row._out_num;
            }
            return list;
        }

        public static ObservableCollection<TWGoodsIn> SearchWGoodsIn(TWGoodsIn goodsIn)
        {
            // TWGoodsIn rows here, and TWSupplier rows in SearchWSupplier, are used as the
            // contract types themselves, with no client copy.
            return new ObservableCollection<TWGoodsIn>(Warehouse(s => s.SearchWGoodsIn(goodsIn)));
        }

        public static ObservableCollection<WSale> SearchWSale(TWSale sale)
        {
            return ToClient<WSale>(Warehouse(s => s.SearchWSale(sale)));
        }

        public static ObservableCollection<TWSupplier> SearchWSupplier(TWSupplier supplier, string state)
        {
            return new ObservableCollection<TWSupplier>(Warehouse(s => s.SearchWSupplier(supplier, state)));
        }

        public static ObservableCollection<WSupplier> SelectTWAccountsPayable(TWUnitAccount account)
        {
            return ToClient<WSupplier>(Warehouse(s => s.SelectTWAccountsPayable(account)));
        }

        public static ObservableCollection<THBankAccount> SearchHBankAccount(THBankAccount account, string state)
        {
            // The two hotel-service calls go through Hotel instead of Warehouse, so they use
            // ServiceConnect.HotelConnect.
            return new ObservableCollection<THBankAccount>(Hotel(s => s.SearchHBankAccount(account, state)));
        }

        public static string UpdateAndSaveHBankAccount(THBankAccount account, TWUnitAccount unitAccount)
        {
            // Sends a bank account together with a unit account record in one operation and
            // returns the server's string answer.
            return Hotel(s => s.UpdateAndSaveHBankAccount(account, unitAccount));
        }

        private static ObservableCollection<T> ToClient<T>(IEnumerable<ModelBase> rows) where T : ModelBase, new()
        {
            // Each row is passed through CopyTo<T>, and T must have a parameterless constructor; a
            // null rows array makes Select throw ArgumentNullException.
            return new ObservableCollection<T>(rows.Select(r => r.CopyTo<T>()));
        }

        private static TResult Warehouse<TResult>(Func<IWWarehouseService, TResult> call)
        {
            // ServiceConnect.WarehouseConnect is read again on every call, and the channel it
            // yields is aborted when that call ends.
            return Call(ServiceConnect.WarehouseConnect, call);
        }

        private static TResult Hotel<TResult>(Func<IHotelService, TResult> call)
        {
            return Call(ServiceConnect.HotelConnect, call);
        }

        private static TResult Call<TService, TResult>(TService channel, Func<TService, TResult> call)
        {
            // Abort, not Close, ends the channel in every case, dropping it at once without a
            // graceful shutdown whether the call returned or threw. The cast throws
            // InvalidCastException if the channel does not implement ICommunicationObject.
            try
            {
                // Only the operation runs before Abort; the public wrappers convert the returned
                // data afterwards, so that work no longer touches the channel.
                return call(channel);
            }
            finally
            {
                ((ICommunicationObject)channel).Abort();
            }
        }
    }
}
