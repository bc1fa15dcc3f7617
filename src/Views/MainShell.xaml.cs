using Depot.ViewModels;
using Unity;

namespace Depot.Views
{
    /// <summary>
    /// The shell: header, workspace tabs and bottom bar, each with its view model.
    /// </summary>
    public partial class MainShell
    {
        public MainShell(IUnityContainer container)
        {
            InitializeComponent();
            DataContext = container.Resolve<MainShellViewModel>("MainShellViewModel");
            Header.DataContext = container.Resolve<NavigationHeaderViewModel>("NavigationHeaderViewModel");
            Tabs.DataContext = container.Resolve<NavigationTwoHeaderViewModel>("NavigationTwoHeaderViewModel");
            Bottom.DataContext = container.Resolve<NavigationBottomViewModel>("NavigationBottomViewModel");
        }
    }
}
