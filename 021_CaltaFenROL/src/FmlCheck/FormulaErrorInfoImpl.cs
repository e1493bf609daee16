/*
 * Describes one formula error: its id, the formula id, kind and code, the decoded error data, the
 * expression, the explanation, the data key and the wildcard number. The two constructors differ
 * only in whether the kind arrives as the enum or as an int. The type is marked Serializable so it
 * can be stored with .NET serialization.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FmlCheck
{
    [Serializable]
    public class FormulaErrorInfoImpl : IFormulaErrorInfo
    {
        public FormulaErrorInfoImpl(Guid errorId, int fmlId, Definitions.FormulaCheckKind fmlType, string errorData, string fmlExpr, string fmlExplain,string dataKeyInfo, string wildcardNumInfo,string fmlCode)
        {
            this.ErrorId = errorId;
            this.FmlId = fmlId;
            this.FmlType = fmlType;
            // The error data is HTML-decoded, and null becomes an empty string. Unlike
            // CheckErrorInfoImpl, no length limit is applied.
            errorData = System.Web.HttpUtility.HtmlDecode(string.IsNullOrEmpty(errorData) ? string.Empty : errorData);
            this.ErrorData = errorData;
            this.FmlExpr = fmlExpr;
            this.DataKeyInfo=dataKeyInfo;
            this.FmlExplain = fmlExplain;
            // An empty or null wildcard number is stored as "0".
            this.WildcardNumInfo = string.IsNullOrEmpty(wildcardNumInfo) ? "0" : wildcardNumInfo;
            this.FmlCode = fmlCode;
        }

        public FormulaErrorInfoImpl(Guid errorId, int fmlId, int fmlType, string errorData, string fmlExpr, string fmlExplain, string dataKeyInfo, string wildcardNumInfo, string fmlCode)
        {
            this.ErrorId = errorId;
            this.FmlId = fmlId;
            // The int passes through byte first, so only its low 8 bits survive: 257 becomes 1,
            // and 1 then becomes whichever kind has that value. A number with no matching kind is
            // not rejected.
            this.FmlType = (Definitions.FormulaCheckKind)(byte)fmlType;
            errorData = System.Web.HttpUtility.HtmlDecode(string.IsNullOrEmpty(errorData) ? string.Empty : errorData);
            this.ErrorData = errorData;
            this.FmlExpr = fmlExpr;
            this.DataKeyInfo = dataKeyInfo;
            this.FmlExplain = fmlExplain;
            this.WildcardNumInfo = string.IsNullOrEmpty(wildcardNumInfo) ? "0" : wildcardNumInfo;
            this.FmlCode = fmlCode;
        }

        public string FmlCode { get;private set;}
        public string FmlExplain { get; private set; }
        /// <summary>
        /// 错误数据,PoronString:OurRealValue:Title1:123.4567,Title2:765.544:Title3:8856.345
        /// </summary>
        public string ErrorData { get; private set; }

        public Guid ErrorId { get; private set; }

        public Definitions.FormulaCheckKind FmlType { get; private set; }
        
        public string FmlExpr { get; private set; }

        public int FmlId { get; private set; }
        /// <summary>
        /// 用于解决通配符问题
        /// </summary>
        public string DataKeyInfo { get; private set; }
        /// <summary>
        /// 如果前台需要展标     时用到
        /// </summary>
        public string WildcardNumInfo{ get; private set; }
     
    }
}
