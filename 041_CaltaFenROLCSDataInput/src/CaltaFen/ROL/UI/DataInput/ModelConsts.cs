/*
 * Defines the string constant FormGridEditor.ModelName, whose value is "FormGridEditor".
 */
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput
{
    public class ModelConsts
    {
        public class FormGridEditor
        {
            public const string ModelName = "FormGridEditor";
        }
    }
}
