using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Model.HotelService
{
    /// <summary>
    /// A payment account: a bank account, or cash when it has no account number. _state 1 is
    /// enabled, 0 paused.
    /// </summary>
    [DataContract]
    public class THBankAccount : ModelBase
    {
        [DataMember] public int? _id { get { return Get<int?>(); } set { Set(value); } }
        [DataMember] public string _bank_code { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _account_name { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _account_no { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _bank { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public int? _state { get { return Get<int?>(); } set { Set(value); } }
        [DataMember] public string _remark { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public string _creater { get { return Get<string>(); } set { Set(value); } }
        [DataMember] public DateTime? _create_time { get { return Get<DateTime?>(); } set { Set(value); } }
        [DataMember] public bool? _isChanged { get { return Get<bool?>(); } set { Set(value); } }
        [DataMember] public bool? _isDeleted { get { return Get<bool?>(); } set { Set(value); } }
    }

    /// <summary>
    /// The hotel service: payment accounts. A save answers "1", "2" when another account has the
    /// same code, "0" on failure.
    /// </summary>
    [ServiceContract]
    public interface IHotelService
    {
        [OperationContract] THBankAccount[] SearchHBankAccount(THBankAccount account, string state);
        [OperationContract] string UpdateAndSaveHBankAccount(THBankAccount account, TWUnitAccount unitAccount);
        [OperationContract] bool UpdateHBankAccount(THBankAccount account, TWUnitAccount unitAccount);
    }
}
