/*
 * Holds the settings of one model instance: its name, engine type, provider type and instance, the
 * models it references, and its load state. Because it derives from MarshalByRefObject, other
 * application domains reach an instance by reference rather than by copy. The Description
 * attributes feed property grids, where ProviderType is edited through ProviderTypeEditor.
 */
using System;
using System.Drawing.Design;
using CaltaFen.ROL.UI.Window.Design;
using System.ComponentModel;

namespace CaltaFen.ROL.UI.Window.Core
{
    /// <summary>
    ///模型定义，模型引擎的实例。
    /// </summary>
    public class ModelDefine : MarshalByRefObject
    {
        /// <summary>实例的唯一性名称。</summary>
        [Description("模型实例名")]
        public string Name
        {
            get;
            set;
        }
        /// <summary>实例的引擎模型类型名。</summary>
        [Description("模型类型")]
        public string ModelType
        {
            get;
            set;
        }
        /// <summary>数据提供器类型。</summary>
        [Description("数据提供器类型")]
        [Editor(typeof(ProviderTypeEditor), typeof(UITypeEditor))]
        public string ProviderType
        {
            get;
            set;
        }
        /// <summary>数据提供器，提供输入输出数据的源。</summary>
        [Description("数据提供器，提供输入输出数据的源。")]
        public IProvider Provider
        {
            get;
            set;
        }

        /// <summary>当前模型引用的其它模型名，用于控制模型的加载顺序，被引用的先加载。</summary>
        [Description("当前模型引用的其它模型名，用于控制模型加载顺序，被引用的先加载。")]
        public string[] References
        {
            // The entries are meant to match other instances' Name values, and nothing in this
            // class checks them.
            get;
            set;
        }

        /// <summary>IsPostBack 为 false 表示模型第一次加载。 默认为 false 。</summary>
        [Description("IsPostBack 为 false 表示模型第一次加载。 默认为 false 。")]
        public bool IsPostBack
        {
            get;
            set;
        }

        /// <summary>模型数据提供器状态。</summary>
        public ModelStateCode State { get; set; }
    }
}
