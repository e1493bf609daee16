/*
 * Looks up form groups and form definitions for a task or group through a runtime view controller
 * that has the caller's authority options set. Every public method checks the context, gets a new
 * controller from GetRunTimeCtlWithAuthority, runs one query and returns a new list. That list is
 * empty rather than null when the controller returns nothing. The two group methods then keep only
 * groups for which GetAllFormDefinesInGroup, called recursively with the same context and options,
 * finds at least one form, so each candidate group costs one more controller and query.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.BLL.FormOperation
{
    public static class FormUtil
    {
        public static IList<FormGroup> GetAllRootFormGroups(IContext context, AuthorityOptions authorityOptions, int taskId)
        {
            // Only the context is checked here; authorityOptions is passed on to the controller as
            // given.
            if (context == null) throw new ArgumentNullException("context");

            var runTimeCtl = GetRunTimeCtlWithAuthority(context, authorityOptions);

            IList<FormGroup> temp = runTimeCtl.GetAllRootFormGroupsByTask(taskId);
            if (temp == null || temp.Count == 0) return new List<FormGroup>();

            var rt = new List<FormGroup>();

            foreach (var fg in temp)
            {
                // Recursion true means forms in nested subgroups count: a root whose forms sit
                // only in a child group is kept, and one with no forms anywhere below it is
                // dropped.
                IList<FormDefine> formList = GetAllFormDefinesInGroup(context, authorityOptions, fg.ID, true);
                if (formList != null && formList.Count != 0)
                {
                    rt.Add(fg);
                }
            }

            return rt;
        }

        public static IList<FormGroup> GetChildFormGroupInGroup(IContext context, AuthorityOptions authorityOptions, int formGroupId)
        {
            if (context == null) throw new ArgumentNullException("context");

            var runTimeCtl = GetRunTimeCtlWithAuthority(context, authorityOptions);

            IList<FormGroup> temp = runTimeCtl.GetChildFormGroups(formGroupId);
            if (temp == null || temp.Count == 0) return new List<FormGroup>();

            var rt = new List<FormGroup>();

            foreach (var fg in temp)
            {
                // The same filter as the root listing, applied to the direct children of
                // formGroupId.
                IList<FormDefine> formList = GetAllFormDefinesInGroup(context, authorityOptions, fg.ID, true);
                if (formList != null && formList.Count != 0)
                {
                    rt.Add(fg);
                }
            }

            return rt;
        }

        /// <summary>
        /// 获得指定的子报表目录下的所有报表定义
        /// </summary>
        /// <param name="authorityOptions"></param>
        /// <returns></returns>
        public static IList<FormDefine> GetAllFormDefinesInGroup(IContext context, AuthorityOptions authorityOptions, int formGroupId, bool isRecursion)
        {
            if (context == null) throw new ArgumentNullException("context");

            var runTimeCtl = GetRunTimeCtlWithAuthority(context, authorityOptions);

            IList<FormDefine> temp = runTimeCtl.GetAllFormsInGroup(formGroupId, isRecursion);
            if (temp == null || temp.Count == 0) return new List<FormDefine>();

            var returnList = new List<FormDefine>();
            // Copies into a new List, so callers may add or remove items without touching the list
            // the controller returned.
            returnList.AddRange(temp);

            return returnList;
        }

        /// <summary>
        /// 获得指定的任务下的所有报表定义
        /// </summary>
        /// <param name="authorityOptions"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static IList<FormDefine> GetAllFormDefinesInTask(IContext context, AuthorityOptions authorityOptions, int taskId)
        {
            if (context == null) throw new ArgumentNullException("context");

            var runTimeCtl = GetRunTimeCtlWithAuthority(context, authorityOptions);

            IList<FormDefine> temp = runTimeCtl.GetAllFormByTask(taskId);
            if (temp == null || temp.Count == 0) return new List<FormDefine>();

            var returnList = new List<FormDefine>();
            returnList.AddRange(temp);

            return returnList;
        }

        private static IRunTimeViewCtlWithAuthority GetRunTimeCtlWithAuthority(IContext context, AuthorityOptions authorityOptions)
        {
            // A fresh controller is made per call, and Authority is assigned before any query
            // runs, so every lookup uses the caller's options.
            IRunTimeViewCtlWithAuthority runTimeCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            runTimeCtl.Authority = authorityOptions;
            return runTimeCtl;
        }



    }
}
