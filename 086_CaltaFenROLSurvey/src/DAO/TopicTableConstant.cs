/*
 * Defines, as compile-time constants, the table names, column names, sequence names and SQL
 * keywords used by the survey DAO classes, together with Chinese error and field labels.
 * TopicTableProvider builds physical table names from the prefixes plus the Table_Name constants.
 * It also builds sequence queries from the SEQ names and the nextval/dual keywords. The TPGP
 * constants are the TopicGroup columns that TopicGroupDaoHelper puts into SQL text and parameters.
 * The server code and update time columns have the same physical names ("SERVERCODE",
 * "UPDATETIME") in all three tables.
 */
namespace CaltaFen.ROL.Survey.DAO
{
    /// <summary>
    /// 表结构定义中，常用表的字段名称, 统一放在这里。用到的地方，就包含进来就可以了。
    /// </summary>
    public class TopicTableFieldConst
    {
        /// <summary>
        /// TopicTableProvider puts this prefix in front of every logical table name, so
        /// Table_Name_TopicGroup becomes "SYS_TopicGroup".
        /// </summary>
        public const string PRE_SYS_TABLE = "SYS_";
        /// <summary>
        /// For design-time parameters, this prefix is added in front of the system prefix, giving
        /// for example "DES_SYS_TopicGroup".
        /// </summary>
        public const string PRE_DESIGN_TIME = "DES_";

        /// <summary>
        /// SQL参数标记
        /// </summary>
        public const string SQL_PARAM_MARK = ":";

        /// <summary>
        /// 表示SEQ的关键字
        /// </summary>
        public const string Seq_Sys_NextVal = "nextval";
        /// <summary>
        /// Together with Seq_Sys_NextVal, this is the Oracle-style sequence syntax
        /// "sequence.nextval" selected from the "dual" table.
        /// </summary>
        public const string Seq_Sys_CurrVal = "currval";
        /// <summary>
        /// TopicTableProvider.GetSqlForNextSeq uses this as the FROM target of the one-row query
        /// that advances a sequence.
        /// </summary>
        public const string Seq_Sys_Dual = "dual";


        #region 题目分组
        /// <summary>
        /// 题目分组相关的 系列号 表名
        /// </summary>
        public const string SEQ_TOPICGROUP = "SEQ_TOPICGROUP ";

        /// <summary>
        /// TopicTableProvider uses this one sequence for both the pt_Topic and the pt_TopicDefine
        /// table types.
        /// </summary>
        public const string SEQ_TOPIC = "SEQ_TOPIC";
        #endregion 题目分组

        #region TopicGroup
        /// <summary>
        /// TopicGroup 表名
        /// </summary>
        public const string Table_Name_TopicGroup = "TopicGroup";

        /// <summary>
        /// TopicGroup 表字段 - 主键
        /// </summary>
        public const string TPGP_ID = "tpgp_id";
        /// <summary>
        /// TopicGroup 表字段 - 排序值
        /// </summary>
        public const string TPGP_ORDER = "tpgp_order";
        /// <summary>
        /// TopicGroup 表字段 - 标题
        /// </summary>
        public const string TPGP_TITLE = "tpgp_title";
        /// <summary>
        /// TopicGroup 表字段 - 描述信息
        /// </summary>
        public const string TPGP_DESC = "tpgp_desc";
        /// <summary>
        /// TopicGroup 表字段 - 父分组IDD
        /// </summary>
        public const string TPGP_PARENTID = "tpgp_parentid";
        /// <summary>
        /// TopicGroup 表字段 - 服务器编码服务器编码
        /// </summary>
        public const string TPGP_SERVERCODE = "SERVERCODE";
        /// <summary>
        /// TopicGroup 表字段 - 修改时间
        /// </summary>
        public const string TPGP_UpdateTime = "UPDATETIME";

        #endregion TopicGroup

        #region TopicGroupLink
        /// <summary>
        /// TopicGroupLink 表名
        /// </summary>
        public const string Table_Name_TopicGroupLink = "TopicGroupLink";

        /// <summary>
        /// TopicGroupLink 表字段 - 题目ID
        /// </summary>
        public const string TPGL_TOPICID = "tpgl_topicid";
        /// <summary>
        /// TopicGroupLink 表字段 - 题目分组ID
        /// </summary>
        public const string TPGL_GROUPID = "tpgl_groupid";
        /// <summary>
        /// TopicGroupLink 表字段 - 服务器编码服务器编码
        /// </summary>
        public const string TPGL_SERVERCODE = "SERVERCODE";

        #endregion

        #region TopicDefine
        /// <summary>
        /// TopicDefine 表名
        /// </summary>
        public const string Table_Name_TopicDefine = "TopicDefine";

        /// <summary>
        /// TopicDefine 表字段 - 主键
        /// </summary>
        public const string TP_ID = "tp_id";
        /// <summary>
        /// TopicDefine 表字段 - 排序值
        /// </summary>
        public const string TP_ORDER = "tp_order";
        /// <summary>
        /// TopicDefine 表字段 - 标题
        /// </summary>
        public const string TP_TITLE = "tp_title";
        /// <summary>
        /// TopicDefine 表字段 - 描述信息
        /// </summary>
        public const string TP_DESC = "tp_desc";
        /// <summary>
        /// TopicDefine 表字段 - 服务器编码服务器编码
        /// </summary>
        public const string TP_SERVERCODE = "SERVERCODE";
        /// <summary>
        /// TopicDefine 表字段 - 修改时间
        /// </summary>
        public const string TP_UpdateTime = "UPDATETIME";

       
        /// <summary>
        /// TopicDefine 表字段 - 主题方式
        /// </summary>
        public const string TP_TOPICTYPE = "tp_topictype";
        /// <summary>
        /// TopicDefine 表字段 - 题目数据
        /// </summary>
        public const string TP_TOPICDATA = "tp_topicdata";
        /// <summary>
        /// TopicDefine 表字段 - 校验状态
        /// </summary>
        public const string TP_VERIFYSTATUS = "VERIFYSTATUS";

        #endregion
    }

    /// <summary>
    /// 表结构定义中，涉及到表名、字段名的常量定义
    /// </summary>
    public class TopicTableResConst
    {
        /// <summary>
        /// ER_TopicGroupCheck
        /// </summary>
        public const string ER_TopicGroupCheck = "题目分组检查错误";

        /// <summary>
        /// These are display labels for TopicGroup fields and are separate from the column names in
        /// TopicTableFieldConst.
        /// </summary>
        public const string TopicGroupTitle = "题目分组标题";
        public const string TopicGroupDescription = "题目分组描述信息";
        public const string TopicParentID = "上级分组主键";

        /// <summary>
        /// ER_TopicDefineCheck
        /// </summary>
        public const string ER_TopicDefineCheck = "题目信息检查错误";

        /// <summary>
        /// These are display labels for TopicDefine fields.
        /// </summary>
        public const string TopicDefineTitle = "题目标题";
        public const string TopicDefineDescription = "题目描述信息";
    }

}
