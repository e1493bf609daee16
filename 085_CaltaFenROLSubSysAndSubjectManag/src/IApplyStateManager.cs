/*
 * Defines the contract for recording whether a subsystem or subject has been applied, with
 * overloads that work across all periods or within one period. ApplyKind separates the two kinds
 * of record. SubSystemModel uses the existence and history checks to decide whether a subsystem's
 * title may still change.
 */
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// Stored as a byte; SubSystem and Subject pick which kind of apply record a call targets.
    /// </summary>
    public enum ApplyKind : byte
    { 
        Other = 0,
        SubSystem = 1,
        Subject = 2
    }

    public interface IApplyStateManager
    {
        bool AddApplyState(ApplyStateDefine applyStateDefine);

        bool UpdateApplyState(ApplyStateDefine applyStateDefine);

        bool UpdateApplyState(string applyCode, ApplyKind applyKind, bool isApplied);

        bool UpdateApplyState(string applyCode, ApplyKind applyKind, string period, bool isApplied);

        bool DeleteApplyState(string applyCode, ApplyKind applyKind);

        bool DeleteApplyState(string applyCode, ApplyKind applyKind, string period);

        IList<ApplyStateDefine> QueryApplyState(ApplyKind applyKind);

        IList<ApplyStateDefine> QueryApplyState(string applyCode, ApplyKind applyKind);

        ApplyStateDefine QueryApplyState(string applyCode, ApplyKind applyKind, string period);

        bool IsApplyStateExist(string applyCode, ApplyKind applyKind);

        bool IsApplyStateExist(string applyCode, ApplyKind applyKind, string period);

        /// <summary>
        /// Filters by the applied flag instead of by period.
        /// </summary>
        bool IsApplyStateExist(string applyCode, ApplyKind applyKind, bool state);

        bool IsApplyInHistory(string applyCode, ApplyKind applyKind, string period);
    }
}
