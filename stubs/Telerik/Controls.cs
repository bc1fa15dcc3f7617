// Replacement for the Telerik controls Depot's views use (RadButton, RadGridView and two grid column
// types), as plain WPF controls under Telerik's XAML namespace.
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.GridView")]

namespace Telerik.Windows.Controls
{
    public class RadButton : Button
    {
    }

    /// <summary>
    /// A DataGrid; it has no group panel, so ShowGroupPanel is only kept.
    /// </summary>
    public class RadGridView : DataGrid
    {
        public bool ShowGroupPanel { get; set; }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>
    /// A column whose cells show CellTemplate.
    /// </summary>
    public class GridViewColumn : DataGridTemplateColumn
    {
    }

    /// <summary>
    /// A text column bound through DataMemberBinding.
    /// </summary>
    public class GridViewDataColumn : DataGridTextColumn
    {
        public BindingBase DataMemberBinding
        {
            get { return Binding; }
            set { Binding = value; }
        }
    }
}
