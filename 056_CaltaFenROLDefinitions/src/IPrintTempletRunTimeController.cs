/*
 * Declares runtime create, insert, update, delete and query calls for print templates and their
 * groups, plus calls that synchronize templates, groups and all schemes. A template is addressed
 * by its own id, by a group and form id pair, or in bulk by group, form, form id array or task.
 * Groups form a hierarchy, with root groups, groups inside a group and deletion of a parent
 * group's children. Insert, update and delete each come in a single form and an array form.
 */
using System.Collections.Generic;
using com.miletra.dna.core;
using com.miletra.dna.core.spi.database;
namespace CaltaFen.ROL.Definitions {
    public interface IPrintTempletRunTimeController {
        PrintTemplet CreatePrintTemplet();
        int InsertPrintTemplet(PrintTemplet printTemplet);
        void UpdatePrintTemplet(PrintTemplet printTemplet);
        void DelPrintTempletById(int printTempletId);
        /// <summary>
        /// Deletion keyed by a group id and a form id uses the same pair as
        /// QueryPrintTempletByFormId.
        /// </summary>
        void DelPrintTempletByFormId(int groupId, int formId);
        void DelPrintTempletByTempletGroup(int groupId);
        void DelAllPrintTemplet();
        PrintTemplet QueryPrintTempletById(int printTempletId);
        PrintTemplet QueryPrintTempletByFormId(int groupId, int formId);
        List<PrintTemplet> GetPrintTempletByGroup(int printTempletGroupId);
        List<PrintTemplet> GetPrintTempletByGroupWithoutPrintData(int printTempletGroupId);
        List<int> InsertPrintTemplets(PrintTemplet[] printTemplets);
        void UpdatePrintTemplets(PrintTemplet[] printTemplets);
        void DeletePrintTemplets(int[] printTempletIds);
        /*模板*/
        List<PrintTemplet> CreatePrintTemplets(int count);
        /// <summary>
        /// DelPrintTempletByGroupId takes the same single group id as
        /// DelPrintTempletByTempletGroup.
        /// </summary>
        void DelPrintTempletByGroupId(int groupId);
        void DelAllPrintTempletByFormId(int formId);
        void DelAllPrintTempletByTaskId(int taskId);
        void DelAllPrintTempletByFormIds(int[] formIds);
        List<PrintTemplet> GetPrintTempletInGroupByFormId(int printTempletGroupId, int[] formIds, bool hasData);

        /*模板组操作*/
        PrintTempletGroup CreatePrintTempletGroup();
        /// <summary>
        /// Pairs with CreatePrintTempletGroup: that call returns a group object, and this one
        /// stores such an object and returns an int.
        /// </summary>
        int InsertPrintTempletGroup(PrintTempletGroup printTempletGroup);
        void UpdatePrintTempletGroup(PrintTempletGroup printTempletGroup);
        void DelPrintTempletGroup(int printTempletGroupId);
        void DelChildPrintTempletGroup(int parentTemletGroupId);
        void DelAllPrintTempletGroup();
        PrintTempletGroup QueryPrintTempletGroupById(int printTempletGroupId);
        List<PrintTempletGroup> GetAllPrintTempletGroup();
        PrintTempletGroup QueryPrintTempletGroupByTitleInGroup(int groupId, string title);
        PrintTempletGroup QueryPrintTempletGroupByTitleInRoot(string title);
        List<PrintTempletGroup> GetRootPrintTempletGroup();
        List<PrintTempletGroup> GetPrintTempletGroupInGroup(int groupId);
        /// <summary>
        /// The WithTask variants repeat the group lookups above, each adding a task id as the last
        /// parameter.
        /// </summary>
        PrintTempletGroup QueryPrintTempletGroupByIdWithTask(int printTempletGroupId, int taskId);
        List<PrintTempletGroup> GetAllPrintTempletGroupWithTask(int taskId);
        PrintTempletGroup QueryPrintTempletGroupByTitleInGroupWithTask(int groupId, string title, int taskId);
        PrintTempletGroup QueryPrintTempletGroupByTitleInRootWithTask(string title, int taskId);
        List<PrintTempletGroup> GetRootPrintTempletGroupWithTask(int taskId);
        List<PrintTempletGroup> GetPrintTempletGroupInGroupWithTask(int groupId, int taskId);
        int SynchonousPrintTemplet(PrintTemplet printTemplet);
        /// <summary>
        /// Takes a group id, an int array named nullForms and the templates, and returns a single
        /// int.
        /// </summary>
        int SynchonousPrintTemplets(int printTempletGroupId, int[] nullForms, PrintTemplet[] printTemplets);
        int SynchonousPrintTempletGroup(PrintTempletGroup printTempletGroup);
        int SynchonousAllSchemes();      
    }
}
