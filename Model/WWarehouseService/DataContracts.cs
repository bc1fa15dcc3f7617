/*
 * Defines the records the warehouse service exchanges: warehouses, categories, goods, stock, and
 * voucher types. Each voucher type is a header joined to its detail lines by a shared code
 * (_allot_code, _voucher_code, _out_code). The same classes also serve as query objects, because
 * each search operation receives an instance of the type it returns, so the _where_ members ride
 * along as criteria. Every property is a nullable or reference type stored through ModelBase's Get
 * and Set, so an unset field stays null instead of reading as zero or false. Only members marked
 * DataMember cross the wire, and they do so under their own names, so renaming one changes the
 * contract.
 */
using System;
using System.Runtime.Serialization;

namespace Model.WWarehouseService
{
    // Data contracts of the warehouse service. _stop: 0 enabled, 1 paused, -1 deleted.

    [DataContract]
    public class TWWarehouse : ModelBase
    {
        /// <summary>
        /// Nullable like every member here, so a warehouse can be sent with no id at all.
        /// </summary>
        [DataMember] public int? _id { get { return Get<int?>(); } set { Set(value); } }
        /// <summary>
        /// The code, not the id, is what other contracts use to point at a warehouse:
        /// _out_ware_code, _in_ware_code, _warehouse_code and _out_warehouse_code hold it, and
        /// WareHouseConnect.SearchWStoreAllot matches on it to find titles.
        /// </summary>
        [DataMember] public string _warehouse_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _warehouse_title { get { return Get<string>(); } set { Set(value); } }
        /// <summary>
        /// Held as int? so the three states and an unset value can all be told apart.
        /// </summary>
        [DataMember] public int? _stop { get { return Get<int?>(); } set { Set(value); } }
    }

    [DataContract]
    public class TWGoodsCategory : ModelBase
    {
        [DataMember] public int? _id { get { return Get<int?>(); } set { Set(value); } }
        [DataMember] public string _cate_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _cate_title { get { return Get<string>(); } set { Set(value); } }
        /// <summary>
        /// Categories form a tree through this field, which holds another category's _cate_code;
        /// AddProductViewModel refuses a selected category whose parent code is "-1".
        /// </summary>
        [DataMember] public string _parent_cate_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _first_letter { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _hotel_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public bool? _isChanged { get { return Get<bool?>(); } set { Set(value); } }
        [DataMember] public bool? _isDeleted { get { return Get<bool?>(); } set { Set(value); } }
    }

    /// <summary>
    /// A goods item; in the goods picker, _warehouse_Code is the warehouse asked for and
    /// _goods_num the stock there.
    /// </summary>
    [DataContract]
    public class TWGoods : ModelBase
    {
        [DataMember] public int? _id { get { return Get<int?>(); } set { Set(value); } }
        [DataMember] public string _goods_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _goods_title { get { return Get<string>(); } set { Set(value); } }
        /// <summary>
        /// AddProductViewModel fills this from the title just before AddWGoods, so an item saved
        /// there always has a spelling that matches its title at save time.
        /// </summary>
        [DataMember] public string _spell { get { return Get<string>(); } set { Set(value); } }
        /// <summary>
        /// Links the item to a TWGoodsCategory; AddProductViewModel sets it to the code of the
        /// selected tree node.
        /// </summary>
        [DataMember] public string _cate_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _unit { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public double? _ref_price { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public double? _alarm_num { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public int? _stop { get { return Get<int?>(); } set { Set(value); } }
        /// <summary>
        /// The serialized name is the member name as written, capital C included, so changing its
        /// case changes the contract.
        /// </summary>
        [DataMember] public string _warehouse_Code { get { return Get<string>(); } set { Set(value); } }
        /// <summary>
        /// A double?, so fractional quantities pass through unrounded and a missing stock figure
        /// stays null rather than zero.
        /// </summary>
        [DataMember] public double? _goods_num { get { return Get<double?>(); } set { Set(value); } }
    }

    /// <summary>
    /// The stock of one goods item in one warehouse; _where_goods_title_spell filters by title or spelling.
    /// </summary>
    [DataContract]
    public class TWGoodsStore : ModelBase
    {
        /// <summary>
        /// One row per warehouse and goods pair, carrying both codes and both titles so a stock
        /// list can be shown without further lookups.
        /// </summary>
        [DataMember] public string _warehouse_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _warehouse_title { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _goods_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _goods_title { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _unit { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public double? _goods_num { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public double? _alarm_num { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public string _where_goods_title_spell { get { return Get<string>(); } set { Set(value); } }
    }

    /// <summary>
    /// Header of a transfer between two warehouses; its lines are TWAllotDetail rows sharing
    /// _allot_code, and SaveWStoreAllot takes the header and the lines in one call.
    /// </summary>
    [DataContract]
    public class TWStoreAllot : ModelBase
    {
        [DataMember] public int? _id { get { return Get<int?>(); } set { Set(value); } }
        [DataMember] public string _hotel_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _allot_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public DateTime? _allot_time { get { return Get<DateTime?>(); } set { Set(value); } }
        /// <summary>
        /// Both ends hold warehouse codes; the client turns them into titles against its own
        /// warehouse list and leaves a title null when no warehouse has the code.
        /// </summary>
        [DataMember] public string _out_ware_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _in_ware_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public bool? _isChanged { get { return Get<bool?>(); } set { Set(value); } }
        [DataMember] public bool? _isDeleted { get { return Get<bool?>(); } set { Set(value); } }
        [DataMember] public string _operator { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _remark { get { return Get<string>(); } set { Set(value); } }
        /// <summary>
        /// The _where_ pair is sent when this header is the argument of SearchWStoreAllot.
        /// </summary>
        [DataMember] public DateTime? _where_begintime { get { return Get<DateTime?>(); } set { Set(value); } }
        [DataMember] public DateTime? _where_endtime { get { return Get<DateTime?>(); } set { Set(value); } }
    }

    /// <summary>
    /// One line of a transfer, joined to its header by _allot_code; on fetch, _goods_title is
    /// copied into the client row's GoodsName.
    /// </summary>
    [DataContract]
    public class TWAllotDetail : ModelBase
    {
        [DataMember] public int? _id { get { return Get<int?>(); } set { Set(value); } }
        [DataMember] public string _hotel_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _allot_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _goods_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _goods_title { get { return Get<string>(); } set { Set(value); } }
        /// <summary>
        /// The moved quantity; a line has no warehouse of its own, so the header supplies both
        /// ends.
        /// </summary>
        [DataMember] public double? _goods_num { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public bool? _isChanged { get { return Get<bool?>(); } set { Set(value); } }
    }

    /// <summary>
    /// A loss/overflow voucher: _voucher_type 1 adds its quantities to the stock, 2 takes them off.
    /// </summary>
    [DataContract]
    public class TWLossOverflow : ModelBase
    {
        [DataMember] public int? _id { get { return Get<int?>(); } set { Set(value); } }
        [DataMember] public string _hotel_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _voucher_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public short? _voucher_type { get { return Get<short?>(); } set { Set(value); } }
        [DataMember] public DateTime? _create_time { get { return Get<DateTime?>(); } set { Set(value); } }
        /// <summary>
        /// Detail lines carry no warehouse, so every line of a voucher concerns this one.
        /// </summary>
        [DataMember] public string _warehouse_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public bool? _isChanged { get { return Get<bool?>(); } set { Set(value); } }
        [DataMember] public bool? _isDeleted { get { return Get<bool?>(); } set { Set(value); } }
        [DataMember] public string _operator { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _remark { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public DateTime? _where_begintime { get { return Get<DateTime?>(); } set { Set(value); } }
        [DataMember] public DateTime? _where_endtime { get { return Get<DateTime?>(); } set { Set(value); } }
    }

    /// <summary>
    /// One line of a loss/overflow voucher, joined by _voucher_code; whether _num adds to or takes
    /// from the stock comes from the header's _voucher_type.
    /// </summary>
    [DataContract]
    public class TWLossOverflowDetail : ModelBase
    {
        [DataMember] public string _voucher_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _goods_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _goods_title { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public double? _num { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public bool? _isChanged { get { return Get<bool?>(); } set { Set(value); } }
    }

    /// <summary>
    /// Header of a stock-out from _out_warehouse_code; its lines are TWGoodsOutDetail rows sharing
    /// _out_code.
    /// </summary>
    [DataContract]
    public class TWGoodsOut : ModelBase
    {
        [DataMember] public int? _id { get { return Get<int?>(); } set { Set(value); } }
        [DataMember] public string _hotel_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _out_code { get { return Get<string>(); } set { Set(value); } }
        /// <summary>
        /// A string here, unlike the short? type fields of TWLossOverflow and TWGoodsIn.
        /// </summary>
        [DataMember] public string _out_type { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public DateTime? _out_time { get { return Get<DateTime?>(); } set { Set(value); } }
        [DataMember] public string _out_warehouse_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public bool? _isChanged { get { return Get<bool?>(); } set { Set(value); } }
        [DataMember] public bool? _isDeleted { get { return Get<bool?>(); } set { Set(value); } }
        [DataMember] public string _operator { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _remark { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public DateTime? _where_begintime { get { return Get<DateTime?>(); } set { Set(value); } }
        [DataMember] public DateTime? _where_endtime { get { return Get<DateTime?>(); } set { Set(value); } }
    }

    [DataContract]
    public class TWGoodsOutDetail : ModelBase
    {
        [DataMember] public string _out_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _goods_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _goods_title { get { return Get<string>(); } set { Set(value); } }
        /// <summary>
        /// The out quantity; WareHouseConnect also copies it into the client row's _num.
        /// </summary>
        [DataMember] public double? _out_num { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public bool? _isChanged { get { return Get<bool?>(); } set { Set(value); } }
    }

    /// <summary>
    /// A purchase (_in_type 1) or return (_in_type 2) voucher.
    /// </summary>
    [DataContract]
    public class TWGoodsIn : ModelBase
    {
        /// <summary>
        /// No _id, detail type or _where_ members; the interface offers only SearchWGoodsIn for
        /// this type.
        /// </summary>
        [DataMember] public string _in_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public short? _in_type { get { return Get<short?>(); } set { Set(value); } }
        [DataMember] public DateTime? _in_time { get { return Get<DateTime?>(); } set { Set(value); } }
        [DataMember] public string _warehouse_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _supplier_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public double? _money { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public string _remark { get { return Get<string>(); } set { Set(value); } }
    }

    [DataContract]
    public class TWSale : ModelBase
    {
        /// <summary>
        /// Each row names one goods title with its quantity and both a sale price and a cost price.
        /// </summary>
        [DataMember] public string _sale_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public DateTime? _sale_time { get { return Get<DateTime?>(); } set { Set(value); } }
        [DataMember] public string _warehouse_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _goods_title { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public double? _sale_num { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public double? _sale_price { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public double? _cost_price { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public DateTime? _where_begintime { get { return Get<DateTime?>(); } set { Set(value); } }
        [DataMember] public DateTime? _where_endtime { get { return Get<DateTime?>(); } set { Set(value); } }
    }

    /// <summary>
    /// A supplier; in the payables report, _arrears is the sum of its account records.
    /// </summary>
    [DataContract]
    public class TWSupplier : ModelBase
    {
        [DataMember] public string _supplier_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _supplier_title { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _linkman { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _phone { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public int? _stop { get { return Get<int?>(); } set { Set(value); } }
        [DataMember] public double? _arrears { get { return Get<double?>(); } set { Set(value); } }
    }
}
