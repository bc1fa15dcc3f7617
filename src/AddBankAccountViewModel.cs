/*
 * Edits one bank account held in a lazily created BankAccountClient, exposing its fields,
 * validation and errors to a view through change notifications and IDataErrorInfo forwarding. The
 * save command is enabled only while the client reports IsValid. Save copies the client fields
 * into a THBankAccount and builds a TWUnitAccount from Code and Price, sends both to
 * WareHouseConnect, and turns the returned status string into ErrorTip text or a success message
 * plus a view notification. AccountType and AccountMoneyType act as a pair of exclusive choices
 * and mirror the selection into the client's IsBank.
 */
using Unity;
using Common.ViewModelBase;
using System.ComponentModel;
using Common.Command;
using System.Windows.Input;
using Model;
using Model.HotelService;
using Common.Event;
using Common;
using System.Windows;

namespace Depot.ViewModels
{
    public class AddBankAccountViewModel : BaseViewModel,IDataErrorInfo
    {
        IUnityContainer _unity;
        private RelayCommand _saveCommand;

        string _errorTip;

        public AddBankAccountViewModel(IUnityContainer unity) : base()
        {
            this._unity = unity;
        }

        #region Command

        public ICommand SaveCommand
        {
            get
            {
                // The command is built on first read and then reused; its can-execute check reads
                // CanSave each time it is queried.
                return this._saveCommand == null ? this._saveCommand = new RelayCommand((param) => this.Save(), (param) => this.CanSave) : this._saveCommand;
            }
        }

        public bool CanSave
        {
            get { return ThBankAccount.IsValid; }
        }

        #endregion

        #region Method

        private void Save()
        {
            THBankAccount bank = new THBankAccount
            {
                _id = ThBankAccount._id,
                _bank = ThBankAccount._bank,
                _account_no = ThBankAccount._account_no,
                _account_name = ThBankAccount._account_name,
                _remark = ThBankAccount._remark,
                _state = ThBankAccount._state,
                _bank_code = Code,
            };

            TWUnitAccount account = new TWUnitAccount
            {
                _code = Code,
                _price = Price,
                _supplier_code = Code,
                _business_type = "0"
            };

            // In money-type mode the account number and bank are blanked on the outgoing copy
            // only, so values typed earlier are not sent while the client object still keeps them.
            if (AccountMoneyType)
            {
                bank._account_no = "";
                bank._bank = "";
            }

            // A blank or whitespace Code leaves no bank code, so a new serial number is requested
            // for it before saving.
            if (string.IsNullOrWhiteSpace(bank._bank_code))
            {
                bank._bank_code = WareHouseConnect.GetSerialNo(Constants.ZHH);
            }

            string result = WareHouseConnect.UpdateAndSaveHBankAccount(bank, account);
            // Only "1" counts as success: it clears the tip, shows the success message and
            // notifies the view. "0" and "2" set different tips, and any other value leaves
            // ErrorTip as it was.
            if (result == "1")
            {
                ErrorTip = "";
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Common.Constants.SUCCESS });
                OnNotfityViewEvent(null);
            }
            else if (result == "0")
            {
                ErrorTip = "保存失败";
            }
            else if (result == "2")
            {
                ErrorTip = "已存在";
            }
        }

        public string ErrorTip
        {
            get { return _errorTip; }
            set
            {
                _errorTip = value;
                this.RaisePropertyChanged("ErrorTip");
            }
        }

        float _price;
        public float Price
        {
            get { return _price; }
            set
            {
                _price = value;
                this.RaisePropertyChanged("Price");
            }
        }

        public string _account_no
        {
            get { return ThBankAccount._account_no; }
            set
            {
                // Equal input returns early, so rebinding the same text raises no change event.
                if (value == ThBankAccount._account_no)
                {
                    return;
                }
                ThBankAccount._account_no = value;
                this.RaisePropertyChanged("_account_no");

            }
        }

        public string _bank
        {
            get { return ThBankAccount._bank; }
            set
            {
                if (value == ThBankAccount._bank)
                {
                    return;
                }
                ThBankAccount._bank = value;
                this.RaisePropertyChanged("_bank");
            }
        }

        public string _account_name
        {
            get { return ThBankAccount._account_name; }
            set
            {
                if (value == ThBankAccount._account_name)
                {
                    return;
                }
                ThBankAccount._account_name = value;
                this.RaisePropertyChanged("_account_name");
            }
        }

        BankAccountClient _thBankAccount;
        public BankAccountClient ThBankAccount
        {
            get
            {
                // Created on demand so bindings, CanSave and validation never read null; assigning
                // null through the setter makes the next read create a fresh client.
                if (this._thBankAccount == null)
                {
                    this._thBankAccount = new BankAccountClient();
                }
                return this._thBankAccount;
            }

            set
            {
                this._thBankAccount = value;
                this.RaisePropertyChanged("ThBankAccount");
            }
        }


        bool _edit;
        public bool Edit
        {
            get { return _edit; }
            set
            {
                _edit = value;
                this.RaisePropertyChanged("Edit");
            }
        }

        bool _accountType = true;
        public bool AccountType
        {
            get { return _accountType; }
            set
            {
                _accountType = value;
                this.RaisePropertyChanged("AccountType");
                // Only switching to true clears the partner flag; setting AccountMoneyType false
                // does not call back here, because its setter acts only on true. Setting this to
                // false leaves the other flag unchanged.
                if (AccountType)
                {
                    AccountMoneyType = false;
                    ThBankAccount.IsBank = true;
                }
            }
        }

        bool _accountMoneyType;
        public bool AccountMoneyType
        {
            get { return _accountMoneyType; }
            set
            {
                _accountMoneyType = value;
                this.RaisePropertyChanged("AccountMoneyType");
                // Mirrors AccountType: selecting money type turns off AccountType and marks the
                // client as not a bank account.
                if (AccountMoneyType)
                {
                    AccountType = false;
                    ThBankAccount.IsBank = false;
                }
            }
        }

        /// <summary>
        /// Used as the bank code, the unit account code and the supplier code in Save.
        /// </summary>
        public string Code { get; set; }

        #endregion

        #region IDataErrorInfo 成员

        /// <summary>
        /// Per-field validation is taken entirely from the client, so error texts follow its rules.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return ThBankAccount[columnName];
            }
        }

        public string Error
        {
            get { return ThBankAccount.Error; }
        }

        #endregion
    }
}
