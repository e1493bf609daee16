/*
 * Declares insert, update and delete for CldProject records; insert returns an int, and versions
 * are listed by task id and period.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    public interface ICldProjectDao
    {
        int InsertProject(CldProject project);

        void UpdateProject(CldProject project);

        void DeleteProject(int projectId);

        IList<CldProject> GetCompanyVersions(int taskId, string period);
    }
}
