/*
 * Carries the common task ID, period, entity key set and entity title.
 */
using com.miletra.expression.common;

namespace CaltaFen.ROL.BLL.FinalAccountsAudit.Service
{
    public class BaseParam
    {
        /// <summary>
        /// 一般参数。
        /// </summary>
        public int TaskId { get; set; }
        public string Period { get; set; }
        public NameValueSet EntityKey { get; set; }
        public string EntityTitle { get; set; }
    }
}
