/*
 * Carries one supplier account record between client and warehouse service: its code, the
 * supplier's code, a business type, an amount and a creation time. The _where_ pair travels with
 * it when the record itself is the criteria of SelectTWAccountsPayable. Each property is held
 * through ModelBase's Get and Set.
 */
using System;
using System.Runtime.Serialization;

namespace Model
{
    /// <summary>
    /// An account record of a supplier (an opening amount, a payable), used by both services.
    /// </summary>
    [DataContract]
    public class TWUnitAccount : ModelBase
    {
        [DataMember] public string _code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _supplier_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _business_type { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public double? _price { get { return Get<double?>(); } set { Set(value); } }
        [DataMember] public DateTime? _create_time { get { return Get<DateTime?>(); } set { Set(value); } }
        [DataMember] public DateTime? _where_begintime { get { return Get<DateTime?>(); } set { Set(value); } }
        [DataMember] public DateTime? _where_endtime { get { return Get<DateTime?>(); } set { Set(value); } }
    }
}
