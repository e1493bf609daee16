/*
 * Describes one error found by a check. Each instance takes a sequence number from a counter
 * shared by the whole class. The error data is HTML-decoded and both the error data and the
 * formula explanation are cut to at most 999 characters. The two constructors run the same steps.
 */
using System;

namespace CaltaFen.ROL.FmlCheck
{
    public class CheckErrorInfoImpl : ICheckErrorInfo
    {
        /// <summary>
        /// Shared by every instance in the application domain. It is only read and written under
        /// lockObj, inside GetErrorOrder.
        /// </summary>
        static int order = 0;
        static object lockObj=new object();

        [Obsolete("请使用其他构造函数")]
        public CheckErrorInfoImpl(Guid errorId, Guid checkId,
            string dataKeyInfo, int formulaId,  string errorExpr,  int errorOrder, string errorData,
            string fmlExplain, string entityKey,string wildcardNumInfo)
        {
            this.ErrorId = errorId;
            this.CheckId = checkId;
            this.DataKeyInfo = dataKeyInfo;
            this.FormulaId = formulaId;
            this.ErrorExpr = errorExpr;
            this.ErrorOrder = GetErrorOrder();
            // Decoding happens before truncation, so the length limit applies to the decoded
            // characters, and null input becomes an empty string.
            errorData = System.Web.HttpUtility.HtmlDecode(string.IsNullOrEmpty(errorData) ? string.Empty : errorData);
            // Text of 1000 characters or more is cut to 999. Exactly 999 is kept whole, and 500
            // stays 500, so the stored value never exceeds 999 characters.
            this.ErrorData = errorData.Substring(0, errorData.Length >= 1000 ? 999 : errorData.Length);
            fmlExplain = string.IsNullOrEmpty(fmlExplain) ? string.Empty : fmlExplain;
            // Here the cut applies from 999 characters upward, which gives the same 999-character
            // maximum as ErrorData.
            this.FmlExplain = fmlExplain.Substring(0, fmlExplain.Length >= 999 ? 999 : fmlExplain.Length);
            this.EntityKey = entityKey;
            this.WildcardNumInfo = string.IsNullOrEmpty(wildcardNumInfo) ? "0" : wildcardNumInfo;
        }

        public CheckErrorInfoImpl(Guid errorId, Guid checkId,
            string dataKeyInfo, int formulaId,  string errorExpr, string errorData,
            string fmlExplain, string entityKey, string wildcardNumInfo)
        {
            this.ErrorId = errorId;
            this.CheckId = checkId;
            this.DataKeyInfo = dataKeyInfo;
            this.FormulaId = formulaId;
            this.ErrorExpr = errorExpr;
            this.ErrorOrder = GetErrorOrder();
            errorData = System.Web.HttpUtility.HtmlDecode(string.IsNullOrEmpty(errorData) ? string.Empty : errorData);
            this.ErrorData = errorData.Substring(0, errorData.Length >= 1000 ? 999 : errorData.Length);
            fmlExplain = string.IsNullOrEmpty(fmlExplain) ? string.Empty : fmlExplain;
            this.FmlExplain = fmlExplain.Substring(0, fmlExplain.Length >= 999 ? 999 : fmlExplain.Length);
            this.EntityKey = entityKey;
            this.WildcardNumInfo = string.IsNullOrEmpty(wildcardNumInfo) ? "0" : wildcardNumInfo;
        }

        /// <summary>
        /// The lock lets concurrent constructors each get a distinct value. The count runs 1, 2,
        /// and so on up to int.MaxValue minus 1. The next increment reaches int.MaxValue, which is
        /// reset to 0 and returned, and the count then starts again at 1. Values are therefore
        /// unique only until the counter wraps.
        /// </summary>
        static int GetErrorOrder()
        {
            int temp;
            lock (lockObj)
            {
                order++;
                if (order >= int.MaxValue)//避免溢出
                {
                    order = 0;
                }
                temp = order;
            }

            return temp;
        }

        public Guid ErrorId { get; private set; }

        public string FmlExplain { get; private set; }
        public Guid CheckId { get; private set; }

        public string DataKeyInfo { get; private set; }

        public int FormulaId { get; private set; }

        public int ErrorOrder { get; private set; }

        public string ErrorData { get; private set; }

        public string ErrorExpr { get; private set; }

        public string EntityKey { get; private set; }

        public string WildcardNumInfo { get; private set; }
    }
}
