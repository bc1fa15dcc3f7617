using Unity;

namespace Depot.ViewModels
{
    /// <summary>
    /// The 系统维护 workspace tab, with the same pages as 库存管理.
    /// </summary>
    public class SystemSetViewModel : DepotMainVm
    {
        public SystemSetViewModel(IUnityContainer unity)
            : base(unity)
        {
            DisPlayName = "系统维护";
        }
    }
}
