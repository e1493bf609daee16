/*
 * Serializable provider holding two strings for a form-group selection, on top of the members
 * inherited from WebFromProvider.
 */
using System;
using CaltaFen.Nep;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FormulaBuild.Public;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldChoose
{
    [Serializable]
    public class SelectFormGroupProvider : WebFromProvider, ISelectFormGroupProvider
    {
        /// <summary>
        /// Set and read outside the code shown here; this class only stores the value.
        /// </summary>
        public string SelectItems { get; set; }
        public string selFormGroup { get; set; }

        public SelectFormGroupProvider() : base() { }
    }
}
