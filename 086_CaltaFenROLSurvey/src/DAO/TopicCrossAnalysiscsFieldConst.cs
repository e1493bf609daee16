namespace CaltaFen.ROL.Survey.DAO
{
  /// <summary>
  /// Column names, the parameter mark and sequence keywords shared by the cross-analysis queries.
  /// </summary>
  internal class TopicCrossAnalysiscsFieldConst
  {
        /// <summary>
        /// 系统表语句前辍
        /// </summary>
        public const string PRE_SYS_TABLE = "SYS_";

        /// <summary>
        /// 设计时表前辍
        /// </summary>
        public const string PRE_DESIGN_TIME = "DES_";

        /// <summary>
        /// 参数化查询标记
        /// </summary>
        public const string SQL_PARAM_MARK = ":";

        /// <summary>
        /// 序列 nextval
        /// </summary>
        public const string Seq_Sys_NextVal = "nextval";

        /// <summary>
        /// 序列 currval
        /// </summary>
        public const string Seq_Sys_CurrVal = "currval";

        /// <summary>
        /// dual 表
        /// </summary>
        public const string Seq_Sys_Dual = "dual";

     #region table
     /// <summary>
     /// 设计时表
     /// </summary>
     public const string Table_Name_Define = "";
     #endregion

     #region field

     /// <summary>
    /// 单位代码    
    /// </summary>
     public const string DWZDM = "DWZDM";

     /// <summary>
     /// Sq = Sq
     /// </summary>
     public const string SQ = "SQ";

     /// <summary>
     /// Topic = Topic
     /// </summary>
     public const string TOPIC = "TOPIC";

     /// <summary>
     /// 自变量题目
     /// </summary>
     public const string INDEPENDENT = "INDEPENDENT";

     /// <summary>
     /// 因变量题目
     /// </summary>
     public const string DEPENDENT = "DEPENDENT";

     /// <summary>
     /// Wd = Wd
     /// </summary>
     public const string WD = "WD";

     /// <summary>
     /// 定义为整数类型
     /// </summary>
     public const string FDINT = "FDINT";
     #endregion 
  }
}
