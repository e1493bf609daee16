/*
 * Holds one synchronization control record as auto-properties, with no logic of its own. The
 * record carries the mode, type and direction of the sync, the servers involved, a propagation
 * mark and a version string. It is scoped by task, form, period and dimension, and also holds an
 * error control string, a publish-only flag and a sort sequence. Nothing validates or derives
 * values, so the rules in the property comments hold only if whoever fills the object keeps them.
 * A new instance starts with SynType and CtrlFileType at SynchType.UnKnow and SynDirection at
 * UnKown. SynScheme starts at 0, which no SynchMode member names.
 */
using CaltaFen.Nep;
using System.Data.Common;
using CaltaFen.Definitions;
using CaltaFen.Library;
using CaltaFen.Nep.Config;
using CaltaFen.Nep.Utility;
using CaltaFen.ROL.Definitions;
using CaltaFen.Data;
using CaltaFen.Framework.MessageLog;


namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 同步控制数据
    /// </summary>
    public class CFSCtrlData
    {
        /// <summary>
        /// 同步模式
        /// </summary>
        public SynchMode SynScheme
        {
            get;
            set;
        }
        /// <summary>
        /// 同步类型
        /// </summary>
        public SynchType SynType
        {
            get;
            set;
        }

        /// <summary>
        /// 同步方向
        /// </summary>
        public SynDirection SynDirection
        {
            get;
            set;
        }

        public DataDeal DataDeal
        {
            get;
            set;
        }
        /// <summary>
        /// 上下级部署服务器ID（作为同步方式）
        /// </summary>
        public int DeployServerId
        {
            get;
            set;
        }
        /// <summary>
        /// 被控同步服务器ID（作为主控方生成的数据中该字段必须是整数，不是服务器ID的时候为0）
        /// </summary>
        public int DestServerId
        {
            get;
            set;
        }
        /// <summary>
        /// 同步数据的服务器ID的向下传播标记（0x00表示不下发，0x10代表向下一层传播，0x20代表向下两层传播......）
        /// </summary>
        public int TransferMark
        {
            // A plain int with no checks; any layer-count encoding is applied by the code that
            // sets or reads it, not here.
            get;
            set;
        }

        /// <summary>
        /// 版本号（yyyyMMddhhmmssffff）
        /// </summary>
        public string VersionNo
        {
            get;
            set;
        }

        /// <summary>
        /// 任务ID
        ///  "0"：表示操作整个集团数据
        ///  表实体，1：表示实体数据
        /// </summary>
        public string TaskId
        {
            // Typed as string even though its documented values are numeric text such as "0"; a
            // new instance holds null, not "0".
            get;
            set;
        }


        /// <summary>
        /// 表ID
        /// 默认值：-1
        /// </summary>
        public string FormId
        {
            // A new instance holds null here, so any -1 default has to be assigned by whoever
            // builds the record.
            get;
            set;
        }

        /// <summary>
        /// 周期描述
        /// </summary>
        public string Period
        {
            get;
            set;
        }

        /// <summary>
        /// 维度值（单个维度）
        /// </summary>
        public string DimSqs
        {
            get;
            set;
        }
        /// <summary>
        /// 异常控制信息
        /// </summary>
        public string CtrlString
        {
            get;
            set;
        }
        /// <summary>
        /// 发布标记字段：如果值为“true”则代表这条记录是仅发布情况下生成的记录
        /// </summary>
        public bool PublishSign
        {
            get;
            set;
        }

        /// <summary>
        /// 主控文件类型
        /// </summary>
        public SynchType CtrlFileType
        {
            get;
            set;
        }
        /// <summary>
        /// 排序序号
        /// </summary>
        public int Sequence
        {
            // Nothing in this class orders records by this value; it is only stored.
            get;
            set;
        }
    } 
}
