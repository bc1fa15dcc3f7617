/*
 * Declares a view model with an empty constructor that adds nothing beyond BaseViewModel.
 */
using Common;
using Common.Event;
using Common.ViewModelBase;
using Depot.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Model;
using Model.WWarehouseService;

namespace Depot.ViewModels
{
    public class NavigationBottomViewModel : BaseViewModel
    {
     

        public NavigationBottomViewModel()
        {
        }
         
    }
}
