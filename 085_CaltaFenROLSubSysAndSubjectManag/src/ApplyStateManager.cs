/*
 * Thin facade over ApplyStateDao for apply-state records, keyed by apply code and ApplyKind and
 * optionally by a period string. Every public method forwards its arguments unchanged to the
 * matching DAO call and adds the Dao of the current context. The context is read again on each
 * call, so one manager instance always works against whichever context is current when the call is
 * made.
 */
using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public class ApplyStateManager : IApplyStateManager
    {
        /// <summary>
        /// Created once per manager and reused by every call; all connection state comes from the
        /// Dao passed in per call.
        /// </summary>
        private readonly ApplyStateDao _applyStateDao;

        public ApplyStateManager()
        {
            _applyStateDao = new ApplyStateDao();
        }

        /// <summary>
        /// Resolved on every access rather than cached, so each DAO call uses the context current
        /// on the calling path.
        /// </summary>
        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }

        public bool AddApplyState(ApplyStateDefine applyStateDefine)
        {
            return _applyStateDao.InsertApplyState(Context.Dao, applyStateDefine);
        }

        public bool UpdateApplyState(ApplyStateDefine applyStateDefine)
        {
            return _applyStateDao.UpdateApplyState(Context.Dao, applyStateDefine);
        }

        /// <summary>
        /// Updates the applied flag for all periods of the code and kind; the overload below limits
        /// the update to one period.
        /// </summary>
        public bool UpdateApplyState(string applyCode, ApplyKind applyKind, bool isApplied)
        {
            return _applyStateDao.UpdateApplyState(Context.Dao, applyCode, applyKind, isApplied);
        }

        public bool UpdateApplyState(string applyCode, ApplyKind applyKind, string period, bool isApplied)
        {
            return _applyStateDao.UpdateApplyState(Context.Dao, applyCode, applyKind, period, isApplied);
        }

        /// <summary>
        /// Removes the records for the code and kind across all periods; the overload below removes
        /// only the given period.
        /// </summary>
        public bool DeleteApplyState(string applyCode, ApplyKind applyKind)
        {
            return _applyStateDao.DeleteApplyState(Context.Dao, applyCode, applyKind);
        }

        public bool DeleteApplyState(string applyCode, ApplyKind applyKind, string period)
        {
            return _applyStateDao.DeleteApplyState(Context.Dao, applyCode, applyKind, period);
        }

        public IList<ApplyStateDefine> QueryApplyState(ApplyKind applyKind)
        {
            return _applyStateDao.QueryApplyState(Context.Dao, applyKind);
        }

        public IList<ApplyStateDefine> QueryApplyState(string applyCode, ApplyKind applyKind)
        {
            return _applyStateDao.QueryApplyState(Context.Dao, applyCode, applyKind);
        }

        /// <summary>
        /// Returns a single record for the period rather than a list; CommonMethod treats a null
        /// result as not applied.
        /// </summary>
        public ApplyStateDefine QueryApplyState(string applyCode, ApplyKind applyKind, string period)
        {
            return _applyStateDao.QueryApplyState(Context.Dao, applyCode, applyKind, period);
        }

        public bool IsApplyStateExist(string applyCode, ApplyKind applyKind)
        {
            return _applyStateDao.IsApplyStateExist(Context.Dao, applyCode, applyKind);
        }

        public bool IsApplyStateExist(string applyCode, ApplyKind applyKind, string period)
        {
            return _applyStateDao.IsApplyStateExist(Context.Dao, applyCode, applyKind, period);
        }

        /// <summary>
        /// Checks for a record with the given applied state, not any record of the code and kind.
        /// </summary>
        public bool IsApplyStateExist(string applyCode, ApplyKind applyKind, bool state)
        {
            return _applyStateDao.IsApplyStateExist(Context.Dao, applyCode, applyKind, state);
        }

        /// <summary>
        /// Asks the history store rather than the state store; CommonMethod.CanOperate uses a true
        /// result to forbid operating on that period.
        /// </summary>
        public bool IsApplyInHistory(string applyCode, ApplyKind applyKind, string period)
        {
            return _applyStateDao.IsApplyInHistory(Context.Dao, applyCode, applyKind, period);
        }
    }
}
