/*
 * Base for controls backed by a server model: AddBinding fills a ProviderSource with
 * item-to-property bindings, and AddModel attaches that provider to a ModelDefine added to Models,
 * naming providerType by its full type name.
 */
using System;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 本程序集的控件与服务器模型的绑定：模型的各项按名绑定到本控件的属性，模型定义加入 Models。
    /// </summary>
    public class ModelBoundControl : UIControl
    {
        /// <summary>
        /// 把模型的数据项 name 绑定到本控件的属性 member
        /// </summary>
        protected void AddBinding(ProviderSource provider, string name, string member)
        {
            var binding = new PropertyBinding();
            binding.Control = this;
            binding.Member = member;
            binding.Name = name;
            provider.Bindings.Add(binding);
        }

        /// <summary>
        /// 加入模型 name（类型 type，数据项为 providerType 的属性，不回发）
        /// </summary>
        protected void AddModel(ProviderSource provider, string name, string type, Type providerType)
        {
            var modelDefine = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            modelDefine.Name = name;
            modelDefine.ModelType = type;
            // FullName includes the namespace, so renaming or moving the provider type changes the
            // registered name.
            modelDefine.ProviderType = providerType.FullName;
            modelDefine.Provider = provider;
            modelDefine.IsPostBack = false;
            Models.Add(modelDefine);
        }
    }
}
