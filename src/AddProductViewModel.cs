/*
 * Backs the form for adding a goods item. The user fills Goods, and SaveCommand checks that a
 * category is selected in ProductMaintenanceViewModel's tree and that a title was entered. It then
 * stamps the category and spelling onto the item, sends it with AddWGoods, resets the form and
 * asks the maintenance view model to reload that category. The two view models share state only
 * through the container's named single instance.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Common;
using Common.Utils;
using Common.ViewModelBase;
using Microsoft.Practices.Prism.Commands;
using Model;
using Model.WWarehouseService;
using Unity;

namespace Depot.ViewModels
{
    /// <summary>
    /// The AddProduct region of 货品维护: a new goods item in the category selected in its tree.
    /// </summary>
    public class AddProductViewModel : BaseViewModel
    {
        private IUnityContainer _unity;
        private TWGoods _goods;

        public AddProductViewModel(IUnityContainer unity)
        {
            _unity = unity;
        }

        public TWGoods Goods
        {
            // Created on first read, so bindings never see null; after a successful save it is
            // replaced with an empty item.
            get { return _goods ?? (_goods = new TWGoods()); }
            set
            {
                _goods = value;
                RaisePropertyChanged("Goods");
            }
        }

        public ICommand SaveCommand
        {
            // A new DelegateCommand is built on every read of this property.
            get { return new DelegateCommand<object>(ExcuteSaveCommand); }
        }

        /// <summary>
        /// Saves the goods item with the spelling of its title; the goods list then shows the
        /// item's category.
        /// </summary>
        private void ExcuteSaveCommand(object obj)
        {
            // Resolved by name, which maps to the container's one shared instance, so the tree and
            // selection are the maintenance screen's own.
            var product = _unity.Resolve<ProductMaintenanceViewModel>("ProductMaintenanceViewModel");
            WGoodsCategory category = FindSelected(product.outputList);
            // Rejects both an empty selection and a selected node whose parent code is "-1".
            if (category == null || category._parent_cate_code == "-1")
            {
                ErrorTip = "请选择类别";
                return;
            }
            if (string.IsNullOrWhiteSpace(Goods._goods_title))
            {
                ErrorTip = "请输入货品名称";
                return;
            }
            Goods._cate_code = category._cate_code;
            // The spelling is recomputed from the title on every save, overwriting any _spell
            // already in Goods.
            Goods._spell = new GetPingyin().Convert(Goods._goods_title, false);
            // There is no catch here: a failing service call throws out of the command, while a
            // false answer shows the save-failed message and keeps the form filled.
            if (!WareHouseConnect.AddWGoods(Goods))
            {
                ErrorTip = "保存失败";
                return;
            }
            ErrorTip = "";
            CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.SUCCESS });
            // Reset before the reload so the next item starts blank; the category variable still
            // holds the node for the reload call.
            Goods = new TWGoods();
            product.QueryWGoodsBySelectCategory(category);
        }

        /// <summary>
        /// Searches depth-first, parents before children, and returns the first selected node in
        /// that order; a null child list ends a branch. With roots A and B and A's child A1
        /// selected, it checks A, then A1, and returns A1 without looking at B.
        /// </summary>
        private static WGoodsCategory FindSelected(IEnumerable<WGoodsCategory> nodes)
        {
            if (nodes == null)
            {
                return null;
            }
            foreach (WGoodsCategory node in nodes)
            {
                WGoodsCategory found = node.IsSelected ? node : FindSelected(node.TwGoodsCategories);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
