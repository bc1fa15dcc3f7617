/*
 * Drives each screen's view models against a live in-process service and a seeded in-memory store,
 * then checks both the view-model lists and the store rows that the commands change. Each test
 * resolves its list and editor view models from the program's container by type name, so an editor
 * resolved after a list's add or edit command is the one that command prepared. Saves go through
 * the service into the store, and the lists see them only through their own refresh or selection.
 * Stock checks read the store directly through the base class, so each expected number is the
 * seeded amount plus or minus the saved quantity.
 */
using System;
using System.Linq;
using Depot.ViewModels;
using Model;
using Model.HotelService;
using Model.WWarehouseService;
using Xunit;

namespace Depot.Tests
{
    /// <summary>
    /// One test for each screen, through the view models as the program's container joins them.
    /// </summary>
    public class ScreenTests : TestServer
    {
        [Fact]
        public void HeaderButtonsOpenTheirWorkspaces()
        {
            // The header raises one event per command, carrying a display name and the workspace
            // object to open.
            var header = Resolve<NavigationHeaderViewModel>();
            var opened = new System.Collections.Generic.List<Common.Event.CustomEventArgs>();
            header.NotfityStoreManagerEvent += (sender, e) => opened.Add(e);
            header.PutInCommand.Execute(null);
            header.CheckOutCommand.Execute(null);
            header.SystemSetCommand.Execute(null);
            Assert.Equal(new[] { "库存管理", "经营报告", "系统维护" }, opened.Select(e => e.DisPlayName));
            // Same instance, not just same type: the stock workspace comes from the container as a
            // shared object, while the report and settings workspaces are only checked by type.
            Assert.Same(Resolve<DepotMainVm>(), opened[0].Obj);
            Assert.IsType<RapportDeGestionVm>(opened[1].Obj);
            Assert.IsType<SystemSetViewModel>(opened[2].Obj);
        }

        [Fact]
        public void GoodsStockFiltersByWarehouseAndText()
        {
            SeedStock();
            var vm = Resolve<GoodsStoreViewModel>();
            vm.Refresh();
            // Unfiltered, all three seeded stock rows show; picking CK01 leaves its two rows (G1
            // and G2).
            Assert.Equal(3, vm.TwGoodsStores.Count);
            vm.SelectTwWarehouse = vm.TwWarehouses.First(w => w._warehouse_code == "CK01");
            Assert.Equal(2, vm.TwGoodsStores.Count);
            // Lower-case "kqs" still matches G2, whose seeded spelling code is "KQS", so the text
            // filter is not case-sensitive and runs on top of the warehouse filter.
            vm.SearchText = "kqs";
            Assert.Equal("矿泉水", vm.TwGoodsStores.Single()._goods_title);
            // The row carries the warehouse title as well as the code, so the list joins stock
            // with warehouses.
            Assert.Equal("主仓库", vm.TwGoodsStores.Single()._warehouse_title);
        }

        [Fact]
        public void TransferIsSavedAndFound()
        {
            SeedStock();
            var list = Resolve<AllotViewModel>();
            list.Refresh();
            bool closed = false;
            // The list's close event fires when the editor saves, which is how the list learns the
            // transfer window is done.
            list.NotfityCloseWindowEvent += (sender, e) => closed = true;
            list.AddAllotCommand.Execute(null);
            var editor = Resolve<AllotDetailViewModel>();
            // A new transfer editor starts with five blank detail rows to fill in.
            Assert.Equal(5, editor.AllotDetailList.Count);
            editor.SelectTwWarehouse = editor.TwWarehouses.First(w => w._warehouse_code == "CK01");
            editor.SelectTwInWarehouse = editor.TwInWarehouses.First(w => w._warehouse_code == "CK02");
            editor.CuttentGoods = editor.AllotDetailList[0];
            // The picker must be opened before OkCommand, which puts the chosen goods into the
            // current row, CuttentGoods.
            editor.OpenTipCommand.Execute(null);
            editor.OkCommand.Execute(editor.TwGoodsList.First(g => g._goods_code == "G1"));
            editor.CuttentGoods._goods_num = 4;
            editor.SaveCommand.Execute(null);

            // Saving closes the window and reloads the list, so exactly one transfer is shown with
            // a generated code starting "WDP".
            Assert.True(closed);
            AllotSerialNo allot = list.AllotSerialNoList.Single();
            Assert.StartsWith("WDP", allot.AllotCode);
            Assert.Equal("主仓库", allot.OutWareTitle);
            Assert.Equal("副仓库", allot.InWareTitle);
            // EditCommand loads that transfer's lines with the goods name filled in; selecting the
            // transfer loads the same lines, and clearing the selection empties them.
            list.EditCommand.Execute(allot);
            Assert.Equal("可乐", list.TwAllotDetailList.Single().GoodsName);
            list.SelectAllotSerialNo = allot;
            Assert.Equal(4, list.TwAllotDetailList.Single()._goods_num);
            list.SelectAllotSerialNo = null;
            Assert.Empty(list.TwAllotDetailList);
            // Moving 4 of G1 takes CK01 from 100 to 96 and raises CK02 from 10 to 14.
            Assert.Equal(96, StockOf("CK01", "G1"));
            Assert.Equal(14, StockOf("CK02", "G1"));
        }

        [Fact]
        public void LossAndOverflowVouchersChangeTheStock()
        {
            SeedStock();
            var list = Resolve<LossOverViewModel>();
            list.Refresh();
            list.AddLossOverCommand.Execute(null);
            // AddLossOverCommand prepares this editor, and its save raises stock: G2 in CK01 goes
            // from 30 to 35.
            var overflow = Resolve<LossOverDetailViewModel>();
            overflow.CuttentGoods = overflow.LossOverDetailList[0];
            overflow.OkCommand.Execute(overflow.TwGoodsList.First(g => g._goods_code == "G2"));
            overflow.CuttentGoods._num = 5;
            overflow.SaveCommand.Execute(null);
            Assert.Equal(35, StockOf("CK01", "G2"));

            list.AddOverCommand.Execute(null);
            // AddOverCommand prepares this other editor, whose save lowers stock: 35 minus 8
            // leaves 27.
            var loss = Resolve<OverDeatilViewModel>();
            loss.CuttentGoods = loss.LossOverDetailList[0];
            loss.OkCommand.Execute(loss.TwGoodsList.First(g => g._goods_code == "G2"));
            loss.CuttentGoods._num = 8;
            loss.SaveCommand.Execute(null);
            Assert.Equal(27, StockOf("CK01", "G2"));

            Assert.Equal(2, list.LossOverSerialNoList.Count);
            // Both vouchers are listed; selecting the one with _voucher_type 2, the loss, loads
            // its single line of 8 G2.
            list.LossOverSerialNo = list.LossOverSerialNoList.Single(v => v._voucher_type == 2);
            Assert.Equal(8, list.LossOverDetailList.Single()._num);
            Assert.Equal("矿泉水", list.LossOverDetailList.Single().GoodsName);
        }

        [Fact]
        public void StockOutIsSavedAndListedByWarehouse()
        {
            SeedStock();
            var list = Resolve<CheckStoreViewModel>();
            list.Refresh();
            list.AddCommand.Execute(null);
            var editor = Resolve<CheckStoreDeatilVm>();
            editor.CuttentGoods = editor.CheckStoreDetailList[0];
            // Here the goods are chosen by calling SelectGoods directly rather than through a
            // picker command.
            editor.SelectGoods(editor.TwGoodsList.First(g => g._goods_code == "G1"));
            editor.CuttentGoods._num = 3;
            // The line total is quantity times the goods' reference price: 3 × 3 = 9.
            Assert.Equal(9, editor.CuttentGoods.TotalMoney);
            editor.SaveCommand.Execute(null);
            // Saving the stock-out takes 3 from CK01's 100 G1, leaving 97.
            Assert.Equal(97, StockOf("CK01", "G1"));

            list.SelectTwWarehouse = list.TwWarehouses.First(w => w._warehouse_code == "CK02");
            // The voucher list follows the selected warehouse: CK02 shows none, CK01 shows the one
            // just saved.
            Assert.Empty(list.CheckOutList);
            list.SelectTwWarehouse = list.TwWarehouses.First(w => w._warehouse_code == "CK01");
            list.SelectCheckOutSerialNo = list.CheckOutList.Single();
            // Stock-out codes are generated with the prefix "WCKD".
            Assert.StartsWith("WCKD", list.SelectCheckOutSerialNo.OutCode);
            Assert.Equal(3, list.CheckStoreDetailList.Single()._num);
        }

        [Fact]
        public void PurchasesAndReturnsAreListed()
        {
            // Types 1 and 2 in different warehouses are both expected in the unfiltered list, in
            // the order they were added.
            Store.GoodsIns.Add(new TWGoodsIn { _in_code = "R1", _in_type = 1, _warehouse_code = "CK01", _money = 120 });
            Store.GoodsIns.Add(new TWGoodsIn { _in_code = "R2", _in_type = 2, _warehouse_code = "CK02", _money = 30 });
            var vm = Resolve<PutInStockViewModel>();
            vm.Refresh();
            Assert.Equal(new[] { "R1", "R2" }, vm.GoodsInList.Select(g => g._in_code));
        }

        [Fact]
        public void WarehouseIsAddedPausedAndEdited()
        {
            var vm = Resolve<WarehouseMaintenanceViewModel>();
            // Adds through the service client directly; the screen only sees the new warehouse
            // after Refresh.
            Assert.True(WareHouseConnect.UpdateorAddWWarehouse(new TWWarehouse { _warehouse_code = "CK09", _warehouse_title = "新仓库" }));
            vm.Refresh();
            TWWarehouse added = vm.WarehouseList.Single();
            // A new warehouse starts active (_stop 0), and the stop command sets it to 1 and
            // reloads the list.
            Assert.Equal(0, added._stop);
            vm.ExcuteStopCommand(added);
            Assert.Equal(1, vm.WarehouseList.Single()._stop);
            // The same search call, with "1" as its argument, finds nothing once the only
            // warehouse is paused.
            Assert.Empty(WareHouseConnect.SearchWWarehouse(new TWWarehouse(), "1"));
            // The edit is made on a copy, so the list row is unchanged until the save and the next
            // refresh.
            TWWarehouse edited = vm.WarehouseList.Single().CopyTo<TWWarehouse>();
            edited._warehouse_title = "改名仓库";
            Assert.True(WareHouseConnect.UpdateorAddWWarehouse(edited));
            vm.Refresh();
            Assert.Equal("改名仓库", vm.WarehouseList.Single()._warehouse_title);
        }

        [Fact]
        public void CategoriesAndGoodsAreMaintained()
        {
            SeedStock();
            var vm = Resolve<ProductMaintenanceViewModel>();
            vm.Refresh();
            // The seeded category WFL001 is the single root of the tree.
            WGoodsCategory root = vm.outputList.Single();
            // The new child is placed at index 0 of the root's children and only reaches the store
            // when saved.
            vm.AddTreeViewItemHandle(root);
            WGoodsCategory added = root.TwGoodsCategories[0];
            added._cate_title = "零食";
            vm.SaveTreeViewItemHandle(added);
            Assert.NotNull(added._id);
            // The first save gives the category an id, a generated code starting "WFL" and a
            // stored first-letter code taken from its title, "LS".
            Assert.StartsWith("WFL", added._cate_code);
            Assert.Equal("LS", Store.Categories.Single(c => c._id == added._id)._first_letter);

            // UpdateTreeViewItemHandle puts the saved node back into edit mode, and saving again
            // renames the existing row instead of adding another.
            vm.UpdateTreeViewItemHandle(added);
            added._cate_title = "糖果";
            vm.SaveTreeViewItemHandle(added);
            Assert.Equal("糖果", Store.Categories.Single(c => c._id == added._id)._cate_title);

            vm.AddTreeViewItemHandle(root);
            root.TwGoodsCategories[0]._cate_title = "糖果";
            vm.SaveTreeViewItemHandle(root.TwGoodsCategories[0]);
            // A second child with a title already in use is refused with a message, and the store
            // keeps its two categories, the seeded one and the one added here.
            Assert.Equal("该类别已存在", Messages.Last());
            Assert.Equal(2, Store.Categories.Count);
            // The refused node stays visible in edit mode; cancelling removes it, so the saved
            // category is back at index 0.
            Assert.True(root.TwGoodsCategories[0].IsVisibility);
            vm.CancelTreeViewItemHandle(root.TwGoodsCategories[0]);
            Assert.Same(added, root.TwGoodsCategories[0]);

            // Stopping a goods item sets its _stop to 1 in the reloaded list.
            vm.ExcuteStopCommand(vm.GoodsesList.First(g => g._goods_code == "G1"));
            Assert.Equal(1, vm.GoodsesList.First(g => g._goods_code == "G1")._stop);

            // The selected tree node decides which category the new product is saved under.
            added.IsSelected = true;
            var addProduct = Resolve<AddProductViewModel>();
            addProduct.Goods._goods_title = "巧克力";
            addProduct.Goods._unit = "盒";
            addProduct.SaveCommand.Execute(null);
            // After the save the goods list shows only the selected category, which holds just the
            // new product, with the spelling code "QKL" made from its title.
            WGoods goods = vm.GoodsesList.Single();
            Assert.Equal("巧克力", goods._goods_title);
            Assert.Equal("QKL", goods._spell);
            Assert.Equal(added._cate_code, goods._cate_code);
        }

        [Fact]
        public void AccountIsEditedAddedPausedAndRefusedTwice()
        {
            Store.BankAccounts.Add(new THBankAccount { _id = 1, _bank_code = "ZH00", _account_name = "收银", _state = 1 });
            // Ids from 2 onward are free, because the seeded account already has id 1.
            Store.NextId = 2;
            var accounts = Resolve<AccountMaintenanceViewModel>();
            // The form is resolved before the list's commands run, and the list's edit and add
            // commands fill this same shared form instance.
            var form = Resolve<AddBankAccountViewModel>();
            bool closed = false;
            accounts.NotfityCloseWindowEvent += (sender, e) => closed = true;
            accounts.Refresh();
            accounts.EditCommand.Execute(accounts.HBankAccountList.Single());
            form._account_name = "收银现金";
            form.SaveCommand.Execute(null);
            Assert.True(closed);
            Assert.Equal("收银现金", accounts.HBankAccountList.Single()._account_name);
            // Editing renames the account but keeps its code.
            Assert.Equal("ZH00", Store.BankAccounts.Single()._bank_code);

            accounts.AddCommand.Execute(null);
            form.Code = "ZH01";
            form._account_name = "前台现金";
            // With AccountMoneyType set, saving also writes an opening balance row for the
            // account's code: Price 500 lands in UnitAccounts.
            form.AccountMoneyType = true;
            form.Price = 500;
            form.SaveCommand.Execute(null);
            THBankAccount account = accounts.HBankAccountList.Single(a => a._bank_code == "ZH01");
            Assert.Equal("前台现金", account._account_name);
            Assert.Equal(500, Store.UnitAccounts.Single(u => u._supplier_code == "ZH01")._price);

            accounts.StopCommand.Execute(account);
            account = accounts.HBankAccountList.Single(a => a._bank_code == "ZH01");
            // The stop command sets _state to 0; DelCommand then leaves the stored row with _state
            // 1 instead of removing it.
            Assert.Equal(0, account._state);
            accounts.DelCommand.Execute(account);
            Assert.Equal(1, Store.BankAccounts.Single(a => a._bank_code == "ZH01")._state);

            accounts.AddCommand.Execute(null);
            form.Code = "ZH02";
            form._account_name = "备用金";
            form.SaveCommand.Execute(null);
            accounts.AddCommand.Execute(null);
            // No new code is set this time, and saving is refused with "已存在", so the store keeps
            // three accounts: the seeded one, ZH01 and ZH02.
            form._account_name = "另一个";
            form.SaveCommand.Execute(null);
            Assert.Equal("已存在", form.ErrorTip);
            Assert.Equal(3, Store.BankAccounts.Count);
        }

        [Fact]
        public void SuppliersAreListed()
        {
            Store.Suppliers.Add(new TWSupplier { _supplier_code = "S1", _supplier_title = "甲", _stop = 0 });
            Store.Suppliers.Add(new TWSupplier { _supplier_code = "S2", _supplier_title = "乙", _stop = -1 });
            var vm = Resolve<SupplierMaintenanceViewModel>();
            vm.Refresh();
            // Only suppliers with _stop 0 are listed; the one with _stop -1 is left out.
            Assert.Equal("甲", vm.SupplierList.Single()._supplier_title);
        }

        [Fact]
        public void SalesAndProfitByWarehouseAndDates()
        {
            SeedStock();
            Store.Sales.Add(new TWSale { _warehouse_code = "CK01", _sale_time = new DateTime(2026, 3, 1), _sale_num = 2, _sale_price = 5, _cost_price = 3 });
            Store.Sales.Add(new TWSale { _warehouse_code = "CK01", _sale_time = new DateTime(2026, 5, 1), _sale_num = 1, _sale_price = 9, _cost_price = 4 });
            Store.Sales.Add(new TWSale { _warehouse_code = "CK02", _sale_time = new DateTime(2026, 3, 2), _sale_num = 1, _sale_price = 7, _cost_price = 1 });
            var sales = Resolve<SalesStatisticsReportVm>();
            sales.Refresh();
            // The sales report's Refresh lists all three sales with no warehouse or date filter.
            Assert.Equal(3, sales.WSaleList.Count);

            var profit = Resolve<ProfitStatisticsReportVm>();
            var raised = new System.Collections.Generic.List<string>();
            profit.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            profit.Refresh();
            // Refresh raises change notifications for the warehouse list and the selected
            // warehouse.
            Assert.Contains("WarehouseList", raised);
            Assert.Contains("SelectTwWarehouse", raised);
            profit.SelectTwWarehouse = profit.WarehouseList.First(w => w._warehouse_code == "CK01");
            profit.Chooserq._where_begintime = new DateTime(2026, 2, 1);
            profit.Chooserq._where_endtime = new DateTime(2026, 4, 1);
            profit.SearchCommand.Execute(null);
            WSale sale = profit.WSaleList.Single();
            // Only CK01's 1 March sale falls in February to April: 2 × 5 = 10 sold, 2 × (5 − 3) =
            // 4 profit.
            Assert.Equal(10, sale.SaleMoney);
            Assert.Equal(4, sale.Profit);
            profit.Chooserq._where_endtime = null;
            profit.SearchCommand.Execute(null);
            // A null end date drops the upper bound, adding CK01's May sale.
            Assert.Equal(2, profit.WSaleList.Count);
        }

        [Fact]
        public void LowStockReportListsLinesBelowTheAlarmLevel()
        {
            SeedStock();
            var vm = Resolve<InventoryWarningReportViewModel>();
            vm.Refresh();
            // Lines whose stock is below the goods' alarm level: CK01 G2 has 30 < 50 and CK02 G1
            // has 10 < 20, while CK01 G1's 100 is above 20.
            Assert.Equal(new[] { "CK01 G2", "CK02 G1" }, vm.TwGoodsStores.Select(s => s._warehouse_code + " " + s._goods_code).OrderBy(s => s));
        }

        [Fact]
        public void PayablesBySupplierAndDates()
        {
            Store.Suppliers.Add(new TWSupplier { _supplier_code = "S1", _supplier_title = "甲", _stop = 0 });
            Store.Suppliers.Add(new TWSupplier { _supplier_code = "S2", _supplier_title = "乙", _stop = 0 });
            Store.UnitAccounts.Add(new TWUnitAccount { _supplier_code = "S1", _price = 100, _create_time = new DateTime(2026, 3, 1) });
            Store.UnitAccounts.Add(new TWUnitAccount { _supplier_code = "S1", _price = 50, _create_time = new DateTime(2026, 3, 5) });
            Store.UnitAccounts.Add(new TWUnitAccount { _supplier_code = "S1", _price = 70, _create_time = new DateTime(2026, 6, 1) });
            var vm = Resolve<OutstandingPayablesReportVm>();
            var raised = new System.Collections.Generic.List<string>();
            vm.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            vm.Refresh();
            Assert.Contains("WSupplierList", raised);
            Assert.Contains("SelectTwWSupplier", raised);
            // Before any search there is one payable row for each of the two suppliers.
            Assert.Equal(2, vm.WopayList.Count);
            vm.SelectTwWSupplier = vm.WSupplierList.First(s => s._supplier_code == "S1");
            vm.Chooserq._where_begintime = new DateTime(2026, 2, 1);
            vm.Chooserq._where_endtime = new DateTime(2026, 4, 1);
            vm.SearchCommand.Execute(null);
            // From February to April, S1's 100 and 50 add up to 150.
            Assert.Equal(150, vm.WopayList.Single()._arrears);
            vm.Chooserq._where_endtime = null;
            vm.SearchCommand.Execute(null);
            // With no end date the June 70 is included: 220.
            Assert.Equal(220, vm.WopayList.Single()._arrears);
            vm.Chooserq._where_begintime = null;
            vm.Chooserq._where_endtime = new DateTime(2026, 3, 2);
            vm.SearchCommand.Execute(null);
            // With no start date and an end of 2 March, only the 100 of 1 March counts.
            Assert.Equal(100, vm.WopayList.Single()._arrears);
        }
    }
}
