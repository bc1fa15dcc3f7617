/*
 * xUnit checks of the rules behind the screens. RuleTests resolves view models through TestServer,
 * fills data with SeedStock, drives the commands, and then reads the editors' ErrorTip and the
 * server data in Store or through WareHouseConnect. LineTotalTests builds its own container and
 * checks only that price times quantity gives TotalMoney.
 */
using System.Linq;
using Common;
using Depot.ViewModels;
using Model;
using Model.WWarehouseService;
using Unity;
using Xunit;

namespace Depot.Tests
{
    /// <summary>
    /// The rules the screens rest on.
    /// </summary>
    public class RuleTests : TestServer
    {
        [Fact]
        public void TransferEditorRefusesMissingOrEqualWarehousesAndUnknownGoods()
        {
            SeedStock();
            Resolve<AllotViewModel>().AddAllotCommand.Execute(null);
            var editor = Resolve<AllotDetailViewModel>();
            // Each save reports the first rule that is not met: first the out warehouse is
            // missing, then the in warehouse, then both are the same. No allot is stored by any of
            // them.
            editor.SaveCommand.Execute(null);
            Assert.Equal("请选择调出仓库", editor.ErrorTip);
            editor.SelectTwWarehouse = editor.TwWarehouses.First(w => w._warehouse_code == "CK01");
            editor.SaveCommand.Execute(null);
            Assert.Equal("请选择调入仓库", editor.ErrorTip);
            editor.SelectTwInWarehouse = editor.TwInWarehouses.First(w => w._warehouse_code == "CK01");
            editor.SaveCommand.Execute(null);
            Assert.Equal("调出调入仓库相同", editor.ErrorTip);
            Assert.Empty(Store.Allots);

            // GetGoodList fills CuttentGoods, so a row is chosen first. An unknown name sets
            // ErrorTip and turns IsSave off, while "kl" resolves to 可乐 with the seeded data,
            // giving TotalMoney 3 and IsSave on.
            editor.CuttentGoods = editor.AllotDetailList[0];
            editor.GetGoodList("XYZ");
            Assert.Equal("XYZ" + Constants.ISEXISTGOOD, editor.ErrorTip);
            Assert.False(editor.IsSave);
            editor.GetGoodList("kl");
            Assert.Equal("可乐", editor.CuttentGoods.GoodsName);
            Assert.Equal(3, editor.CuttentGoods.TotalMoney);
            Assert.True(editor.IsSave);

            // The copy is expected as the last row, carrying the goods name, quantity 1 and the
            // _allot_code of the voucher being edited.
            editor.CopyCommand.Execute(editor.CuttentGoods);
            AllotDetailClient copy = editor.AllotDetailList.Last();
            Assert.Equal("可乐", copy.GoodsName);
            Assert.Equal(1, copy._goods_num);
            Assert.Equal(editor.AllotClient._allot_code, copy._allot_code);
            // ToList takes a snapshot because DelCommand removes rows from the list being looped
            // over. Once every row is gone, the warehouse combo boxes are expected to be enabled
            // again.
            foreach (AllotDetailClient row in editor.AllotDetailList.ToList())
            {
                editor.DelCommand.Execute(row);
            }
            Assert.True(editor.ComBoxIsEnable);
        }

        [Fact]
        public void VouchersWithoutAWarehouseAreRefused()
        {
            SeedStock();
            var list = Resolve<LossOverViewModel>();
            list.AddLossOverCommand.Execute(null);
            // The first add runs while the warehouses are enabled. Every warehouse is then paused
            // (_stop 1), so each editor opened after this point is expected to refuse saving with
            // the same warehouse tip.
            Store.Warehouses.ForEach(w => w._stop = 1);
            list.AddLossOverCommand.Execute(null);
            var overflow = Resolve<LossOverDetailViewModel>();
            overflow.SaveCommand.Execute(null);
            Assert.Equal("请选择仓库", overflow.ErrorTip);

            list.AddOverCommand.Execute(null);
            var loss = Resolve<OverDeatilViewModel>();
            // The row gets a goods name, so the refusal cannot come from an empty line.
            loss.LossOverDetailList[0].GoodsName = "kl";
            loss.SaveCommand.Execute(null);
            Assert.Equal("请选择仓库", loss.ErrorTip);
            Assert.Empty(Store.LossOverflows);

            Resolve<CheckStoreViewModel>().AddCommand.Execute(null);
            var stockOut = Resolve<CheckStoreDeatilVm>();
            stockOut.SaveCommand.Execute(null);
            Assert.Equal("请选择仓库", stockOut.ErrorTip);
        }

        [Fact]
        public void StockOutBeyondTheStockOrOfNothingIsRefused()
        {
            SeedStock();
            Resolve<CheckStoreViewModel>().AddCommand.Execute(null);
            var editor = Resolve<CheckStoreDeatilVm>();
            editor.CuttentGoods = editor.CheckStoreDetailList[0];
            editor.SelectGoods(editor.TwGoodsList.First(g => g._goods_code == "G1"));
            // G1 stands at 100 in CK01, as the final assert shows, so 101 is more than the stock.
            editor.CuttentGoods._num = 101;
            editor.SaveCommand.Execute(null);
            Assert.Equal("保存失败,确定数量和品名不为空", editor.ErrorTip);
            // ErrorTip is cleared so that the next assert passes only if the zero-quantity save
            // sets the tip again.
            editor.ErrorTip = "";
            editor.CuttentGoods._num = 0;
            editor.SaveCommand.Execute(null);
            Assert.Equal("保存失败,确定数量和品名不为空", editor.ErrorTip);
            // Neither refused save changes the stock or writes a stock-out record.
            Assert.Equal(100, StockOf("CK01", "G1"));
            Assert.Empty(Store.GoodsOuts);
        }

        [Fact]
        public void CategoryTreeIsBuiltFromTheFlatList()
        {
            Store.Categories.Add(new TWGoodsCategory { _id = 1, _cate_code = "A", _cate_title = "甲", _parent_cate_code = "0" });
            Store.Categories.Add(new TWGoodsCategory { _id = 2, _cate_code = "B", _cate_title = "乙", _parent_cate_code = "A" });
            Store.Categories.Add(new TWGoodsCategory { _id = 3, _cate_code = "C", _cate_title = "丙", _parent_cate_code = "0" });
            // The parent X of D is not in the list, so D is expected to be left out of the tree. A
            // and C have parent "0" and sit under the single root, and B sits under A.
            Store.Categories.Add(new TWGoodsCategory { _id = 4, _cate_code = "D", _cate_title = "丁", _parent_cate_code = "X" });
            var vm = Resolve<ProductMaintenanceViewModel>();
            vm.Refresh();
            WGoodsCategory root = vm.outputList.Single();
            Assert.Equal("全部分类", root._cate_title);
            Assert.Equal(new[] { "A", "C" }, root.TwGoodsCategories.Select(c => c._cate_code));
            Assert.Equal("B", root.TwGoodsCategories[0].TwGoodsCategories.Single()._cate_code);
            // Old_Cate_Title is expected to hold the title as it was loaded.
            Assert.Equal("甲", root.TwGoodsCategories[0].Old_Cate_Title);
        }

        [Fact]
        public void ServerRefusesDeletesAndDuplicates()
        {
            SeedStock();
            var category = new TWGoodsCategory { _id = 3 };
            // After SeedStock, category 3 is still used by goods that are not deleted, so its
            // delete is refused with ERROR2. Marking goods 4 and 5 deleted (_stop -1) lets the
            // next delete succeed. A second delete then finds no category and gives ERROR0.
            Assert.Equal(Constants.ERROR2, WareHouseConnect.DeleteWGoodsCategory(category));
            Assert.True(WareHouseConnect.UpdateWGoods(new TWGoods { _id = 4, _stop = -1 }));
            Assert.True(WareHouseConnect.UpdateWGoods(new TWGoods { _id = 5, _stop = -1 }));
            Assert.Equal(Constants.SUCCESS, WareHouseConnect.DeleteWGoodsCategory(category));
            Assert.Equal(Constants.ERROR0, WareHouseConnect.DeleteWGoodsCategory(category));
            // CK01 is already a seeded warehouse code, so a new warehouse with the same code is
            // refused.
            Assert.False(WareHouseConnect.UpdateorAddWWarehouse(new TWWarehouse { _warehouse_code = "CK01", _warehouse_title = "重复" }));
            // Two calls with the same prefix must give different numbers.
            Assert.NotEqual(WareHouseConnect.GetSerialNo(Constants.WDP), WareHouseConnect.GetSerialNo(Constants.WDP));
        }
    }

    /// <summary>
    /// A quantity change gives the line total in each editor; no server is needed.
    /// </summary>
    public class LineTotalTests
    {
        [Fact]
        public void QuantityChangeGivesTheLineTotal()
        {
            // The container from Bootstrapper is used directly, without TestServer, and each view
            // model is resolved by the name it was registered under.
            IUnityContainer container = Bootstrapper.CreateContainer();
            var allot = container.Resolve<AllotDetailViewModel>("AllotDetailViewModel");
            allot.AddRowCommand.Execute(null);
            allot.AllotDetailList[0]._in_price = 12.5;
            allot.AllotDetailList[0]._goods_num = 3;
            // Worked example: 12.5 × 3 = 37.5. The other editors give 2.5 × 3 = 7.5 and 4 × 2 = 8.
            Assert.Equal(37.5, allot.AllotDetailList[0].TotalMoney);

            var loss = container.Resolve<LossOverDetailViewModel>("LossOverDetailViewModel");
            loss.AddRowCommand.Execute(null);
            loss.LossOverDetailList[0]._in_price = 2.5;
            loss.LossOverDetailList[0]._num = 3;
            Assert.Equal(7.5, loss.LossOverDetailList[0].TotalMoney);

            var stockOut = container.Resolve<CheckStoreDeatilVm>("CheckStoreDeatilVm");
            // Here CopyCommand with null is what produces the first row, where the other two
            // editors use AddRowCommand.
            stockOut.CopyCommand.Execute(null);
            stockOut.CheckStoreDetailList[0]._in_price = 4;
            stockOut.CheckStoreDetailList[0]._num = 2;
            Assert.Equal(8, stockOut.CheckStoreDetailList[0].TotalMoney);
        }
    }
}
