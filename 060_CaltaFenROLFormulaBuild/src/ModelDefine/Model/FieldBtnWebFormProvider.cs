/*
 * Implements an empty provider interface; the ModelProvider attribute names
 * FieldBtnWebFormProvider as the concrete type behind IFieldBtnFormProvider.
 */
using System;
using CaltaFen.ROL.UI.Controls;
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    [Serializable]
    public class FieldBtnWebFormProvider : WebFromProvider, IFieldBtnFormProvider
    {
        public FieldBtnWebFormProvider() : base()
        { }
    }

    /// <summary>
    /// 指标按钮表单的数据模型接口，只有表单本身的成员
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(FieldBtnWebFormProvider))]
    public interface IFieldBtnFormProvider : IWebFormProvider
    {
    }
}
