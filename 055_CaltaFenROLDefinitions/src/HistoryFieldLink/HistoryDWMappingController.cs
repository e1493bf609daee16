/*
 * Handles history DW mapping records by passing each insert, update, delete and task-pair query
 * straight to a DAO created in the constructor. No method adds checks or logic of its own, so the
 * DAO decides what happens with empty lists, unknown IDs or failures.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions.HistoryFieldLink
{
    public class HistoryDWMappingController : IHistoryDWMappingController
    {
        /// <summary>
        /// A single DAO instance, built with ParamType.Context, serves every call on this
        /// controller.
        /// </summary>
        private IHistoryDWMappingDAO hDWMappingDAO;
        public HistoryDWMappingController()
        {
            this.hDWMappingDAO = new HistoryDWMappingDAO(ParamType.Context);
        }

        public void DeleteDWMapping(int dwMappingID)
        {
            this.hDWMappingDAO.DeleteDWMapping(dwMappingID);
        }

        public void DeleteDWMappings(IList<HistoryDWMappingDefine> dwMappings)
        {
            this.hDWMappingDAO.DeleteDWMappings(dwMappings);
        }

        public void DeleteDWMappings(IList<int> dwMappingIDs)
        {
            this.hDWMappingDAO.DeleteDWMappings(dwMappingIDs);
        }

        /// <summary>
        /// Returns the list the DAO gives for the current and target task codes, unchanged.
        /// </summary>
        public IList<HistoryDWMappingDefine> GetDWMappingsByTask(string curTskCode, string tarTskCode)
        {
            return this.hDWMappingDAO.GetDWMappingsByTask(curTskCode, tarTskCode);
        }

        public void InsertDWMapping(HistoryDWMappingDefine dwMapping)
        {
            this.hDWMappingDAO.InsertDWMapping(dwMapping);
        }

        public void InsertDWMappings(IList<HistoryDWMappingDefine> dwMappings)
        {
            this.hDWMappingDAO.InsertDWMappings(dwMappings);
        }

        public void UpdateDWMapping(HistoryDWMappingDefine dwMapping)
        {
            this.hDWMappingDAO.UpdateDWMapping(dwMapping);
        }

        public void UpdateDWMappings(IList<HistoryDWMappingDefine> dwMappings)
        {
            this.hDWMappingDAO.UpdateDWMappings(dwMappings);
        }
    }
}
