using CaltaFen.Nep;
using System;
using System.Collections.Generic;
using com.miletra.expression;
using com.miletra.expression.common;

namespace CaltaFen.ROL.ScriptBase
{
    /// <summary>
    /// 通用脚本处理基类
    /// </summary>
    [Serializable]
    public class ScriptBaseClass
    {
        /// <summary>
        /// 上下文信息
        /// </summary>
        public NameValueSet MasterKeys { get; set; }

        /// <summary>
        /// 执行标识
        /// </summary>
        public string ExecuteIdentifier { get; set; }
        /// <summary>
        /// 存在关联条件的基础数据集合
        /// </summary>
        public NameValueSet GlobalMasterKeys { get; set; }
        /// <summary>
        /// 任务编号
        /// </summary>
        public int Taskid { get; set; }
        /// <summary>
        /// 执行文件标记
        /// DataAreaCode=template:formId:行标记  向数值映射文件中插入数据
        /// DataAreaCode=MASTER:公式编号:MASTER  向设置关系表中插入数据
        /// </summary>
        public string DataAreaCode { get; set; }

        /// <summary>
        /// 每一次处理时的起始数据行边界
        /// </summary>
        public int QueryRowStart { get; set; }

        /// <summary>
        /// 参数信息 仅通用化节点脚本模式 使用
        /// </summary>
        public IContext Context { get; set; }

        /// <summary>
        /// 上下文实体信息
        /// </summary>
        public INameValueProvider CurrentDimValues { get; set; }

        /// <summary>
        /// 用于处理时需要使用公式中读取和写入的字段数据
        /// </summary>
        private HashSet<int> _ReadFieldUids = new HashSet<int>();
        /// <summary>
        /// Both sets are created once per instance and never replaced; the read-only properties
        /// hand out these same sets, so callers record field uids by adding to them and never see
        /// null.
        /// </summary>
        private HashSet<int> _WriteFieldUids = new HashSet<int>();


        public ScriptBaseClass()
        {
            // Unless a derived script overrides ToString, this gives the runtime type's full name,
            // so every instance of one script type shares the same identifier until a caller
            // assigns a distinct one.
            ExecuteIdentifier = this.ToString();
        }
        /// <summary>
        /// 公式脚本读取的字段集合
        /// </summary>
        public HashSet<int> ReadFieldUids { get { return _ReadFieldUids; } }
        /// <summary>
        /// 公式脚本写入的字段集合
        /// </summary>
        public HashSet<int> WriteFieldUids { get { return _WriteFieldUids; } }
    }
}
