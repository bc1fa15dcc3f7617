namespace Common
{
    public static class Constants
    {
        // Serial number prefixes: transfer, stock-out, loss/overflow, goods category, account.
        public const string WDP = "WDP";
        public const string WCKD = "WCKD";
        public const string WPD = "WPD";
        public const string WFL = "WFL";
        public const string ZHH = "ZHH";

        // Result codes the server returns; they are shown as messages too.
        public const string SUCCESS = "操作成功";
        public const string ERROR0 = "操作失败";
        public const string ERROR2 = "数据已存在";

        public const string SElECTWWAREHOUSE = "请选择仓库";
        public const string ISEXISTGOOD = "：该货品不存在";
        public const string TOOLTIPTITLE = "提示";
        public const string TOOLTIPDEL = "确定要删除吗？";
    }
}
