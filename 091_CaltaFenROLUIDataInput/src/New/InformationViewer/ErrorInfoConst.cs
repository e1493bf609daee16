namespace CaltaFen.ROL.UI.DataInput.New.InformationViewer
{
    /// <summary>
    /// Action and Provider keys shared by the view and ErrorInfoModel. A value changed here must
    /// match on both sides.
    /// </summary>
    public class ErrorInfoConst
    {
        /// <summary>
        /// 类型名
        /// </summary>
        public const string ModelType = "ModelTErrorInfoCtrl";
        /// <summary>
        /// 模型名
        /// </summary>
        public const string ModelName = "ModelNErrorInfoCtrl";

        #region Action定义
        /// <summary>
        /// 获取单元格表达式信息
        /// </summary>
        public const string ActionGetExpressionInfo = "GetExpressionInfo";
        #endregion

        #region Provider定义
        /// <summary>
       /// 任务
       /// </summary>
       public const string TaskId = "TaskId";
       /// <summary>
       /// 表id
       /// </summary>
       public const string FormId = "FormId";
       /// <summary>
       /// 表达式
       /// </summary>
       public const string Expression = "Expression";
       /// <summary>
       /// 位置
       /// </summary>
       public const string Index = "Index";
       /// <summary>
       /// 数据链接信息，Key值为表Id，Value为链接Id列表。
       /// </summary>
        public const string DataLinks = "DataLinks";
       /// <summary>
       /// 出错信息
       /// </summary>
       public const string AlertMessage = "AlertMessage";
        #endregion
    }
}
