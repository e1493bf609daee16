/*
 * Holds an addItems string and a selTree string array, exposed through IMultiSelectFormProvider.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    public class MultiSelectFormProvider : WebFromProvider,IMultiSelectFormProvider
    {
        public string addItems{ get; set; }
        public string[] selTree { get; set; }
    }
}
