/*
 * Backs the bank account maintenance screen. Refresh loads the accounts returned by
 * WareHouseConnect.SearchHBankAccount for a blank THBankAccount and "0" into HBankAccountList,
 * which the view binds to. Row commands receive the clicked THBankAccount. Stop and delete flip
 * its _state between 1 and 0 through ServiceConnect.HotelConnect.UpdateHBankAccount and then
 * reload. Edit and add fill the AddBankAccountViewModel resolved from Unity under the name
 * "AddBankAccountViewModel" and then raise the open-window notification. That view model's
 * NotfityViewEvent is routed to ExcuteRefresh, which reloads and raises the close notification,
 * and CanSave depends on AddHBankAccount._account_name not being blank.
 */
using Common.ViewModelBase;
using Model.HotelService;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Common.Command;
using Microsoft.Practices.Prism.Commands;
using Unity;
using Microsoft.Practices.Prism.Regions;
using Common.Event;
using Model;
using Common;

namespace Depot.ViewModels
{
    public class AccountMaintenanceViewModel : BaseViewModel
    {

        private THBankAccount[] _twHBankAccount;

        private ObservableCollection<THBankAccount> _HBankAccountList;

        /// <summary>
        /// The getter creates an empty collection on first read, so a binding never gets null.
        /// Reloads assign a whole new collection through the setter, and its change notification is
        /// what makes the view pick up the new instance.
        /// </summary>
        public ObservableCollection<THBankAccount> HBankAccountList
        {
            get
            {
                if (_HBankAccountList == null)
                {
                    _HBankAccountList = new ObservableCollection<THBankAccount>();

                }
                return _HBankAccountList;
            }
            set
            {
                _HBankAccountList = value;
                this.RaisePropertyChanged("HBankAccountList");
            }
        }
        private RelayCommand _saveCommand;

        private RelayCommand _addCommand;

        private RelayCommand _cannelCommand;

        private THBankAccount _addHBankAccount;

        private bool _edit;

        /// <summary>
        /// The getter creates a HBankAccount whenever the field is null. ValidateAccountName can
        /// therefore always read _account_name, even after Cannel has cleared the field.
        /// </summary>
        public THBankAccount AddHBankAccount
        {
            get
            {
                if (_addHBankAccount == null)
                {
                    _addHBankAccount = new HBankAccount();


                }
                return _addHBankAccount;
            }
            set
            {
                _addHBankAccount = value;
                this.RaisePropertyChanged("AddHBankAccount");
            }
        }

        IUnityContainer _unity;
        IRegionManager _region;
        /// <summary>
        /// The "AddBank" region gets a factory that resolves AddBankAccountViewModel by the same
        /// name that Edit and Add later resolve. Those commands configure whatever instance the
        /// container returns for that name.
        /// </summary>
        public AccountMaintenanceViewModel(IUnityContainer unity, IRegionManager region)
        {
            DisPlayName = "账户维护";
            _unity = unity;
            _region = region;
            _region.RegisterViewWithRegion("AddBank", () => _unity.Resolve<AddBankAccountViewModel>("AddBankAccountViewModel"));
        }

        //刷新页面数据
        public void Refresh() 
        {
            // The empty collection is replaced at once by the search result. Unlike the reload in
            // ExcuteStopCommand, an exception from the search is not caught here.
            HBankAccountList = new ObservableCollection<THBankAccount>();
                        THBankAccount bankaccount = new THBankAccount();

            HBankAccountList =  WareHouseConnect.SearchHBankAccount(bankaccount,"0");
        }
        /// <summary>
        /// 启用 暂停
        /// </summary>
        public ICommand StopCommand
        {
            get
            {
                // Each read builds a new DelegateCommand, unlike the cached RelayCommands below.
                // Its parameter is the clicked row's THBankAccount.
                return new DelegateCommand<THBankAccount>(ExcuteStopCommand);
            }
        }
        private void ExcuteStopCommand(THBankAccount obj)
        {
            // Pointing AddHBankAccount at the clicked row also makes validation read that row's
            // account name.
            AddHBankAccount = obj;
            THBankAccount updateAccount;
            // State 1 becomes 0. Any other value becomes 1, so both 0 and, for example, 2 become
            // 1. Only _id and _state are set on the update object, and its other fields keep their
            // default values.
            if (AddHBankAccount._state == 1)
            {

                 updateAccount = new THBankAccount()
                {
                    _id = AddHBankAccount._id,
                    _state = 0

                };
            }
            else
            {
                updateAccount = new THBankAccount()
                {
                    _id = AddHBankAccount._id,
                    _state = 1

                };
            }
            // The second argument is always a new, empty TWUnitAccount. When the update returns
            // false, the error message is shown and the list is not reloaded.
            bool flg = ServiceConnect.HotelConnect.UpdateHBankAccount(updateAccount,new TWUnitAccount());
            if (!flg)
            {
                EventHandlerArgs eva = new EventHandlerArgs();
                eva.Message = Constants.ERROR0;
                CustomShowMessage.ShowMessage(null, eva);
                return;
            }
            // The list is cleared before the reload. If the search throws, the list stays empty
            // and the user is told.
            HBankAccountList.Clear();
            THBankAccount bankaccount = new THBankAccount();
            try
            {
                HBankAccountList = WareHouseConnect.SearchHBankAccount(bankaccount, "0");
                return;
            }
            catch (Exception e)
            {
                // The exception text goes only to the console. The user sees the same generic
                // error as for a failed update.
                System.Console.WriteLine(e.Message);
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ERROR0 });
            }
           
        }

        /// <summary>
        /// 编辑
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                return new DelegateCommand<THBankAccount>(ExcuteEditCommand);
            }
        }

        private void ExcuteEditCommand(THBankAccount obj)
        {

            AddBankAccountViewModel viewModel = _unity.Resolve<AddBankAccountViewModel>("AddBankAccountViewModel");
            // ExcuteRefresh is attached only while the event has no subscribers. If the container
            // returns the same instance on every resolve, this stops repeated edits or adds from
            // attaching it twice. It also means nothing is attached when another subscriber
            // already exists.
            if (viewModel.NotfityViewEvent == null)
                viewModel.NotfityViewEvent += new EventHandler<ShowEventArgs>(ExcuteRefresh);
            viewModel.ErrorTip = "";

            // Edit is false for an existing account here, and Add sets it to true.
            viewModel.Edit = false;
            // The row is copied field by field into a new BankAccountClient, so changes made in
            // the dialog do not reach the listed item. The list only changes when a refresh
            // replaces it.
            viewModel.ThBankAccount = new BankAccountClient();
            viewModel.ThBankAccount._id = obj._id;
            viewModel.ThBankAccount._state = obj._state;
            viewModel.ThBankAccount._account_no = obj._account_no;
            // A null or empty account number, such as "", sets AccountMoneyType true and
            // AccountType false. Any non-empty number sets the reverse.
            if (string.IsNullOrEmpty(viewModel.ThBankAccount._account_no))
            {
                viewModel.AccountMoneyType = true;
                viewModel.AccountType = false;
            }
            else
            {
                viewModel.AccountMoneyType = false;
                viewModel.AccountType = true;
            }
            viewModel.ThBankAccount._account_name = obj._account_name;
            viewModel.ThBankAccount._bank = obj._bank;
            viewModel.ThBankAccount._bank_code = obj._bank_code;
            // Code receives the bank code as well as ThBankAccount._bank_code.
            viewModel.Code = obj._bank_code;
            viewModel.ThBankAccount._remark = obj._remark;
            viewModel.ThBankAccount._isChanged = obj._isChanged;
            viewModel.ThBankAccount._isDeleted = obj._isDeleted;
            viewModel.ThBankAccount._creater = obj._creater;
            viewModel.ThBankAccount._create_time = obj._create_time;
            // The dialog's view model is fully populated before the open notification is raised,
            // so anything reacting to it sees the filled fields.
            this.OnNotfityOpenWindowEvent(null);
            return;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public ICommand DelCommand
        {
            get
            {
                return new DelegateCommand<THBankAccount>(ExcuteDelCommand);
            }
        }

        /// <summary>
        /// The toggle is the same as in ExcuteStopCommand: 1 becomes 0 and anything else becomes 1.
        /// Here bank, account number, name, creator and remark are copied into the update as well.
        /// A successful update then calls Refresh, whose search is not wrapped in try/catch.
        /// </summary>
        private void ExcuteDelCommand(THBankAccount obj)
        {
            AddHBankAccount = obj;
            THBankAccount updateAccount;

            if (AddHBankAccount._state == 1)
            {
                updateAccount = new THBankAccount()
                {
                    _id = AddHBankAccount._id,
                    _bank = AddHBankAccount._bank,
                    _account_no = AddHBankAccount._account_no,
                    _account_name = AddHBankAccount._account_name,
                    _creater = AddHBankAccount._creater,
                    _remark = AddHBankAccount._remark,
                    _state = 0,

                };
            }
            else
            {
                updateAccount = new THBankAccount()
                {
                    _id = AddHBankAccount._id,
                    _bank = AddHBankAccount._bank,
                    _account_no = AddHBankAccount._account_no,
                    _account_name = AddHBankAccount._account_name,
                    _creater = AddHBankAccount._creater,
                    _remark = AddHBankAccount._remark,
                    _state = 1,
                };
            }
            if (!ServiceConnect.HotelConnect.UpdateHBankAccount(updateAccount, new TWUnitAccount()))
            {
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ERROR0 });
                return;
            }
            Refresh();
        }

        /// <summary>
        ///取消 
        /// </summary>
        public ICommand CannelCommand
        {
            get
            {
                if (_cannelCommand == null)
                {
                    _cannelCommand = new RelayCommand(
                        (param) => Cannel(),
                        (param) => this.CanCannel
                        );
                }
                return _cannelCommand;
            }
        }

        /// <summary>
        /// Clearing AddHBankAccount means the next read of its getter creates a fresh blank
        /// account. Resetting IsAdd makes CanAdd true again.
        /// </summary>
        private void Cannel()
        {
            IsAdd = false;
            _edit = false;
            AddHBankAccount = null;

        }
        /// <summary>
        /// 添加银行账户
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (_addCommand == null)
                {
                    _addCommand = new RelayCommand(
                        (param) => Add(),
                        (param) => this.CanAdd
                        );
                }
                return _addCommand;
            }
        }

        private void Add()
        {
            // A new account starts with AccountType true, Edit true, IsBank true and _state 1.
            AddBankAccountViewModel viewModel = _unity.Resolve<AddBankAccountViewModel>("AddBankAccountViewModel");
            viewModel.AccountType = true;
            if (viewModel.NotfityViewEvent == null)
                viewModel.NotfityViewEvent += new EventHandler<ShowEventArgs>(ExcuteRefresh);
            viewModel.ErrorTip = "";

            viewModel.Edit = true;
            viewModel.ThBankAccount = new BankAccountClient();
            viewModel.ThBankAccount.IsBank = true;

            viewModel.ThBankAccount._state = 1;

            this.OnNotfityOpenWindowEvent(null);
            return;
        }

        /// <summary>
        /// Reloads the list before raising the close notification, so the list is already current
        /// when the window goes away.
        /// </summary>
        private void ExcuteRefresh(object sender, EventArgs e)
        {
            this.Refresh();
            this.OnNotfityCloseWindowEvent(null);
        }
        /// <summary>
        /// 保存
        /// </summary>

        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(
                        (param) => Save(),
                        (param) => this.CanSave
                        );
                }
                return _saveCommand;
            }
        }

        private void Save()
        {

        }

        private string error;

        // Validated properties we are interested in
        private static readonly string[] ValidatedProperties =
            new string[] { "_account_name" };

        /// <summary>
        /// 检验不能为空的字段 返回验证
        /// </summary>
        /// <param name="propertyName">项目名称</param>
        /// <returns></returns>
        private string GetValidationError(string propertyName)
        {
            // The shared error field is reset on every call. A property name with no case
            // therefore returns null, meaning valid, rather than an earlier result.
            error = null;

            switch (propertyName)
            {

                case "_account_name":

                    error = ValidateAccountName();
                    break;


            }

            return error;
        }

        private string ValidateAccountName()
        {
            if (IsStringMissing(AddHBankAccount._account_name))
            {
                return "帐户名不能为空！";
            }

            return null;
        }
        private static bool IsStringMissing(string value)
        {
            // Whitespace counts as missing. For example, "   " trims to string.Empty and returns
            // true.
            return string.IsNullOrEmpty(value) || value.Trim() == string.Empty;
        }

        public bool CanSave
        {
            get
            {

                // With only "_account_name" in ValidatedProperties, this is true exactly when
                // AddHBankAccount._account_name is not null, empty or whitespace.
                return this.IsValid;
            }
        }
        /// <summary>
        /// 检验字段是否为空
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Validate of the properties
                foreach (string property in ValidatedProperties)
                {
                    // Stops at the first property that reports an error.
                    if (GetValidationError(property) != null)
                    {
                        return false;
                    }
                }

                return true;
            }
        }


        private bool _isAdd;

        public bool IsAdd
        {
            get
            {
                return _isAdd;
            }
            set
            {
                _isAdd = value;
                this.RaisePropertyChanged("IsAdd");
            }
        }


        public bool CanAdd
        {
            get
            {
                // Adding stays disabled while IsAdd is true, and Cannel sets it back to false.
                if (IsAdd)
                {
                    return false;
                }
                return true;
            }
        }
        public bool CanCannel
        {
            get
            { return true; }
        }

    }
}
