/*
 * Defines a view model that has only an empty constructor and no state or behaviour.
 */
using Common.ViewModelBase;
using Common.Command;
using Model.HotelService;
using Unity;
using Model;
using Common;
using Common.Event;

namespace Depot.ViewModels
{
    public class AddProductTypeViewModel
    {
        public AddProductTypeViewModel()
        {

        }

    }
}
