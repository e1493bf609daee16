/*
 * Declares subsystem storage operations: create, update, delete, lookup, listing filtered by
 * province, task, form and keyword, reordering, and uniqueness checks. SubSystemModel uses
 * IsSubSystemExist, IsSubSysTitleExist and GetCodeOrder when it adds or edits a subsystem.
 */
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public interface ISubSystemManager
    {
        bool AddSubSystem(SubSystemDefine subSystemDefine);

        bool UpdateSubSystem(SubSystemDefine subSystemDefine);

        bool DeleteSubSystem(string subSystemCode);

        SubSystemDefine QuerySubSystem(string subSystemCode);

        IList<SubSystemDefine> GetAllSubSystems();

        IList<SubSystemDefine> GetAllSubSystems(string provCode, string formCode, string filterKeyWord);

        IList<SubSystemDefine> GetAllSubSystems(string provCode, string taskCode, string formCode, string filterKeyWord);

        bool SwapSusSystemOrder(string prevCode, string nextCode);

        bool IsSubSystemExist(string subSystemCode);

        /// <summary>
        /// The ref argument receives the code of the subsystem that already carries the title, so
        /// callers can tell a clash from a match with the same subsystem.
        /// </summary>
        bool IsSubSysTitleExist(string formCode, string title, ref string subSystemCode);

        bool IsSubSysTitleExist(string provCode, string formCode, string title, ref string subSystemCode);

        /// <summary>
        /// SubSystemModel uses the result to pre-fill the three-digit code field.
        /// </summary>
        string GetCodeOrder(string provCode, string formCode);
    }
}
