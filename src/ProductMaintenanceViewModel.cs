/*
 * Drives a goods maintenance screen that has an editable category tree and a goods list filtered
 * by the chosen category. Refresh loads the flat category list and all goods through
 * WareHouseConnect. Bind then builds that list into a tree in outputList, which every later node
 * lookup searches. A node is in edit mode while IsVisibility is true, and IsAddFlag tells an
 * unsaved new node from a stored one. Add and update put a node into edit mode, save and cancel
 * take it out, and delete refuses while any node is in it. The goods commands change one item on
 * the server and then reload the whole unfiltered goods list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using Common.Event;
using Common.ShowWindow;
using Common.Utils;
using Common.ViewModelBase;
using Depot.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Model;
using Model.WWarehouseService;

namespace Depot.ViewModels
{
    public class ProductMaintenanceViewModel : BaseViewModel
    {
        private IUnityContainer _unity;
        private IRegionManager _region;
        /// <summary>
        /// Flat category list as the server returned it; after Refresh it also holds the synthetic
        /// root at index 0 that Bind inserts.
        /// </summary>
        private ObservableCollection<WGoodsCategory> _goodsCategoryList;
        private ObservableCollection<WGoods> _goodsesList;
        /// <summary>
        /// The goods item that the last stop or delete command acted on.
        /// </summary>
        private WGoods _addGoods;

        /// <summary>
        /// The AddProduct region gets a factory rather than an instance, so Unity resolves the
        /// named AddProductViewModel only when Prism creates that region.
        /// </summary>
        public ProductMaintenanceViewModel(IUnityContainer unity, IRegionManager region)
        {
            DisPlayName = "货品维护";
            this._unity = unity;
            this._region = region;
            _region.RegisterViewWithRegion("AddProduct", () => _unity.Resolve<AddProductViewModel>("AddProductViewModel"));
        }

        /// <summary>
        /// Categories must load before Bind runs, and goods load after. If the category search
        /// throws, the empty collection set first remains. If it returns null, the
        /// GoodsCategoryList getter replaces it with an empty one. Either way Bind still gets a
        /// list and produces a tree holding only the synthetic root.
        /// </summary>
        public void Refresh()
        {
            GoodsCategoryList = new ObservableCollection<WGoodsCategory>();
            var cat = new TWGoodsCategory();
            try
            {
                GoodsCategoryList = WareHouseConnect.SearchWGoodsCategory(cat);
                if (GoodsCategoryList != null && GoodsCategoryList.Count > 0)
                {
                    // Keeps each category's title as loaded, next to the title the user may edit.
                    foreach (WGoodsCategory category in GoodsCategoryList)
                    {
                        category.Old_Cate_Title = category._cate_title;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ERROR0 });
            }
            // Bind inserts into GoodsCategoryList itself, so that list grows by the synthetic root
            // as well as feeding the tree.
            outputList = Bind(GoodsCategoryList);

            GoodsesList = new ObservableCollection<WGoods>();
            var goodsCategory = new TWGoods();
            try
            {
                // Unfiltered goods list; a failure here is only written to the console, with no
                // message to the user.
                GoodsesList = WareHouseConnect.SearchWGoods(goodsCategory,"0");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        public ObservableCollection<WGoodsCategory> outputList { get; set; }

        /// <summary>
        /// Links each category to its parent by code and returns only the top-level nodes, those
        /// whose parent code is "-1". Example: A(parent -1), B(parent A), C(parent B) give [root
        /// "0", A], with B under A and C under B. A node whose parent code matches nothing is left
        /// out of the tree. A node whose parent code is "0" ends up under the synthetic root.
        /// </summary>
        private ObservableCollection<WGoodsCategory> Bind(ObservableCollection<WGoodsCategory> nodes)
        {
            ObservableCollection<WGoodsCategory> outputList = new ObservableCollection<WGoodsCategory>();
            nodes.Insert(0, new WGoodsCategory() { _cate_code = "0", _cate_title = "全部分类", _parent_cate_code = "-1" });
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i]._parent_cate_code == "-1")
                {
                    outputList.Add(nodes[i]);
                }
                else
                {
                    // The parent is looked up in the whole flat list, not only in the tree built
                    // so far, so a child listed before its parent is still attached.
                    var r = FindDownward(nodes, nodes[i]._parent_cate_code);
                    if (r != null)
                    {
                        r.TwGoodsCategories.Add(nodes[i]);
                    }
                }
            }
            return outputList;
        }

        /// <summary>
        /// Depth-first, parent before children, returning the first node whose code equals id, or
        /// null. A null child collection ends that branch.
        /// </summary>
        private WGoodsCategory FindDownward(ObservableCollection<WGoodsCategory> nodes, string id)
        {
            if (nodes == null)
            {
                return null;
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i]._cate_code == id)
                {
                    return nodes[i];
                }
                WGoodsCategory r = FindDownward(nodes[i].TwGoodsCategories, id);
                if (r != null)
                {
                    return r;
                }
            }
            return null;
        }

        /// <summary>
        /// Same walk as FindDownward, but it returns the first node in edit mode. Callers use it
        /// both to find the pending edit and to test whether one exists.
        /// </summary>
        private WGoodsCategory FindDownwardEdit(ObservableCollection<WGoodsCategory> nodes)
        {
            if (nodes == null)
            {
                return null;
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].IsVisibility)
                {
                    return nodes[i];
                }
                WGoodsCategory r = FindDownwardEdit(nodes[i].TwGoodsCategories);
                if (r != null)
                {
                    return r;
                }
            }
            return null;
        }

        /// <summary>
        /// A null selection leaves the current goods list unchanged.
        /// </summary>
        public void QueryWGoodsBySelectCategory(WGoodsCategory wgoodsCategory)
        {
            if (wgoodsCategory == null)
            {
                return;
            }

            GoodsesList = new ObservableCollection<WGoods>();
            TWGoods goodsCategory;

            // Every top-level node, the synthetic root included, queries with no category code and
            // so lists all goods; any other node filters by its own code.
            if (wgoodsCategory._parent_cate_code == "-1")
            {
                goodsCategory = new TWGoods();
            }
            else
            {
                goodsCategory = new TWGoods() { _cate_code = wgoodsCategory._cate_code };
            }

            try
            {
                GoodsesList = WareHouseConnect.SearchWGoods(goodsCategory,"0");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Ends the pending edit when the selection moves, in the same way as
        /// CancelTreeViewItemHandle. An unsaved new node is detached from its parent. A stored node
        /// takes its title back from the server and leaves edit mode.
        /// </summary>
        public void ChangedSelectedTreeView()
        {
            WGoodsCategory value = FindDownwardEdit(outputList);
            if (value == null)
            {
                return;
            }
            if (value.IsAddFlag)
            {
                WGoodsCategory parentValue = FindDownward(outputList, value._parent_cate_code);
                if (parentValue != null)
                {
                    parentValue.TwGoodsCategories.Remove(value);
                }
            }
            else
            {
                var cat = new TWGoodsCategory() { _cate_code = value._cate_code };
                var Cats = WareHouseConnect.SearchWGoodsCategory(cat);
                // If several rows come back, the last title wins; if none come back, the edited
                // title stays.
                foreach (WGoodsCategory category in Cats)
                {
                    value._cate_title = category._cate_title;
                }
                value.IsVisibility = false;
            }
        }

        /// <summary>
        /// Each read builds a new DelegateCommand; the bound category node arrives as the command
        /// parameter.
        /// </summary>
        public System.Windows.Input.ICommand AddTreeViewItemCommand
        {
            get { return new DelegateCommand<WGoodsCategory>(AddTreeViewItemHandle); }
        }

        public System.Windows.Input.ICommand DeleteTreeViewItemCommand
        {
            get { return new DelegateCommand<WGoodsCategory>(DeleteTreeViewItemHandle); }
        }

        public System.Windows.Input.ICommand UpdateTreeViewItemCommand
        {
            get { return new DelegateCommand<WGoodsCategory>(UpdateTreeViewItemHandle); }
        }

        public System.Windows.Input.ICommand SaveTreeViewItemCommand
        {
            get { return new DelegateCommand<WGoodsCategory>(SaveTreeViewItemHandle); }
        }

        public System.Windows.Input.ICommand CancelTreeViewItemCommand
        {
            get { return new DelegateCommand<WGoodsCategory>(CancelTreeViewItemHandle); }
        }

        /// <summary>
        /// Starts a new child under the given node and selects it in edit mode at the top of its
        /// children. It has no code or id until SaveTreeViewItemHandle stores it.
        /// </summary>
        public void AddTreeViewItemHandle(WGoodsCategory wgoods)
        {
            if (wgoods == null)
            {
                return;
            }
            WGoodsCategory wgoods1 = new WGoodsCategory() { _parent_cate_code = wgoods._cate_code };
            wgoods.TwGoodsCategories.Insert(0, wgoods1);
            wgoods1.IsAddFlag = true;
            wgoods1.IsVisibility = true;
            wgoods1.IsSelected = true;
        }

        /// <summary>
        /// Only an explicit confirmation continues; a null or false answer from the dialog stops
        /// here.
        /// </summary>
        public void DeleteTreeViewItemHandle(WGoodsCategory wgoods)
        {
            var check = UMessageBox.Show(Constants.TOOLTIPTITLE, Constants.TOOLTIPDEL);
            if (check == null || check == false)
            {
                return;
            }
            if (wgoods == null)
            {
                return;
            }
            // Deleting while another node is in edit mode would leave that edit pending, so it is
            // refused.
            WGoodsCategory value = FindDownwardEdit(outputList);
            if (value != null)
            {
                EventHandlerArgs args = new EventHandlerArgs();
                args.Message = "存在正在编辑或新增的类别";
                CustomShowMessage.ShowMessage(null, args);
                return;
            }
            // A null _id means the node was never saved, so there is nothing on the server to
            // delete.
            if (wgoods._id == null)
            {
                EventHandlerArgs args = new EventHandlerArgs();
                args.Message = "该类别不存在";
                CustomShowMessage.ShowMessage(null, args);
                return;
            }

            WGoodsCategory parentWgoodsCategory = FindDownward(outputList, wgoods._parent_cate_code);
            // A parent with an empty code and an empty title makes the delete do nothing, without
            // telling the user. A root (parent "-1") has no parent node and is removed from the
            // top of the tree.
            if (parentWgoodsCategory != null && String.IsNullOrEmpty(parentWgoodsCategory._cate_code) && String.IsNullOrEmpty(parentWgoodsCategory._cate_title))
            {
            }
            else
            {

                // The request names the category by title, code and id, with _isChanged set and
                // _isDeleted cleared.
                TWGoodsCategory category = new TWGoodsCategory()
                                               {
                                                   _cate_title = wgoods._cate_title,
                                                   _cate_code = wgoods._cate_code,
                                                   _id = wgoods._id,
                                                   _isChanged = true,
                                                   _isDeleted = false
                                               };
                string check1 = WareHouseConnect.DeleteWGoodsCategory(category);
                // On success the node is removed locally, from its parent's children or from the
                // top-level list. ERROR2 and every other result leave the tree unchanged and only
                // show a message.
                if (check1.Equals(Constants.SUCCESS))
                {
                    (parentWgoodsCategory != null ? parentWgoodsCategory.TwGoodsCategories : outputList).Remove(wgoods);
                }
                else if (check1.Equals(Constants.ERROR2))
                {
                    EventHandlerArgs args = new EventHandlerArgs();
                    args.Message = "该类别下有物品存在";
                    CustomShowMessage.ShowMessage(null, args);
                }
                else
                {
                    EventHandlerArgs args = new EventHandlerArgs();
                    args.Message = "保存失败";
                    CustomShowMessage.ShowMessage(null, args);
                }
            }
        }

        /// <summary>
        /// Puts a stored node into edit mode. IsAddFlag false makes a later cancel reload its title
        /// instead of removing it.
        /// </summary>
        public void UpdateTreeViewItemHandle(WGoodsCategory wgoods)
        {
            if (wgoods == null)
            {
                return;
            }
            wgoods.IsAddFlag = false;
            wgoods.IsVisibility = true;
            wgoods.IsSelected = true;
        }

        /// <summary>
        /// An empty title is rejected before anything is sent. For a new node the parent is looked
        /// up by the parent code set when it was added.
        /// </summary>
        public void SaveTreeViewItemHandle(WGoodsCategory wgoods)
        {
            if (wgoods == null) return;
            if (String.IsNullOrEmpty(wgoods._cate_title))
            {
                EventHandlerArgs args = new EventHandlerArgs();
                args.Message = "请输入类型名称";
                CustomShowMessage.ShowMessage(null, args);
                return;
            }
            // Edit mode is left before the server call; both failure branches below turn it back
            // on.
            wgoods.IsVisibility = false;

            GetPingyin py = new GetPingyin();
            WGoodsCategory parentWgoodsCategory = FindDownward(outputList, wgoods._parent_cate_code);
            TWGoodsCategory twGoodsCategory;
            if (wgoods.IsAddFlag)
            {
                // A new category gets its code from GetSerialNo, and _first_letter comes from
                // py.Convert on the title.
                twGoodsCategory = new TWGoodsCategory()
                {
                    _cate_code = WareHouseConnect.GetSerialNo(Constants.WFL),
                    _cate_title = wgoods._cate_title,
                    _first_letter = (!String.IsNullOrEmpty(wgoods._cate_title))
                    ? py.Convert(wgoods._cate_title, false)
                    : String.Empty,
                    _hotel_code = wgoods._hotel_code,
                    _id = wgoods._id,
                    _isChanged = false,
                    _isDeleted = false,
                    _parent_cate_code = parentWgoodsCategory._cate_code
                };
            }
            else
            {
                // An existing category sends only its title, first letter and id, flagged as
                // changed; its code and parent stay as they are.
                twGoodsCategory = new TWGoodsCategory()
                {
                    _cate_title = wgoods._cate_title,
                    _first_letter = (!String.IsNullOrEmpty(wgoods._cate_title))
                    ? py.Convert(wgoods._cate_title, false)
                    : String.Empty,
                    _id = wgoods._id,
                    _isChanged = true,
                    _isDeleted = false
                };
            }
            var check1 = WareHouseConnect.UpdateorAddWGoodsCategory(twGoodsCategory);
            // ERROR0 is a general failure and ERROR2 a duplicate category. In both cases the server
            // was not changed, so the node goes back to edit mode for a new title or a cancel.
            if (check1.Equals(Constants.ERROR0))
            {
                EventHandlerArgs args = new EventHandlerArgs();
                args.Message = "保存失败";
                CustomShowMessage.ShowMessage(null, args);
                wgoods.IsVisibility = true;
                return;
            }
            if (check1.Equals(Constants.ERROR2))
            {
                EventHandlerArgs args = new EventHandlerArgs();
                args.Message = "该类别已存在";
                CustomShowMessage.ShowMessage(null, args);
                wgoods.IsVisibility = true;
                return;
            }
            // Any result other than ERROR0 or ERROR2 is reported as success.
            EventHandlerArgs args1 = new EventHandlerArgs();
            args1.Message = Constants.SUCCESS;
            CustomShowMessage.ShowMessage(null, args1);
            // The server holds the new node's id, so the node is reread by its new code to pick up
            // _id and _cate_code.
            if (wgoods.IsAddFlag)
            {
                var cat = new TWGoodsCategory() { _cate_code = twGoodsCategory._cate_code };
                var Cats = WareHouseConnect.SearchWGoodsCategory(cat);
                wgoods._id = Cats.First()._id;
                wgoods._cate_code = Cats.First()._cate_code;
            }
        }

        /// <summary>
        /// Ends edit mode without saving: an unsaved new node is removed from its parent, and a
        /// stored node reloads its title from the server.
        /// </summary>
        public void CancelTreeViewItemHandle(WGoodsCategory wgoods)
        {
            if (wgoods == null)
            {
                return;
            }
            if (wgoods.IsAddFlag)
            {
                WGoodsCategory parentwgoods = FindDownward(outputList, wgoods._parent_cate_code);
                if (parentwgoods != null)
                {
                    parentwgoods.TwGoodsCategories.Remove(wgoods);
                }
            }
            else
            {
                var cat = new TWGoodsCategory() { _cate_code = wgoods._cate_code };
                var Cats = WareHouseConnect.SearchWGoodsCategory(cat);
                foreach (WGoodsCategory category in Cats)
                {
                    wgoods._cate_title = category._cate_title;
                }
                wgoods.IsVisibility = false;
            }
        }

        /// <summary>
        /// Toggles the stop flag by sending only the id and the new value. _stop 1 becomes 0, and
        /// any other value becomes 1, so 0 becomes 1. On success the whole goods list is reloaded
        /// without a category filter.
        /// </summary>
        public void ExcuteStopCommand(WGoods obj)
        {
            AddgGoods = obj;
            TWGoods twGoods;
            if (AddgGoods._stop == 1)
            {
                twGoods = new TWGoods() { _id = AddgGoods._id, _stop = 0 };
            }
            else
            {
                twGoods = new TWGoods() { _id = AddgGoods._id, _stop = 1 };
            }
            var check = WareHouseConnect.UpdateWGoods(twGoods);
            if (!check)
            {
                EventHandlerArgs args = new EventHandlerArgs();
                args.Message = Constants.ERROR0;
                CustomShowMessage.ShowMessage(null, args);
                return;
            }
            // The old list is cleared before the reload, so the view empties even if the search
            // below throws.
            GoodsesList.Clear();
            twGoods = new TWGoods();
            try
            {
                GoodsesList = WareHouseConnect.SearchWGoods(twGoods,"0");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.ERROR0 });
            }
        }

        /// <summary>
        /// Deletes by setting _stop to -1 through UpdateWGoods rather than by a separate delete
        /// call, after the user confirms.
        /// </summary>
        public void ExcuteDelCommand(WGoods obj)
        {
            var check = UMessageBox.Show(Constants.TOOLTIPTITLE, Constants.TOOLTIPDEL);
            if (check == null || check == false)
            {
                return;
            }
            AddgGoods = obj;
            TWGoods twGoods = new TWGoods() { _id = AddgGoods._id, _stop = -1 };
            var check1 = WareHouseConnect.UpdateWGoods(twGoods);
            if (!check1)
            {
                EventHandlerArgs args = new EventHandlerArgs();
                args.Message = "删除失败";
                CustomShowMessage.ShowMessage(null, args);
                return;
            }
            GoodsesList.Clear();
            twGoods = new TWGoods();
            try
            {
                GoodsesList = WareHouseConnect.SearchWGoods(twGoods, "0");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// The getter never returns null; Refresh relies on this when a search returns null before
        /// Bind.
        /// </summary>
        public ObservableCollection<WGoodsCategory> GoodsCategoryList
        {
            set
            {
                _goodsCategoryList = value;
                RaisePropertyChanged("GoodsCategoryList");

            }
            get
            {
                return _goodsCategoryList ?? (_goodsCategoryList = new ObservableCollection<WGoodsCategory>());
            }
        }

        /// <summary>
        /// Lazily replaced by an empty WGoods when unset or set to null.
        /// </summary>
        public WGoods AddgGoods
        {
            set
            {
                _addGoods = value;
                RaisePropertyChanged("AddgGoods");
            }
            get
            {
                return _addGoods ?? (_addGoods = new WGoods());
            }
        }

        /// <summary>
        /// Never null when read, so Clear in the goods commands has a collection to act on.
        /// </summary>
        public ObservableCollection<WGoods> GoodsesList
        {
            set
            {
                _goodsesList = value;
                RaisePropertyChanged("GoodsesList");
            }
            get
            {
                return _goodsesList ?? (_goodsesList = new ObservableCollection<WGoods>());
            }
        }

    }
}
