using System.Windows;
using Common;
using Model;
using Model.WWarehouseService;

namespace Depot.ChildWindow
{
    /// <summary>
    /// Adds a warehouse (one with no _id) or edits one; the form works on a copy, so Cancel leaves
    /// the row as it was.
    /// </summary>
    public partial class AddWareHouseWindow
    {
        public AddWareHouseWindow(TWWarehouse warehouse)
        {
            InitializeComponent();
            DataContext = warehouse.CopyTo<TWWarehouse>();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            var warehouse = (TWWarehouse)DataContext;
            if (string.IsNullOrWhiteSpace(warehouse._warehouse_code) || string.IsNullOrWhiteSpace(warehouse._warehouse_title))
            {
                TxtError.Text = "请输入仓库编码和名称";
                return;
            }
            if (!WareHouseConnect.UpdateorAddWWarehouse(warehouse))
            {
                TxtError.Text = "保存失败";
                return;
            }
            CustomShowMessage.ShowMessage(null, new EventHandlerArgs { Message = Constants.SUCCESS });
            DialogResult = true;
        }
    }
}
