/*
 * Thin facade over `ErrorWorkDefineDAO`: each method forwards to the DAO that the constructor
 * creates, with no added logic. Filtering, null handling and id generation all happen in the DAO.
 * Because the DAO reads the current application context when it is constructed, a controller works
 * against the context that was current at that time.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Workflow.Report.StartWorkflow
{
    public class ErrorWorkDefineController
    {
        ErrorWorkDefineDAO dao;

        public ErrorWorkDefineController()
        {
            dao = new ErrorWorkDefineDAO();
        }

        public void Insert(ErrorWorkDefine errorWorkDefine)
        {
            dao.InsertErrorWorkDefine(errorWorkDefine);
        }

        public void Update(ErrorWorkDefine errorWorkDefine)
        {
            dao.UpdateErrorWorkDefine(errorWorkDefine);
        }

        public void DeleteById(string guid)
        {
            dao.DeleteErrorWorkDefineById(guid);
        }

        public ErrorWorkDefine QueryById(string guid)
        {
            return dao.QueryErrorWorkDefineById(guid);
        }

        /// <summary>
        /// A null period or data area means no filter on that column; an empty data area matches
        /// rows where it is null.
        /// </summary>
        public List<ErrorWorkDefine> Query(int taskId, string period, string dataAreaCode)
        {
            return dao.Query(taskId, period, dataAreaCode);
        }

        /// <summary>
        /// Returns every row in the table, with no filter.
        /// </summary>
        public List<ErrorWorkDefine> QueryAll()
        {
            return dao.Query();
        }

        public List<ErrorWorkDefine> Query(int taskId, string period, string dataAreaCode, string unit)
        {
            return dao.Query(taskId, period, dataAreaCode, unit);
        }
    }
}
