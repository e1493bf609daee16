/*
 * Carries values between the formula mapping model and the page as plain auto-implemented
 * properties with no logic of their own.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.Common.Mapping.FormulaMapping
{
    public class FormulaMappingProvider : WebFromProvider,IFormulaMappingProvider
    {
        //以下是页面需要读取的属性
        public string PageInfo
        {
            get;
            set;
        }
        public string AlertMessage
        {
            get;
            set;
        }

        public string SchemeChange 
        {
            get; 
            set; 
        }
        public string FormChange
        {
            get;
            set;
        }

        public string GetOldFormCode
        {
            get;
            set;
        }
        public string SetOldFormCode
        {
            get;
            set;
        }
        /// <summary>
        /// The model treats -1 as no earlier scheme; as an int auto-property it starts at 0 unless
        /// assigned.
        /// </summary>
        public int OldSchemeId
        {
            get;
            set;
        }
    }
}
