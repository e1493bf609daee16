/*
 * Lists the model types a page or control uses, kept in declaration order. The first type is a
 * required parameter, so at least one is always present. The attribute may repeat and is inherited
 * by subclasses.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Model.Common
{
    /// <summary>
    /// 声明页面或控件使用的模型类型，框架为页面创建这些模型。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class UsingModelsAttribute : Attribute
    {
        private readonly Type[] _models;

        /// <summary>声明使用的模型</summary>
        /// <param name="model">第一个模型类型</param>
        /// <param name="models">其余的模型类型</param>
        public UsingModelsAttribute(Type model, params Type[] models)
        {
            var list = new List<Type> { model };
            // models is null only when a caller passes null explicitly; the list then holds just
            // the first type.
            if (models != null) list.AddRange(models);
            _models = list.ToArray();
        }

        /// <summary>使用的模型类型，按声明顺序。</summary>
        public Type[] Models
        {
            // A copy is returned so callers cannot change the array the attribute keeps.
            get { return (Type[])_models.Clone(); }
        }
    }
}
