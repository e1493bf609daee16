using System;
using CaltaFen.ROL.UI.Controls;
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// Marked serializable so the provider can be persisted with the page state.
    /// </summary>
    [Serializable]
    public class FieldBtnWebFormProvider : WebFromProvider, IFieldBtnFormProvider
    {
        public FieldBtnWebFormProvider() : base()
        { }
    }
}
