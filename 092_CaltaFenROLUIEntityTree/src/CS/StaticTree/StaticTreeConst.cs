namespace CaltaFen.ROL.UI.EntityTree.CS.StaticTree
{
    /// <summary>
    /// Provider keys and the action name for the static tree model; ModelStaticTree reads these
    /// same strings literally.
    /// </summary>
    public class StaticTreeConst
    {
        /// <summary>
        /// Model增加静态树实体ID参数
        /// </summary>
        public const string ProviderEntityID = "ProviderEntityID";
        /// <summary>
        /// Model增加静态树内容参数
        /// </summary>
        public const string ProviderValue = "ProviderValue";
        /// <summary>
        /// 实体静态树接受当前实体树实体时的Model名
        /// </summary>
        public const string ModelName = "ModelNStaticTree";
        /// <summary>
        /// 传递静态化实体参数
        /// </summary>
        public const string CurPeriod = "CurPeriod";
        /// <summary>
        /// 操作类型用来判断状态实体树还是配置实体树
        /// </summary>
        public const string Operation = "Operation";
        #region 协议名
        /// <summary>
        /// 取JavaScript协议
        /// </summary>
        public const string ActionGetJs = "GetJS";
        #endregion
    }
}
