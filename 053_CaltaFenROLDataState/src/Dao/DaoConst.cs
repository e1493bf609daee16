using System;

namespace CaltaFen.ROL.DataState.Dao
{
    /// <summary>
    /// 数据状态Dao常量类
    /// </summary>
    class DaoConst
    {
        #region 数据状态记录表

        /// <summary>
        /// 表名
        /// </summary>
        internal const string TN_DATASTATERECORD = "SYS_DATASTATERECORD";

        /// <summary>
        /// 主键
        /// </summary>
        internal const string FN_DSR_ID = "DSR_ID";

        // 操作用户ID
        internal const string FN_DSR_USERID = "DSR_USERID";

        /// <summary>
        /// 任务节点ID
        /// </summary>
        internal const string FN_DSR_TASKID = "DSR_TASKID";

        /// <summary>
        /// 时间段编码
        /// </summary>
        internal const string FN_DSR_PERIOD = "DSR_PERIOD";

        /// <summary>
        /// 数据领域编码
        /// </summary>
        internal const string FN_DSR_DATAAREACODE = "DSR_DATAAREA";

        /// <summary>
        /// 实体键
        /// </summary>
        internal const string FN_DSR_ENTITYKEY = "DSR_ENTITYKEY";

        /// <summary>
        /// 表单ID
        /// </summary>
        internal const string FN_DSR_FORMID = "DSR_FORMID";

        /// <summary>
        /// 数据状态
        /// </summary>
        internal const string FN_DSR_DATASTATE = "DSR_DATASTATE";

        /// <summary>
        /// 操作说明
        /// </summary>
        internal const string FN_DSR_COMMENT = "DSR_COMMENT";

        /// <summary>
        /// 操作时间
        /// </summary>
        internal const string FN_DSR_OPERATETIME = "DSR_OPERATETIME";


        /// <summary>
        /// 校核状态
        /// </summary>
        internal const string FN_DSR_CHECKSTATE = "DSR_CHECKSTATE";

        /// <summary>
        /// 分组标记
        /// </summary>
        internal const string FN_DSR_GROUPTAG = "DSR_GROUPTAG";

        #endregion

        #region 数据状态表

        /// <summary>
        /// 表名
        /// </summary>
        internal const string TN_DATASTATE = "SYS_DATASTATE";

        /// <summary>
        /// 任务节点ID
        /// </summary>
        internal const string FN_DS_TASKID = "DS_TASKID";

        /// <summary>
        /// 时间段编码
        /// </summary>
        internal const string FN_DS_PERIOD = "DS_PERIOD";

        /// <summary>
        /// 数据领域编码
        /// </summary>
        internal const string FN_DS_DATAAREACODE = "DS_DATAAREA";

        /// <summary>
        /// 实体键
        /// </summary>
        internal const string FN_DS_ENTITYKEY = "DS_ENTITYKEY";

        /// <summary>
        /// 表单ID
        /// </summary>
        internal const string FN_DS_FORMID = "DS_FORMID";

        /// <summary>
        /// 数据状态
        /// </summary>
        internal const string FN_DS_DATASTATE = "DS_DATASTATE";

        /// <summary>
        /// 主键
        /// </summary>
        internal const string FN_DS_ID = "DSR_ID";

        #endregion

        #region 数据状态附加信息表

        /// <summary>
        /// 表名
        /// </summary>
        internal const string TN_DATASTATEINFORMATION = "SYS_DATASTATEINFORMATION";

        /// <summary>
        /// 任务节点ID
        /// </summary>
        internal const string FN_DSI_TASKID = "DSI_TASKID";

        /// <summary>
        /// 时间段编码
        /// </summary>
        internal const string FN_DSI_PERIOD = "DSI_PERIOD";

        /// <summary>
        /// 数据领域编码
        /// </summary>
        internal const string FN_DSI_DATAAREACODE = "DSI_DATAAREA";

        /// <summary>
        /// 实体键
        /// </summary>
        internal const string FN_DSI_ENTITYKEY = "DSI_ENTITYKEY";

        /// <summary>
        /// 表单ID
        /// </summary>
        internal const string FN_DSI_FORMID = "DSI_FORMID";

        /// <summary>
        /// 信息类型
        /// </summary>
        internal const string FN_DSI_INFORMATIONTYPE = "DSI_INFORMATIONTYPE";

        /// <summary>
        /// 信息
        /// </summary>
        internal const string FN_DSI_INFORMATION = "DSI_INFORMATION";

        #endregion

        #region SQL参数

        /// <summary>
        /// 参数前缀
        /// </summary>
        internal const string PN_PERFIX = "PNFIX";

        /// <summary>
        /// 参数名：TaskID
        /// </summary>
        internal const string PN_TASKID = PN_PERFIX + "TASKID";

        /// <summary>
        /// 参数名：时间段
        /// </summary>
        internal const string PN_PERIOD = PN_PERFIX + "PERIOD";

        /// <summary>
        /// 参数名：DataAreaCode
        /// </summary>
        internal const string PN_DATAAREACODE = PN_PERFIX + "DATAAREACODE";

        /// <summary>
        /// 参数名：EntityKey
        /// </summary>
        internal const string PN_ENTITYKEY = PN_PERFIX + "ENTITYKEY";

        /// <summary>
        /// 参数名：FormId
        /// </summary>
        internal const string PN_FORMID = PN_PERFIX + "FORMID";

        /// <summary>
        /// 参数名：UserId
        /// </summary>
        internal const string PN_USERID = PN_PERFIX + "USERID";

        /// <summary>
        /// 参数名：DataState
        /// </summary>
        internal const string PN_DATASTATE = PN_PERFIX + "DATASTATE";

        /// <summary>
        /// 操作说明
        /// </summary>
        internal const string PN_COMMENT = PN_PERFIX + "COMMENT";

        /// <summary>
        /// 操作时间
        /// </summary>
        internal const string PN_OPERATETIME = PN_PERFIX + "OPERATETIME";

        /// <summary>
        /// 参数名:CheckState
        /// </summary>
        internal const string PN_CHECKSTATE = PN_PERFIX + "CHECKSTATE";

        /// <summary>
        /// 参数名：分组标记
        /// </summary>
        internal const string PN_GROUPTAG = PN_PERFIX + "GROUPTAG";

        /// <summary>
        /// 参数名：信息类型
        /// </summary>
        internal const string PN_INFORMTIONTYPE = PN_PERFIX + "INFORMTIONTYPE";

        /// <summary>
        /// 参数名：信息
        /// </summary>
        internal const string PN_INFORMTION = PN_PERFIX + "INFORMTION";

        /// <summary>
        /// 全部
        /// </summary>
        internal const string AllVALUE = null;

        #endregion

        /// <summary>
        /// 一次性查询SQL语句中Where语句可包含的查询项目的最大数量
        /// </summary>
        internal const int SqlItemMax = 1;

        /// <summary>
        /// 临时表前缀
        /// </summary>
        internal const String TMP_TABLE_PREFIX = "TMP__";
    }
}
