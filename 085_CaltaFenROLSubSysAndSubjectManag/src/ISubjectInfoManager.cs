/*
 * Declares storage operations for subject information keyed by data link id. It covers create,
 * update, delete and lookup, plus per-form queries that gather link fields and data links.
 */
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public interface ISubjectInfoManager
    {
        bool AddSubjectInfo(SubjectInfoDefine subjectInfoDefine);

        bool UpdateSubjectInfo(SubjectInfoDefine subjectInfoDefine);

        bool UpdateSubjectInfo(int dataLinkId, string linkFields);

        bool DeleteSubjectInfo(SubjectInfoDefine subjectInfoDefine);

        bool DeleteSubjectInfo(int dataLinkId);

        IList<SubjectInfoDefine> GetAllSubjectInfo();

        IList<SubjectInfoDefine> GetSubjectInfosInForm(int formId);

        IList<LinkFieldsDefine> GetLinkFieldsInForm(int formId);

        /// <summary>
        /// Two dictionaries come back as out parameters, while fieldToDataLink is passed in by the
        /// caller.
        /// </summary>
        void GetLinkFieldsInForm(int formId, out Dictionary<int, string> subjectLinkFields, out Dictionary<int, DataLinkDefine> subjectDataLink, Dictionary<int, DataLinkDefine> fieldToDataLink);

        SubjectInfoDefine QuerySubjectInfo(int dataLinkId);

        bool IsSubjectInfoExist(int dataLinkId);
    }
}
