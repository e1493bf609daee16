/*
 * Declares storage of CompCldStatus rows keyed by company version id, dwzdm, period, task id and
 * data area, with an IContext property that the doc comment calls the operation transaction.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    public interface ICompCldStatusDao
    {
        /// <summary>
        /// 获取或设置 操作事务
        /// </summary>
        IContext Context { get; set; }

        bool InsertCompCldStatus(CompCldStatus compCldStatus);

        void UpdateCompCldStatus(CompCldStatus compCldStatus);

        void DeleteCompCldStatus(int compVersionId, string dwzdm, string period, int taskId, string dataArea);

        CompCldStatus GetStatus(int compVersionId, string dwzdm, string period, int taskId, string dataArea);

        /// <summary>
        /// Batch form of GetStatus: one version, period, task and data area, but a list of
        /// entities.
        /// </summary>
        List<CompCldStatus> GetEntitysStatus(int compVersionId, List<string> entityList, string period, int taskId, string dataArea);
    }
}
