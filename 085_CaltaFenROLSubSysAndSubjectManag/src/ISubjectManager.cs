/*
 * Declares subject storage operations: create, update, delete, lookup, listing filtered by
 * province, task, form and keyword, lookup by a field code expression, and a title check per form.
 */
using System.Collections.Generic;
using System.Web;

using CaltaFen.Framework.Data.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.FormulaBuild;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public interface ISubjectManager
    {
        bool AddSubject(SubjectDefine subjectDefine);

        bool UpdateSubject(SubjectDefine subjectDefine);

        bool DeleteSubject(string subjectCode);

        SubjectDefine QuerySubject(string subjectCode);

        IList<SubjectDefine> GetAllSubjects();

        IList<SubjectDefine> GetAllSubjects(string provCode, string formCode, string filterKeyWord);

        IList<SubjectDefine> GetAllSubjects(string provCode, string taskCode, string formCode, string filterKeyWord);

        IList<SubjectDefine> GetSubjectsByField(string codeExp);

        /// <summary>
        /// As with subsystems, the ref argument receives the code of the subject that matches the
        /// title.
        /// </summary>
        bool IsSubjectExist(string formCode, string subjectTitle, ref string subjectCode);
    }
}
