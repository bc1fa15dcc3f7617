using Unity;

namespace Depot.ViewModels
{
    /// <summary>
    /// The 经营报告 workspace tab, with the same pages as 库存管理.
    /// </summary>
    public class RapportDeGestionVm : DepotMainVm
    {
        public RapportDeGestionVm(IUnityContainer unity)
            : base(unity)
        {
            DisPlayName = "经营报告";
        }
    }
}
