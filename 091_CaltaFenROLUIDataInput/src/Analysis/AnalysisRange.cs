/*
 * Builds an analysis range for a task and context, either leaving field setup to the base class or
 * filling the inherited period, data area and entity key fields from caller-supplied values.
 */
using System.Collections.Generic;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public class AnalysisRange : AnalysisRangeDefault, IAnalysisRange
    {
        public AnalysisRange(int taskId, IContext rolContext)
            : base(taskId, rolContext)
        {

        }

        public AnalysisRange(int taskId, IContext rolContext, string period, string periodTitle, string dataAreaCode, string dataAreaTitle, List<string> entityKeys)
            : base(taskId, rolContext)
        {
            this._period = period;
            this._dataAreaCode = dataAreaCode;
            // Stores the caller's list reference, not a copy, so later changes to that list show
            // through this range.
            this._dwRange = entityKeys;
            this._dataAreaTitle = dataAreaTitle;
            this._periodTitle = periodTitle;
        }
    }
}
