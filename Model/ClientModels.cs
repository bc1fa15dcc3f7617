using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Model.HotelService;
using Model.WWarehouseService;

namespace Model
{
    // The client models of the view models: rows the services return, as the screens show them.

    public class GoodsStoreClient : TWGoodsStore
    {
    }

    public class InventoryWarning : TWGoodsStore
    {
    }

    public class WGoods : TWGoods
    {
    }

    public class AllotClient : TWStoreAllot
    {
    }

    public class LossOverClient : TWLossOverflow
    {
    }

    public class WSupplier : TWSupplier
    {
    }

    public class HBankAccount : THBankAccount
    {
    }

    public class NavigationTwoHeaderItemModel
    {
    }

    /// <summary>
    /// A transfer in the list, naming its warehouses by title.
    /// </summary>
    public class AllotSerialNo : TWStoreAllot
    {
        public string AllotCode { get { return _allot_code; } }
        public string OutWareTitle { get { return Get<string>(); } set { Set(value); } }
        public string InWareTitle { get { return Get<string>(); } set { Set(value); } }
    }

    public class LossOverSerialNo : TWLossOverflow
    {
        public string LossOverCode { get { return _voucher_code; } }
    }

    public class CheckOutClient : TWGoodsOut
    {
        public string OutCode { get { return _out_code; } set { _out_code = value; } }
    }

    public class AllotDetailClient : TWAllotDetail
    {
        public string GoodsName { get { return Get<string>(); } set { Set(value); } }
        public double? _in_price { get { return Get<double?>(); } set { Set(value); } }
        public double? TotalMoney { get { return Get<double?>(); } set { Set(value); } }
    }

    public class LossOverDetailClient : TWLossOverflowDetail
    {
        public string GoodsName { get { return Get<string>(); } set { Set(value); } }
        public double? _in_price { get { return Get<double?>(); } set { Set(value); } }
        public double? TotalMoney { get { return Get<double?>(); } set { Set(value); } }
    }

    /// <summary>
    /// A stock-out line; _num is the quantity, sent as _out_num.
    /// </summary>
    public class CheckStoreDetailClient : TWGoodsOutDetail
    {
        public string GoodsName { get { return Get<string>(); } set { Set(value); } }
        public double? _num { get { return Get<double?>(); } set { Set(value); } }
        public double? _in_price { get { return Get<double?>(); } set { Set(value); } }
        public double? TotalMoney { get { return Get<double?>(); } set { Set(value); } }
    }

    /// <summary>
    /// A node of the category tree, with the state of its title editor.
    /// </summary>
    public class WGoodsCategory : TWGoodsCategory
    {
        private ObservableCollection<WGoodsCategory> _twGoodsCategories;

        public ObservableCollection<WGoodsCategory> TwGoodsCategories
        {
            get { return _twGoodsCategories ?? (_twGoodsCategories = new ObservableCollection<WGoodsCategory>()); }
        }

        public string Old_Cate_Title { get { return Get<string>(); } set { Set(value); } }
        public bool IsVisibility { get { return Get<bool>(); } set { Set(value); } }
        public bool IsAddFlag { get { return Get<bool>(); } set { Set(value); } }
        public bool IsSelected { get { return Get<bool>(); } set { Set(value); } }
    }

    /// <summary>
    /// A sale line with its amount and its profit over the cost price.
    /// </summary>
    public class WSale : TWSale
    {
        public double? SaleMoney { get { return _sale_num * _sale_price; } }
        public double? Profit { get { return _sale_num * (_sale_price - _cost_price); } }
    }

    /// <summary>
    /// The date range of a report.
    /// </summary>
    public class Chooserq : ModelBase
    {
        public DateTime? _where_begintime { get { return Get<DateTime?>(); } set { Set(value); } }
        public DateTime? _where_endtime { get { return Get<DateTime?>(); } set { Set(value); } }
    }

    /// <summary>
    /// The account of the account form: the account name must not be empty.
    /// </summary>
    public class BankAccountClient : THBankAccount, IDataErrorInfo
    {
        public bool IsBank { get { return Get<bool>(); } set { Set(value); } }

        public bool IsValid
        {
            get { return this["_account_name"] == null; }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "_account_name" && string.IsNullOrWhiteSpace(_account_name))
                {
                    return "帐户名不能为空！";
                }
                return null;
            }
        }

        public string Error
        {
            get { return this["_account_name"]; }
        }
    }
}
