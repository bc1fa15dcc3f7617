// Replacement for the hotel system's back-end server: both services of Depot, doing their work on the
// in-memory store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Common;
using Model;
using Model.HotelService;
using Model.WWarehouseService;

namespace WarehouseServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class WarehouseService : IWWarehouseService, IHotelService
    {
        private readonly Store _store;

        public WarehouseService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// Hosts both services under the base address: WWarehouseService and HotelService.
        /// </summary>
        public static ServiceHost Start(string address, Store store)
        {
            var host = new ServiceHost(new WarehouseService(store), new Uri(address));
            host.AddServiceEndpoint(typeof(IWWarehouseService), new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, "WWarehouseService");
            host.AddServiceEndpoint(typeof(IHotelService), new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, "HotelService");
            host.Open();
            return host;
        }

        /// <summary>
        /// The prefix, the date and a running number of that prefix.
        /// </summary>
        public string GetSerialNo(string prefix)
        {
            int number;
            _store.Serials.TryGetValue(prefix, out number);
            _store.Serials[prefix] = ++number;
            return prefix + DateTime.Now.ToString("yyyyMMdd") + number.ToString("D4");
        }

        public TWWarehouse[] SearchWWarehouse(TWWarehouse warehouse, string state)
        {
            return _store.Warehouses.Where(w => InState(w._stop, state) && Matches(w._warehouse_code, warehouse._warehouse_code)).ToArray();
        }

        /// <summary>
        /// Adds a warehouse without _id, or changes the given fields of the one with that _id; a
        /// code that another warehouse has is refused.
        /// </summary>
        public bool UpdateorAddWWarehouse(TWWarehouse warehouse)
        {
            TWWarehouse old = _store.Warehouses.FirstOrDefault(w => warehouse._id != null && w._id == warehouse._id);
            if (warehouse._id != null ? old == null : string.IsNullOrWhiteSpace(warehouse._warehouse_code) || string.IsNullOrWhiteSpace(warehouse._warehouse_title))
            {
                return false;
            }
            if (warehouse._warehouse_code != null && _store.Warehouses.Any(w => w._id != warehouse._id && w._stop != -1 && w._warehouse_code == warehouse._warehouse_code))
            {
                return false;
            }
            if (old == null)
            {
                warehouse._id = _store.NextId++;
                warehouse._stop = warehouse._stop ?? 0;
                _store.Warehouses.Add(warehouse);
            }
            else
            {
                CopyGiven(warehouse, old);
            }
            return true;
        }

        public TWGoodsCategory[] SearchWGoodsCategory(TWGoodsCategory category)
        {
            return _store.Categories.Where(c => Matches(c._cate_code, category._cate_code)).ToArray();
        }

        /// <summary>
        /// Adds a category without _id under the code the client sends, or renames the one with
        /// that _id; ERROR2 when the title already stands under the same parent.
        /// </summary>
        public string UpdateorAddWGoodsCategory(TWGoodsCategory category)
        {
            TWGoodsCategory old = _store.Categories.FirstOrDefault(c => category._id != null && c._id == category._id);
            if (string.IsNullOrWhiteSpace(category._cate_title) || (category._id != null ? old == null : string.IsNullOrEmpty(category._cate_code)))
            {
                return Constants.ERROR0;
            }
            string parent = old != null ? old._parent_cate_code : category._parent_cate_code;
            if (_store.Categories.Any(c => c._id != category._id && c._parent_cate_code == parent && c._cate_title == category._cate_title))
            {
                return Constants.ERROR2;
            }
            if (old == null)
            {
                category._id = _store.NextId++;
                _store.Categories.Add(category);
            }
            else
            {
                CopyGiven(category, old);
            }
            return Constants.SUCCESS;
        }

        /// <summary>
        /// ERROR2 while goods that are not deleted use the category.
        /// </summary>
        public string DeleteWGoodsCategory(TWGoodsCategory category)
        {
            TWGoodsCategory old = _store.Categories.FirstOrDefault(c => c._id == category._id);
            if (old == null)
            {
                return Constants.ERROR0;
            }
            if (_store.Goods.Any(g => g._stop != -1 && g._cate_code == old._cate_code))
            {
                return Constants.ERROR2;
            }
            _store.Categories.Remove(old);
            return Constants.SUCCESS;
        }

        /// <summary>
        /// The goods of one category code (not of its subcategories), or of all.
        /// </summary>
        public TWGoods[] SearchWGoods(TWGoods goods, string state)
        {
            return _store.Goods.Where(g => InState(g._stop, state) && Matches(g._cate_code, goods._cate_code)).ToArray();
        }

        /// <summary>
        /// A new goods item of a known category; its code is made from its id when none is given.
        /// </summary>
        public bool AddWGoods(TWGoods goods)
        {
            if (string.IsNullOrWhiteSpace(goods._goods_title) || goods._cate_code == null || !_store.Categories.Any(c => c._cate_code == goods._cate_code)
                || (goods._goods_code != null && _store.Goods.Any(g => g._goods_code == goods._goods_code)))
            {
                return false;
            }
            goods._id = _store.NextId++;
            goods._goods_code = goods._goods_code ?? "G" + goods._id.Value.ToString("D6");
            goods._stop = goods._stop ?? 0;
            _store.Goods.Add(goods);
            return true;
        }

        public bool UpdateWGoods(TWGoods goods)
        {
            TWGoods old = _store.Goods.FirstOrDefault(g => g._id == goods._id);
            if (old == null)
            {
                return false;
            }
            CopyGiven(goods, old);
            return true;
        }

        /// <summary>
        /// The goods whose spelling or title holds the typed text, each with its stock in the
        /// warehouse asked for.
        /// </summary>
        public TWGoods[] SelectTWGoodsStore(TWGoods goods, string state)
        {
            return _store.Goods.Where(g => InState(g._stop, state) && (Holds(g._spell, goods._spell) || Holds(g._goods_title, goods._spell)))
                .Select(g =>
                {
                    TWGoods row = g.CopyTo<TWGoods>();
                    row._warehouse_Code = goods._warehouse_Code;
                    row._goods_num = StockOf(goods._warehouse_Code, g._goods_code);
                    return row;
                }).ToArray();
        }

        public TWGoodsStore[] QueryWGoodsStore(TWGoodsStore store)
        {
            return StockRows(store).ToArray();
        }

        /// <summary>
        /// The stock lines below their goods' alarm level.
        /// </summary>
        public TWGoodsStore[] SearchInventoryAlarm(TWGoodsStore store)
        {
            return StockRows(store).Where(s => s._goods_num < s._alarm_num).ToArray();
        }

        /// <summary>
        /// Moves the quantities from the out warehouse to the in warehouse.
        /// </summary>
        public bool SaveWStoreAllot(TWStoreAllot allot, TWAllotDetail[] details)
        {
            if (allot._out_ware_code == allot._in_ware_code || details.Any(d => !(d._goods_num > 0)))
            {
                return false;
            }
            var changes = details.Select(d => Change(allot._out_ware_code, d._goods_code, -d._goods_num.Value))
                .Concat(details.Select(d => Change(allot._in_ware_code, d._goods_code, d._goods_num.Value)));
            if (!ChangeStock(changes.ToList()))
            {
                return false;
            }
            allot._id = _store.NextId++;
            allot._allot_time = allot._allot_time ?? DateTime.Now;
            _store.Allots.Add(allot);
            foreach (TWAllotDetail detail in details)
            {
                detail._allot_code = allot._allot_code;
                detail._goods_title = GoodsTitle(detail._goods_code);
                _store.AllotDetails.Add(detail);
            }
            return true;
        }

        public TWStoreAllot[] SearchWStoreAllot(TWStoreAllot allot)
        {
            return _store.Allots.Where(a => InRange(a._allot_time, allot._where_begintime, allot._where_endtime) && Holds(a._allot_code, allot._allot_code)).ToArray();
        }

        public TWAllotDetail[] QueryTwStoreAllot(TWStoreAllot allot)
        {
            return _store.AllotDetails.Where(d => d._allot_code == allot._allot_code).ToArray();
        }

        /// <summary>
        /// Type 1 adds the quantities to the warehouse's stock, type 2 takes them off.
        /// </summary>
        public bool SaveWLossOverflow(TWLossOverflow voucher, TWLossOverflowDetail[] details)
        {
            int sign = voucher._voucher_type == 1 ? 1 : voucher._voucher_type == 2 ? -1 : 0;
            if (sign == 0 || details.Any(d => !(d._num > 0))
                || !ChangeStock(details.Select(d => Change(voucher._warehouse_code, d._goods_code, sign * d._num.Value)).ToList()))
            {
                return false;
            }
            voucher._id = _store.NextId++;
            voucher._create_time = DateTime.Now;
            _store.LossOverflows.Add(voucher);
            foreach (TWLossOverflowDetail detail in details)
            {
                detail._voucher_code = voucher._voucher_code;
                detail._goods_title = GoodsTitle(detail._goods_code);
                _store.LossOverflowDetails.Add(detail);
            }
            return true;
        }

        public TWLossOverflow[] QueryWLossOverflow(TWLossOverflow voucher)
        {
            return _store.LossOverflows.Where(v => InRange(v._create_time, voucher._where_begintime, voucher._where_endtime) && Holds(v._voucher_code, voucher._voucher_code)).ToArray();
        }

        public TWLossOverflowDetail[] QueryWLossOverflowDetail(TWLossOverflow voucher)
        {
            return _store.LossOverflowDetails.Where(d => d._voucher_code == voucher._voucher_code).ToArray();
        }

        /// <summary>
        /// Takes the quantities off the warehouse's stock.
        /// </summary>
        public bool SaveWGoodsOut(TWGoodsOut goodsOut, TWGoodsOutDetail[] details)
        {
            if (details.Any(d => !(d._out_num > 0))
                || !ChangeStock(details.Select(d => Change(goodsOut._out_warehouse_code, d._goods_code, -d._out_num.Value)).ToList()))
            {
                return false;
            }
            goodsOut._id = _store.NextId++;
            goodsOut._out_time = goodsOut._out_time ?? DateTime.Now;
            _store.GoodsOuts.Add(goodsOut);
            foreach (TWGoodsOutDetail detail in details)
            {
                detail._out_code = goodsOut._out_code;
                detail._goods_title = GoodsTitle(detail._goods_code);
                _store.GoodsOutDetails.Add(detail);
            }
            return true;
        }

        public TWGoodsOut[] SearchWGoodsOut(TWGoodsOut goodsOut)
        {
            return _store.GoodsOuts.Where(o => Matches(o._out_warehouse_code, goodsOut._out_warehouse_code)
                && InRange(o._out_time, goodsOut._where_begintime, goodsOut._where_endtime) && Holds(o._out_code, goodsOut._out_code)).ToArray();
        }

        public TWGoodsOutDetail[] QueryWGoodsOut(TWGoodsOut goodsOut)
        {
            return _store.GoodsOutDetails.Where(d => d._out_code == goodsOut._out_code).ToArray();
        }

        public TWGoodsIn[] SearchWGoodsIn(TWGoodsIn goodsIn)
        {
            return _store.GoodsIns.Where(g => Matches(g._warehouse_code, goodsIn._warehouse_code)).ToArray();
        }

        public TWSale[] SearchWSale(TWSale sale)
        {
            return _store.Sales.Where(s => Matches(s._warehouse_code, sale._warehouse_code) && InRange(s._sale_time, sale._where_begintime, sale._where_endtime)).ToArray();
        }

        public TWSupplier[] SearchWSupplier(TWSupplier supplier, string state)
        {
            return _store.Suppliers.Where(s => InState(s._stop, state) && Matches(s._supplier_code, supplier._supplier_code)).ToArray();
        }

        /// <summary>
        /// Each supplier with the sum of its account records in the date range.
        /// </summary>
        public TWSupplier[] SelectTWAccountsPayable(TWUnitAccount account)
        {
            return _store.Suppliers.Where(s => s._stop != -1 && Matches(s._supplier_code, account._supplier_code))
                .Select(s =>
                {
                    TWSupplier row = s.CopyTo<TWSupplier>();
                    row._arrears = _store.UnitAccounts.Where(u => u._supplier_code == s._supplier_code && InRange(u._create_time, account._where_begintime, account._where_endtime)).Sum(u => u._price ?? 0);
                    return row;
                }).ToArray();
        }

        public THBankAccount[] SearchHBankAccount(THBankAccount account, string state)
        {
            return _store.BankAccounts.Where(a => state != "1" || a._state == 1).ToArray();
        }

        /// <summary>
        /// Adds an account without _id, recording its opening amount, or changes the given fields
        /// of the one with that _id: "1" saved, "2" another account has the code, "0" failed.
        /// </summary>
        public string UpdateAndSaveHBankAccount(THBankAccount account, TWUnitAccount unitAccount)
        {
            THBankAccount old = _store.BankAccounts.FirstOrDefault(a => account._id != null && a._id == account._id);
            if (string.IsNullOrWhiteSpace(account._account_name) || string.IsNullOrWhiteSpace(account._bank_code) || (account._id != null && old == null))
            {
                return "0";
            }
            if (_store.BankAccounts.Any(a => a._id != account._id && a._bank_code == account._bank_code))
            {
                return "2";
            }
            if (old != null)
            {
                CopyGiven(account, old);
                return "1";
            }
            account._id = _store.NextId++;
            account._create_time = DateTime.Now;
            _store.BankAccounts.Add(account);
            if (unitAccount != null)
            {
                unitAccount._create_time = DateTime.Now;
                _store.UnitAccounts.Add(unitAccount);
            }
            return "1";
        }

        public bool UpdateHBankAccount(THBankAccount account, TWUnitAccount unitAccount)
        {
            THBankAccount old = _store.BankAccounts.FirstOrDefault(a => a._id == account._id);
            if (old == null)
            {
                return false;
            }
            CopyGiven(account, old);
            return true;
        }

        /// <summary>
        /// "1": enabled only; otherwise all but deleted.
        /// </summary>
        private static bool InState(int? stop, string state)
        {
            return state == "1" ? (stop ?? 0) == 0 : stop != -1;
        }

        private static bool InRange(DateTime? time, DateTime? begin, DateTime? end)
        {
            return (begin == null || time >= begin) && (end == null || time <= end);
        }

        private static bool Matches(string value, string filter)
        {
            return string.IsNullOrEmpty(filter) || value == filter;
        }

        private static bool Holds(string value, string part)
        {
            return string.IsNullOrEmpty(part) || (value ?? "").IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Copies the members that the request gives (not null) onto the stored record.
        /// </summary>
        private static void CopyGiven<T>(T given, T stored)
        {
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
            {
                object value = property.GetValue(given);
                if (value != null)
                {
                    property.SetValue(stored, value);
                }
            }
        }

        private string GoodsTitle(string goodsCode)
        {
            return _store.Goods.Where(g => g._goods_code == goodsCode).Select(g => g._goods_title).FirstOrDefault();
        }

        private double StockOf(string warehouseCode, string goodsCode)
        {
            return _store.Stocks.Where(s => s._warehouse_code == warehouseCode && s._goods_code == goodsCode).Select(s => s._goods_num ?? 0).FirstOrDefault();
        }

        private IEnumerable<TWGoodsStore> StockRows(TWGoodsStore filter)
        {
            foreach (TWGoodsStore line in _store.Stocks.Where(s => Matches(s._warehouse_code, filter._warehouse_code)))
            {
                TWGoods goods = _store.Goods.First(g => g._goods_code == line._goods_code);
                if (Holds(goods._goods_title, filter._where_goods_title_spell) || Holds(goods._spell, filter._where_goods_title_spell))
                {
                    TWGoodsStore row = line.CopyTo<TWGoodsStore>();
                    row._goods_title = goods._goods_title;
                    row._unit = goods._unit;
                    row._alarm_num = goods._alarm_num;
                    row._warehouse_title = _store.Warehouses.Where(w => w._warehouse_code == line._warehouse_code).Select(w => w._warehouse_title).FirstOrDefault();
                    yield return row;
                }
            }
        }

        private static Tuple<string, string, double> Change(string warehouseCode, string goodsCode, double quantity)
        {
            return Tuple.Create(warehouseCode, goodsCode, quantity);
        }

        /// <summary>
        /// Applies the changes (warehouse, goods, signed quantity) only if there is at least one,
        /// each names a warehouse and goods item that exist, and no stock falls below zero.
        /// </summary>
        private bool ChangeStock(List<Tuple<string, string, double>> changes)
        {
            var totals = new Dictionary<Tuple<string, string>, double>();
            foreach (var change in changes)
            {
                if (!_store.Warehouses.Any(w => w._stop != -1 && w._warehouse_code == change.Item1) || !_store.Goods.Any(g => g._goods_code == change.Item2))
                {
                    return false;
                }
                var key = Tuple.Create(change.Item1, change.Item2);
                double total;
                totals[key] = (totals.TryGetValue(key, out total) ? total : StockOf(change.Item1, change.Item2)) + change.Item3;
            }
            if (totals.Count == 0 || totals.Values.Any(t => t < 0))
            {
                return false;
            }
            foreach (var total in totals)
            {
                TWGoodsStore line = _store.Stocks.FirstOrDefault(s => s._warehouse_code == total.Key.Item1 && s._goods_code == total.Key.Item2);
                if (line == null)
                {
                    line = new TWGoodsStore { _warehouse_code = total.Key.Item1, _goods_code = total.Key.Item2 };
                    _store.Stocks.Add(line);
                }
                line._goods_num = total.Value;
            }
            return true;
        }
    }
}
