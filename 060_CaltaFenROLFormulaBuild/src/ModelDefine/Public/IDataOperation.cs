/*
 * Declares data-access operations over tasks, tables, fields, field groups, base definitions,
 * forms, form groups, data regions and data links. Most lookups are keyed by integer ids, while a
 * few take string codes or string parent ids. List results come back as List, IList, ICollection
 * or arrays, depending on the member. RolContext exposes an IContext alongside these queries.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Public
{
    public interface IDataOperation
    {
        IContext RolContext { get; }

        TaskDefine GetCustomTask(List<int> taskIdList);

        IList<TaskDefine> GetAllTaskDefines(List<int> taskIdList);

        List<TableDefine> GetAllTable(int parentGroupId);

        TableDefine GetTable(int tableId);
        

        List<FieldDefine> GetAllFieldInTable(int parentTableId);

        List<FieldGroup> GetRootFieldGroup(int taskId);
        
        List<FieldGroup> GetFieldGroup(int parentGroupId);

        List<FieldDefine> GetAllField(int parentGroupId);

        /// <summary>
        /// Takes and returns List&lt;FieldDefine&gt;, so it can be applied to the result of
        /// GetAllField or GetAllFieldInTable.
        /// </summary>
        List<FieldDefine> FilterFieldTimeStamp(List<FieldDefine> sour);

        BaseDefine[] GetAllBaseDefine(string parentId,int taskId);

        BaseDefine[] GetAllBaseDefineExField(string parentId, int taskId);

        IList<FormGroup> GetRootFormGroup(int taskId);
        IList<FormDefine> GetAllChildFormDefine(int parentId);

        List<FormDefine> GetAllFormDefine();

        IList<FormGroup> GetChildFormGroups(int parentId);
        /// <summary>
        /// The two overloads differ only in whether the shown ids are strings or ints; both take
        /// the parent id as a string.
        /// </summary>
        IList<FormDefine> GetAllChildFormDefineByIds(string parentId, List<string> showIds);
        IList<FormDefine> GetAllChildFormDefineByIds(string parentId, List<int> showIds);

        IList<FormDefine> GetAllChildFormDefineInTask(int taskId, List<string> showIds);

        IList<FormGroup> GetChildFormGroupInTask(int taskId);

        FormDefine QueryFormDefineById(int id);

        int QueryFirstFormGroupId(int formDefineId, int taskId);

        FormGroup QueryFirstFormGroupDefine(int formDefineId);

        /// <summary>
        /// Takes an IList&lt;FormGroup&gt;, the type GetRootFormGroup and GetChildFormGroups
        /// return, along with a list of form definition ids.
        /// </summary>
        IList<FormGroup> FiltFormGroup(IList<FormGroup> formGroups, List<int> formDefineIds);

        IList<FormGroup> GetAllFormGroupByTaskFormIds(int taskId, List<int> formDefineIds);

        FieldDefine QueryFieldByID(int fieldId);

        DataLinkDefine QueryDataLinkById(int dataLinkId);

        List<DataRegionDefine> GetAllDataRegionInForm(int formId);

        List<DataLinkDefine> GetAllDataLinkInForm(int formId);

        string GetEnumEntityViewId(int fieldId);

        DataRegionDefine QueryDataRegionDefine(int dataRegionId);

        FormDefine QueryFormById(int formId);

        IList<DataRegionDefine> GetAllRegionsInForm(int formId);

        FieldDefine QueryFieldByCodeInTable(string fieldCode, int singleTableId);

        TableDefine QueryTableDefine(int singleTableId);

        TableDefine QueryTableDefineByCode(string dw);

        ICollection<FieldDefine> GetAllFieldsInTable(int tableId);

        IList<FormDefine> GetAllFormByTask(int taskId);
        /// <summary>
        /// Parameterless overload of GetAllTaskDefines; the other overload takes a list of task
        /// ids.
        /// </summary>
        IList<TaskDefine> GetAllTaskDefines();

        TaskDefine QueryTaskDefine(int taskId);
    }
}
