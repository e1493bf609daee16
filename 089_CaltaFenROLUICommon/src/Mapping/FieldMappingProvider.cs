/*
 * Carries a field mapping form's values as seven plain auto-properties that implement
 * IFieldMappingProvider, with no logic or validation. TaskId defaults to zero and the string
 * properties stay null until they are set.
 */
namespace CaltaFen.ROL.UI.Common.Mapping
{
    using CaltaFen.ROL.UI.Controls;

    public class FieldMappingProvider : WebFromProvider, IFieldMappingProvider
    {
        public string SelectName
        {
            get;
            set;
        }
        public string AlertMessage
        {
            get;
            set;
        }
        public int TaskId
        {
            get;
            set;
        }
        public string FormChange
        {
            get;
            set;
        }
        public string GetOldFormId
        {
            get;
            set;
        }
        public string SetOldFormId
        {
            get;
            set;
        }
        public string OldTabIndex
        {
            get;
            set;
        }
    }
}
