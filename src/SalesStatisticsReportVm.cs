namespace Depot.ViewModels
{
    /// <summary>
    /// The sales report: the same sales query as the profit report, shown with sale amounts.
    /// </summary>
    public class SalesStatisticsReportVm : ProfitStatisticsReportVm
    {
        public SalesStatisticsReportVm()
        {
            DisPlayName = "销售统计报告";
        }
    }
}
