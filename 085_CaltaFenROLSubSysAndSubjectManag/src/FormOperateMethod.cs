/*
 * Wraps the authority-aware runtime view controller to fetch form groups and form definitions for
 * the tree and the initialization page. Each public query builds a fresh controller with the given
 * authority option. A null or empty result becomes a new empty list, so callers can read Count
 * directly, and anything else is copied into the method's own list. The two group queries call
 * GetAllFormDefinesInGroup recursively for every candidate group and keep only groups that contain
 * at least one form somewhere beneath them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public class FormOperateMethod
    {
        public IRunTimeViewCtlWithAuthority GetRunTimeCtlWithAuthority(IContext context, AuthorityOptions authorityOptions)
        {
            // A new controller is made for each call, so the authority set here affects only this
            // query.
            IRunTimeViewCtlWithAuthority runTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            runTimeViewCtl.Authority = authorityOptions;

            return runTimeViewCtl;
        }

        /// <summary>
        /// 根据任务ID，获取该任务下的所有根节点分组
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId">任务ID</param>
        /// <returns></returns>
        public List<FormGroup> GetAllRootFormGroups(IContext context, AuthorityOptions authorityOptions, int taskId)
        {
            // The result is filtered, so it is returned as a List; InitPageModel reads its first
            // entry by index.
            IRunTimeViewCtlWithAuthority runTimeViewCtl = GetRunTimeCtlWithAuthority(context, authorityOptions);
            IList<FormGroup> rootFormGroups = runTimeViewCtl.GetAllRootFormGroupsByTask(taskId);
            if (null == rootFormGroups || rootFormGroups.Count == 0)
                return new List<FormGroup>(0);

            // Capacity is the unfiltered count; the result can be shorter once empty groups are
            // skipped.
            List<FormGroup> retValue = new List<FormGroup>(rootFormGroups.Count);
            IList<FormDefine> childForms;
            foreach (FormGroup rootGroup in rootFormGroups)
            {
                // The form lookup is recursive, so a group with forms only in nested subgroups is
                // kept; this costs one extra query per group.
                childForms = GetAllFormDefinesInGroup(context, authorityOptions, rootGroup.ID, true);
                if (null != childForms && childForms.Count != 0)
                    retValue.Add(rootGroup);
            }

            return retValue;
        }


        /// <summary>
        /// 获取分组下的所有子分组
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formGroupId">分组ID</param>
        /// <returns></returns>
        public IList<FormGroup> GetChildFormGroupInGroup(IContext context, AuthorityOptions authorityOptions, int formGroupId)
        {
            IRunTimeViewCtlWithAuthority runTimeViewCtl = GetRunTimeCtlWithAuthority(context, authorityOptions);
            IList<FormGroup> childFormGroups = runTimeViewCtl.GetChildFormGroups(formGroupId);
            if (null == childFormGroups || childFormGroups.Count == 0)
                return new List<FormGroup>(0);

            List<FormGroup> retValue = new List<FormGroup>(childFormGroups.Count);
            IList<FormDefine> childForms;
            foreach (FormGroup item in childFormGroups)
            {
                // Same filter as for root groups: a child group with no form at any depth is left
                // out, so empty branches are hidden from the tree.
                childForms = GetAllFormDefinesInGroup(context, authorityOptions, item.ID, true);
                if (null != childForms && childForms.Count != 0)
                    retValue.Add(item);

            }
            return retValue;

        }

        /// <summary>
        /// 获取给定分组下所有的子报表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="authorityOptions"></param>
        /// <param name="formGroupId">分组编号</param>
        /// <param name="isRecursion">是否检查子分组（递归）下的报表</param>
        /// <returns></returns>
        public IList<FormDefine> GetAllFormDefinesInGroup(IContext context, AuthorityOptions authorityOptions, int formGroupId, bool isRecursion)
        {
            IRunTimeViewCtlWithAuthority runTimeViewCtl = GetRunTimeCtlWithAuthority(context, authorityOptions);
            // With isRecursion true, forms of nested subgroups are returned as well; with false,
            // only forms placed directly in the group.
            IList<FormDefine> allDefines = runTimeViewCtl.GetAllFormsInGroup(formGroupId, isRecursion);
            if (null == allDefines || allDefines.Count == 0)
                return new List<FormDefine>(0);
            List<FormDefine> retValue = new List<FormDefine>(allDefines.Count);
            foreach (FormDefine item in allDefines)
            {
                retValue.Add(item);
            }
            return retValue;
        }

        /// <summary>
        /// 根据任务ID，获取该任务下的所有报表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="authorityOptions"></param>
        /// <param name="taskId">任务ID</param>
        /// <returns></returns>
        public IList<FormDefine> GetAllFormDefinesInTask(IContext context, AuthorityOptions authorityOptions, int taskId)
        {
            IRunTimeViewCtlWithAuthority runTimeViewCtl = GetRunTimeCtlWithAuthority(context, authorityOptions);
            // Returns the task's forms regardless of grouping; the tree uses this when the task
            // has no non-empty root group.
            IList<FormDefine> forms = runTimeViewCtl.GetAllFormByTask(taskId);
            if (null == forms || forms.Count == 0)
                return new List<FormDefine>(0);
            List<FormDefine> retValue = new List<FormDefine>(forms.Count);
            foreach (FormDefine item in forms)
            {
                retValue.Add(item);
            }
            return retValue;
        }
    }
}
