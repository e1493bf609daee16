/*
 * Supplies named data to the model engine through its bindings. Reading the indexer returns the
 * bound control property, and writing it pushes the value into every bound control. Getting and
 * Setted let the engine announce these two phases, and each one raises its matching event with the
 * model and provider definitions. The ModelDefine alias inside the namespace ties that name to the
 * Window.Core type.
 */
using System;
using System.ComponentModel;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Core.Defines;
using System.Windows.Forms;

namespace CaltaFen.ROL.UI.Window.DataBind
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    /// <summary>
    /// 数据提供器，加载界面的数据来源。
    /// </summary>
    [DefaultProperty("Bindings")]
    public class ProviderSource : Component, IProvider
    {
        /// <summary>
        /// Created in both constructors before InitializeComponent and exposed through Bindings.
        /// Content serialization there makes the designer write out the items rather than assign a
        /// new collection.
        /// </summary>
        private readonly PropertyBindingCollection _bindings;
        private IContainer components = null;

        /// <summary>
        /// 构造 ProviderSource 对象。
        /// </summary>
        public ProviderSource()
        {
            _bindings = new PropertyBindingCollection();
            InitializeComponent();
        }

        /// <summary>
        /// 构造 ProviderSource 对象，使之包含在指定容器中。
        /// </summary>
        /// <param name="container">将您的对象包含到该容器中。</param>
        public ProviderSource(IContainer container)
        {
            _bindings = new PropertyBindingCollection();
            // Registering with the container means disposing the container also disposes this
            // component.
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>绑定的数据源列表。</summary>
        [ToolboxItem(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyBindingCollection Bindings
        {
            get { return _bindings; }
        }

        /// <summary>当模型引擎获得该数据提供器的值后，系统自动触发。</summary>
        public void Getting(ModelDefine modelDefine, ProviderDefine providerDefine)
        {
            // Handlers run synchronously on the caller's thread before Getting returns. With no
            // subscriber, nothing happens.
            if (OnGetting != null)
            {
                OnGetting(this, new ProviderSourceEvent { ModelDefine = modelDefine, ProviderDefine = providerDefine });
            }
        }

        /// <summary>索引器根据名称获取数据。</summary>
        /// <param name="key">数据名称。</param>
        /// <returns>名称对应的数据。</returns>
        public virtual object this[string key]
        {
            // An unknown name, or one with no readable binding, yields null.
            get { return _bindings.GetValue(key); }
            set
            {
                // A null is dropped unless CanSetNull is true, so by default writing null leaves
                // the bound controls unchanged.
                if (value == null && !CanSetNull)
                {
                    return;
                }

                _bindings.SetValue(key, value);
            }
        }

        /// <summary>
        /// 当模型引擎将数据提供器的值向指定数据绑定控件或者值时触发。
        /// </summary>
        /// <param name="modelDefine">模型定义</param>
        /// <param name="providerDefine">服务数据提供器定义，如果数据提供器不绑定服务数据，则为 null 。</param>
        public void Setted(ModelDefine modelDefine, ProviderDefine providerDefine)
        {
            if (OnSetted != null)
            {
                // Raised the same way as OnGetting, synchronously and only when a handler is
                // attached.
                OnSetted(this, new ProviderSourceEvent { ModelDefine = modelDefine, ProviderDefine = providerDefine });
            }
        }

        /// <summary>是否允许存储空值到数据源中。</summary>
        public bool CanSetNull { get; set; }

        /// <summary>当模型引擎获得该数据提供器的值后，系统自动触发。</summary>
        public event EventHandler<ProviderSourceEvent> OnGetting;
        /// <summary>当模型引擎将数据提供器的值向指定数据绑定控件或者值时触发。</summary>
        public event EventHandler<ProviderSourceEvent> OnSetted;

        /// <summary>清理所有正在使用的资源。</summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates only the container that Dispose later releases.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }
    }


    /// <summary>
    /// 数据提供器事件参数
    /// </summary>
    public class ProviderSourceEvent : EventArgs
    {
        /// <summary>模型定义。</summary>
        public ModelDefine ModelDefine
        {
            get;
            set;
        }
        /// <summary>服务数据定义。</summary>
        public ProviderDefine ProviderDefine
        {
            get;
            set;
        }
    }

}
