/*
 * Holds business configuration entries, each keyed by business category, task and config key.
 * BusinessConfig<T> carries a typed Config value, its string form, and pluggable serialize and
 * validate delegates. BusinessConfigIOProxy holds the same keys with only the string form. Each
 * type copies its key and descriptive fields from another instance of the same type through
 * CopyFrom.
 */
namespace CaltaFen.ROL.Definitions.BusinessConfig
{
    /// <summary>
    /// 业务配置项定义
    /// </summary>
    public class BusinessConfig<T> : BaseDefine
    {
        /// <summary>
        /// Both constructors only chain to BaseDefine, so ID starts at 0 and every string property
        /// starts as null until set.
        /// </summary>
        public BusinessConfig()
            : base()
        { }

        /// <summary>
        /// 业务类别标识
        /// </summary>
        public string BusinessCategory
        {
            get;
            set;
        }

        /// <summary>
        /// 任务标识
        /// </summary>
        public int TaskID
        {
            get;
            set;
        }

        /// <summary>
        /// 配置项标识
        /// </summary>
        public string ConfigKey
        {
            get;
            set;
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Desc
        {
            get;
            set;
        }


        /// <summary>
        /// 配置项
        /// </summary>
        public T Config
        {
            get;
            set;
        }

        /// <summary>
        /// 配置项字符串
        /// </summary>
        internal string ConfigString
        {
            // This property is internal, so only this assembly can read or write the string form
            // of a typed entry; BusinessConfigIOProxy exposes the same value publicly.
            get;
            set;
        }

        /// <summary>
        /// 序列化委托方法
        /// </summary>
        public Serialize<T> SerializeDelegate
        {
            get;
            set;
        }

        /// <summary>
        /// 校验委托方法
        /// </summary>
        public Validate<T> ValidateDelegate
        {
            get;
            set;
        }

        /// <summary>
        /// 复制对象
        /// </summary>
        /// <param name="targetObj"></param>
        public void CopyFrom(BusinessConfig<T> targetObj)
        {
            // Order, SerializeDelegate and ValidateDelegate are not copied and keep this object's
            // values. Config is assigned directly, so for a reference type both objects end up
            // sharing one configuration object. A null targetObj throws NullReferenceException at
            // this first read.
            this.ID = targetObj.ID;
            this.Title = targetObj.Title;
            this.Desc = targetObj.Desc;
            this.ConfigString = targetObj.ConfigString;
            this.ConfigKey = targetObj.ConfigKey;
            this.BusinessCategory = targetObj.BusinessCategory;
            this.TaskID = targetObj.TaskID;
            this.Config = targetObj.Config;
        }
    }


    /// <summary>
    /// 业务配置项读写代理定义
    /// </summary>
    public class BusinessConfigIOProxy : BaseDefine
    {
        public BusinessConfigIOProxy()
            : base()
        { }

        /// <summary>
        /// 业务类别标识
        /// </summary>
        public string BusinessCategory
        {
            get;
            set;
        }

        /// <summary>
        /// 任务标识
        /// </summary>
        public int TaskID
        {
            get;
            set;
        }

        /// <summary>
        /// 配置项标识
        /// </summary>
        public string ConfigKey
        {
            get;
            set;
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Desc
        {
            get;
            set;
        }

        /// <summary>
        /// 配置项字符串
        /// </summary>
        public string ConfigString
        {
            get;
            set;
        }

        /// <summary>
        /// 复制对象
        /// </summary>
        /// <param name="targetObj"></param>
        public void CopyFrom(BusinessConfigIOProxy targetObj)
        {
            // As in BusinessConfig<T>.CopyFrom, Order keeps this object's value, and a null
            // targetObj throws NullReferenceException here.
            this.ID = targetObj.ID;
            this.Title = targetObj.Title;
            this.Desc = targetObj.Desc;
            this.ConfigString = targetObj.ConfigString;
            this.ConfigKey = targetObj.ConfigKey;
            this.BusinessCategory = targetObj.BusinessCategory;
            this.TaskID = targetObj.TaskID;
        }

    }
}
