/*
 * Factory that hands out a FormAuthorityHelper built from the given task, period, data area code
 * and context, with one new helper per call.
 */
using CaltaFen.ROL.BLL;
using CaltaFen.Nep;
using CaltaFen.ROL.Workflow.Report.Action;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Workflow.Report.Workflow
{
    public class AuthorityService: IAuthorityService
    {
        #region IAuthorityService 成员

        public IFormAuthorityHelper CreateFormAuthorityHelper(int taskId, string period, string dataAreaCode, CaltaFen.Nep.IContext rolContext)
        {
            return new FormAuthorityHelper(taskId, period, dataAreaCode, rolContext);
        }

        #endregion
    }
}
