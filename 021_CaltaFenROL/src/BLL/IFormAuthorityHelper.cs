/*
 * Declares write-permission checks for forms, units and fields, with the task, period, data area
 * and context exposed as read-only properties; the checks return BoolResult rather than a plain
 * bool.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Authority;
using com.miletra.expression.common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL
{
    public interface IFormAuthorityHelper
    {
        int TaskId { get; }

        string Period { get; }

        string DataAreaCode { get; }

        IContext Context { get; }

        /// <summary>
        /// The out flag reports whether the entity is bound to a workflow alongside the read-only
        /// result, so callers get both from one call.
        /// </summary>
        BoolResult IsFormReadOnly(int formId, int taskId, string period, string areaCode, string entityKey, out bool isEntityBindingWorkFlow);

        BoolResult IsUnitCanWrite(string unit, INameValueProvider unitKeys);

        IList<string> GetActiveNodeUnits(IContext context);

        BoolResult IsFormCanWrite(string unit, int formId);

        BoolResult IsFieldCanWrite(string unit, CaltaFen.ROL.Definitions.FieldDefine fieldDefine);

        void Init(List<CaltaFen.ROL.Definitions.FieldDefine> fieldDefines);
    }


}
