using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Core.Client
{
    /// <summary>
    /// 请求/应答中的一个模型实例：模型类型、实例名与数据提供器的值。
    /// </summary>
    [Serializable]
    public class Model
    {
        /// <summary>模型类型（引擎据此创建模型）。</summary>
        public String ModelId { get; set; }

        /// <summary>模型实例名。</summary>
        public String Name { get; set; }

        /// <summary>数据提供器类型。</summary>
        public String ProviderId { get; set; }

        /// <summary>数据提供器的值。</summary>
        public Dictionary<String, Object> Provider { get; set; }

        /// <summary>false 表示模型第一次加载。</summary>
        public Boolean IsPostBack { get; set; }

        /// <summary>应答中的模型状态："not found"、"not found provider" 或空。</summary>
        public String State { get; set; }
    }
}
