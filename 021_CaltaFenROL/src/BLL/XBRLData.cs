/*
 * GetData returns the fixed string "hello", whatever context, task, area code or entity keys are
 * passed in.
 */
using CaltaFen.Nep;
using com.miletra.expression.common;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// XBRL数据源。
    /// </summary>
   public class XBRLData
    {
        public string GetData(IContext rolContext, int taskId, string areaCode, NameValueSet entityKeys)
        {
            return "hello";
        }
    }
}
