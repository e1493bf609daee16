/*
 * Adds a typed provider to the base model. Provider hides the base's object-typed Provider, so
 * code holding a Common.Model reference gets the same instance as object through ProviderObject.
 * CreateProvider fills Provider only when it is still unset.
 */
using System;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 带数据提供器的页面模型：TProvider 承载与页面往来的值。
    /// </summary>
    public abstract class Model<TProvider> : Common.Model
    {
        /// <summary>构造模型</summary>
        protected Model()
        {
        }

        /// <summary>构造模型</summary>
        /// <param name="name">实例名</param>
        /// <param name="scope">生存范围</param>
        protected Model(String name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>数据提供器。</summary>
        public new TProvider Provider { get; set; }

        /// <summary>还没有数据提供器时，按 TProvider 上的 [ModelProvider] 创建。</summary>
        internal override void CreateProvider()
        {
            // A provider already assigned, for example by a constructor, is kept.
            if (Provider == null)
            {
                // When CreateProvider finds nothing creatable it returns null, and Provider stays
                // null.
                Provider = (TProvider)Common.ModelProviderAttribute.CreateProvider(typeof(TProvider));
            }
        }

        /// <summary>数据提供器。</summary>
        protected override Object ProviderObject
        {
            // The base Provider, IDomainModel.ProviderObject and Core.IModel.Provider all read
            // this property.
            get { return Provider; }
        }
    }
}
