namespace CaltaFen.ROL.Client.Query
{
    /// <summary>
    /// 查询窗口的功能类型(QueryForm.FunType)
    /// </summary>
    public static class QueryFunctionList
    {
        /// <summary>
        /// 通用基础资料表录入（CttSIUserControl）打开的查询
        /// </summary>
        public const int BJHZFun = 6; // value chosen here: FunType 0-5 are taken (select, query setting, 本表, view/Xls, Bi, XlsWeb)
    }
}
