/*
 * Builds the top navigation and the tab workspace for the depot screens. NavigationHeaderViewModel
 * turns each button command into a NotfityStoreManagerEvent that carries a display name and a view
 * model resolved by name from the Unity container. NavigationTwoHeaderViewModel subscribes to that
 * event on the header and on several stock view models, and opens or reactivates a tab in
 * Workspaces for each notification. Tabs are matched by display name, so a repeated request brings
 * back the existing tab instead of adding another. Closing a tab goes through the workspace's
 * RequestClose, which disposes it and removes it from the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System.Collections.ObjectModel;
using Model;
using Common.ViewModelBase;
using System.Windows;

namespace Depot.ViewModels
{
    public class NavigationHeaderViewModel
    {
        private IRegionManager _region;
        private IUnityContainer _unity;
        private MainShellViewModel _mainShell;

        /// <summary>
        /// Raised with a tab title and a target view model. Only handlers attached to this
        /// particular instance hear its commands, such as AddNavigation in
        /// NavigationTwoHeaderViewModel.
        /// </summary>
        public System.EventHandler<Common.Event.CustomEventArgs> NotfityStoreManagerEvent;
        #region 命令
        /// <summary>
        /// 入库
        /// </summary>
        public System.Windows.Input.ICommand PutInCommand { get; set; }
        /// <summary>
        /// 分析报告
        /// </summary>
        public System.Windows.Input.ICommand CheckOutCommand { get; set; }
        /// <summary>
        /// 参数设置
        /// </summary>
        public System.Windows.Input.ICommand SystemSetCommand { get; set; }
        /// <summary>
        /// 安打开
        /// </summary>
        public System.Windows.Input.ICommand OpenCommand { get; set; }
        /// <summary>
        /// 关闭销售软件
        /// </summary>
        public System.Windows.Input.ICommand CloseCommand { get; set; }
        #endregion
        /// <summary>
        /// Only stores the region manager and container and wires each command to its handler;
        /// nothing is resolved until a command runs.
        /// </summary>
        public NavigationHeaderViewModel(IRegionManager region,IUnityContainer unity)
        {
            this._region = region;
            this._unity = unity;

            this.PutInCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExcutePutInCommand);
            this.CheckOutCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExcuteCheckOutCommand);
            this.SystemSetCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExcuteSystemSetCommand);
            this.OpenCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExcuteOpenCommand);
            this.CloseCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExcuteCloseCommand);
            
        }

        private void ReturnMainCommand(object obj)
        {
        }
        private void ExcuteCloseCommand(object obj)
        {
            // Ends the whole WPF application, not just this view.
            Application.Current.Shutdown();
        }
        private void ExcuteOpenCommand(object obj)
        {
            // Resolves the shell view model by name and keeps it in _mainShell; unlike the other
            // commands, no event is raised.
            _mainShell = _unity.Resolve<MainShellViewModel>("MainShellViewModel");
        }
        private void ExcuteSystemSetCommand(object obj)
        {
            // The first argument is the tab title that AddNavigation uses as its lookup key. The
            // view model is resolved on every click, but if a tab with that title already exists
            // the new instance is not added.
            OnNotfityStoreManagerEvent(new Common.Event.CustomEventArgs("系统维护", _unity.Resolve<SystemSetViewModel>("SystemSetViewModel")));
        }
        private void ExcuteCheckOutCommand(object obj)
        {
            OnNotfityStoreManagerEvent(new Common.Event.CustomEventArgs("经营报告", _unity.Resolve<RapportDeGestionVm>("RapportDeGestionVm")));
        }
        private void ExcutePutInCommand(object obj)
        {
          OnNotfityStoreManagerEvent(new Common.Event.CustomEventArgs("库存管理", _unity.Resolve<DepotMainVm>("DepotMainVm")));   
        }

        /// <summary>
        /// Copies the delegate to a local before the null check so a handler detaching between the
        /// check and the call can't cause a null invocation.
        /// </summary>
        protected virtual void OnNotfityStoreManagerEvent(Common.Event.CustomEventArgs args)
        {
            EventHandler<Common.Event.CustomEventArgs> notfitystoremanagerevent = this.NotfityStoreManagerEvent;
            if (notfitystoremanagerevent != null)
            {
                notfitystoremanagerevent(this, args);
            }
        }
    }
    /// <summary>
    /// Adds a SelectCommand to the item model. The region overload chains to the parameterless
    /// constructor, so the command is set on both paths.
    /// </summary>
    public class NavigationTwoHeaderItemViewModel : Model.NavigationTwoHeaderItemModel
    {
        private IRegionManager _region;
        #region 面板命令
        public System.Windows.Input.ICommand SelectCommand { get; set; }
        #endregion
        public NavigationTwoHeaderItemViewModel()
        {
            this.SelectCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExcuteSelectCommand);
        }
        public NavigationTwoHeaderItemViewModel(IRegionManager region)
            : this()
        {
            this._region = region;
        }
        private void ExcuteSelectCommand(object obj)
        {
        }
    }
    /// <summary>
    ///二级菜单
    /// </summary>
    public class NavigationTwoHeaderViewModel
    {
        private IUnityContainer _unity;
        private ObservableCollection<BaseViewModel> _workspaces;
        private System.ComponentModel.ICollectionView collectionView;
        
        /// <summary>
        /// Resolves the depot main view, the header and the stock-operation view models by name,
        /// subscribes AddNavigation to each one's NotfityStoreManagerEvent, and opens the depot
        /// main view as the first tab. AddNavigation runs only when these particular instances
        /// raise the event.
        /// </summary>
        public NavigationTwoHeaderViewModel(IUnityContainer unity)
        {
            this._unity = unity;
            DepotMainVm storemgrvm = _unity.Resolve<DepotMainVm>("DepotMainVm");

            NavigationHeaderViewModel navigationheadervm = _unity.Resolve<NavigationHeaderViewModel>("NavigationHeaderViewModel");

            PutInStockViewModel putinstockvm = _unity.Resolve<PutInStockViewModel>("PutInStockViewModel");
            
            AllotViewModel allotvm = _unity.Resolve<AllotViewModel>("AllotViewModel");
            
            LossOverViewModel lossovervm = _unity.Resolve<LossOverViewModel>("LossOverViewModel");

            navigationheadervm.NotfityStoreManagerEvent += this.AddNavigation;
            putinstockvm.NotfityStoreManagerEvent += this.AddNavigation;
            lossovervm.NotfityStoreManagerEvent += this.AddNavigation;
            //汇总正常调拨
            allotvm.NotfityStoreManagerEvent += this.AddNavigation;

            // Adding through Workspaces creates the collection and hooks OnWorkspacesChanged, so
            // this first tab also gets its RequestClose handler.
            Workspaces.Add(storemgrvm);
            // collectionView is not yet assigned here, so the null check in SetActiveWorkspace
            // makes this call do nothing.
            SetActiveWorkspace(storemgrvm);

            // Controls bound to Workspaces that synchronize with the current item follow this
            // default view, so MoveCurrentTo on it selects a tab on screen.
            collectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(this.Workspaces);
            collectionView.CurrentChanged += new EventHandler(collectionView_CurrentChanged);

        }

        private void collectionView_CurrentChanged(object sender, EventArgs e)
        {
            // GetDefaultView over an ObservableCollection yields a ListCollectionView, which this
            // cast relies on. The handler only writes a console trace when a PutInStockViewModel
            // tab becomes current.
            System.Windows.Data.ListCollectionView view = sender as System.Windows.Data.ListCollectionView;
            if (view.CurrentItem is PutInStockViewModel)
            {
                Console.WriteLine("PutInGoodsViewModel");
            }
        }

        /// <summary>
        /// 页面复用添加二级菜单项_事件
        /// </summary>
        void AddNavigation(object sender, Common.Event.CustomEventArgs e)
        {
            // The display name is the key. For example, two clicks on the report button both carry
            // the same title, so the second click finds the first tab and only reactivates it.
            BaseViewModel basevm = Workspaces.FirstOrDefault(vm => vm.DisPlayName == e.DisPlayName);
            if (basevm == null)
            {
                // The event's payload becomes the tab and takes the event's title as its
                // DisPlayName, which later lookups match against.
                basevm = e.Obj as BaseViewModel;
                basevm.DisPlayName = e.DisPlayName;
                Workspaces.Add(basevm);
            }
            this.SetActiveWorkspace(basevm);
        }

        /// <summary>
        /// 选项卡
        /// </summary>
        public ObservableCollection<BaseViewModel> Workspaces
        {
            get
            {
                // Created on first access, so the CollectionChanged hook is attached once,
                // together with the collection.
                if (_workspaces == null)
                {
                    _workspaces = new ObservableCollection<BaseViewModel>();
                    _workspaces.CollectionChanged += this.OnWorkspacesChanged;
                }
                return _workspaces;
            }
        }

        void OnWorkspacesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Attaches the close handler to every added workspace and detaches it from every
            // removed one, so a removed tab can no longer reach OnWorkspaceRequestClose.
            if (e.NewItems != null && e.NewItems.Count != 0)
                foreach (BaseViewModel workspace in e.NewItems)
                    workspace.RequestClose += this.OnWorkspaceRequestClose;

            if (e.OldItems != null && e.OldItems.Count != 0)
                foreach (BaseViewModel workspace in e.OldItems)
                    workspace.RequestClose -= this.OnWorkspaceRequestClose;
        }
        /// <summary>
        /// 选项卡激活
        /// </summary>
        /// <param name="workspace"></param>
        private void SetActiveWorkspace(BaseViewModel workspace)
        {
            // Stays null until the constructor has wired the view. MoveCurrentTo raises
            // CurrentChanged when the current item changes.
            if (collectionView != null)
            {
                collectionView.MoveCurrentTo(workspace);
            }
        }

        void OnWorkspaceRequestClose(object sender, EventArgs e)
        {
            BaseViewModel workspace = sender as BaseViewModel;
             // Disposed before removal. The removal raises CollectionChanged, which detaches this
             // handler from the workspace.
             workspace.Dispose();
            this.Workspaces.Remove(workspace);
        }
    }
}
