/*
 * Fetches an entity tree script from the server through a model call. The constructor registers
 * one model whose provider binds four items to same-named properties. GetEntityStr then fills the
 * inputs, clears the output, runs the GetJs action and reads ProviderValue back.
 */
using CaltaFen.ROL.UI.EntityTree.CS.StaticTree;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.Client.EntityTree.StaticTree
{
    /// <summary>
    /// 客户端取实体树静态化字符串：运行服务器的 ModelStaticTree（模型名 ModelNStaticTree，协议 GetJS）。
    /// 给出期间与操作时服务器按状态生成动态树，否则返回缓存的静态树（UTF-8 解码的脚本）。
    /// 本类的公共属性即数据提供器的各项。
    /// </summary>
    public class StaticTree : UIControl
    {
        public StaticTree()
        {
            var provider = new ProviderSource();
            // Each binding uses the item name as the property name as well, so the four public
            // properties below must keep names equal to these StaticTreeConst values.
            AddBinding(provider, StaticTreeConst.ProviderEntityID);
            AddBinding(provider, StaticTreeConst.CurPeriod);
            AddBinding(provider, StaticTreeConst.Operation);
            AddBinding(provider, StaticTreeConst.ProviderValue);
            var modelDefine = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            modelDefine.Name = StaticTreeConst.ModelName;
            modelDefine.ModelType = "ModelStaticTree";
            modelDefine.ProviderType = typeof(StaticTree).FullName;
            modelDefine.Provider = provider;
            modelDefine.IsPostBack = false;
            Models.Add(modelDefine);
        }

        private void AddBinding(ProviderSource provider, string name)
        {
            var binding = new PropertyBinding();
            binding.Control = this;
            binding.Member = name;
            binding.Name = name;
            provider.Bindings.Add(binding);
        }

        /// <summary>
        /// 实体视图ID
        /// </summary>
        public int ProviderEntityID { get; set; }

        /// <summary>
        /// 当前期间
        /// </summary>
        public string CurPeriod { get; set; }

        /// <summary>
        /// 操作类型（状态实体树或配置实体树）
        /// </summary>
        public string Operation { get; set; }

        /// <summary>
        /// 服务器返回的实体树字符串
        /// </summary>
        public string ProviderValue { get; set; }

        /// <summary>
        /// 取实体视图的实体树字符串。
        /// </summary>
        public string GetEntityStr(int entityViewId, string curPeriod, int operation)
        {
            ProviderEntityID = entityViewId;
            CurPeriod = curPeriod;
            // Operation travels as a string, so operation 0 becomes "0".
            Operation = operation.ToString();
            // Cleared first, so a call that sets nothing returns null instead of the previous
            // result.
            ProviderValue = null;
            // The action is named "model.action", and the call fills ProviderValue through its
            // binding.
            Action(StaticTreeConst.ModelName + "." + StaticTreeConst.ActionGetJs);
            return ProviderValue;
        }
    }
}
