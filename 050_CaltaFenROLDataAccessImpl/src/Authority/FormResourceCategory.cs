/*
 * Presents task forms as an authority resource category keyed by boxed ints, with three key ranges
 * packed into one int. Keys from zero up to TaskKeyOffset are form ids and are the resources;
 * negative keys are form groups stored as the bitwise complement of the group id; keys above
 * TaskKeyOffset are tasks, stored as TaskKeyOffset plus the task id. Tasks form the root, their
 * root form groups come below them, and groups hold child groups and forms. Most key-taking
 * methods compare the key with TaskKeyOffset or zero to pick its range, then ask the view
 * definitions controller.
 */
using System;
using System.Collections.Generic;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Authority;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 任务表单的资源目录.
    /// </summary>
    public class FormResourceCategory : ResourceCategory
    {
        public const string FormCategoryCode = "sys_forms";
        /// <summary>
        /// Task id 3 is stored as 1879048195, and subtracting this offset recovers 3.
        /// </summary>
        public const int TaskKeyOffset = 1879048192;// 0x70000000;

        public readonly DefinitionsCache Cache;
        private readonly ViewDefinitionsCache _viewCache;

        public FormResourceCategory(DefinitionsCache cache, int cacheLevel)
            : base(FormCategoryCode, ResourceKeyType.Integer)
        {
            Cache = cache;
            // All lookups go through the view definitions taken from the cache at construction.
            _viewCache = cache.ViewDefinitions;
            title = "任务、表单";
            businessGroup = null;
            ListOrder = "200";
            operationSet = new FormOperations();
            enableChildrenOperations = false;
            EnableLinksCache = false;
            EnableConditionGroup = false;
            setEnableControlStringCache(cacheLevel >= 4);
        }

        public override ControlStringDAO createControlStringDAO()
        {
            return new ControlStringDAOImpl(this.Code, ResourceKeyType.Integer);
        }

        public override IResource getResource(int operatorKey, object resourceKey)
        {
            // The key must be a boxed int, or the unboxing cast throws InvalidCastException.
            var formId = (int)resourceKey;
            return _viewCache.FindForm(formId);
        }

        public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
        {
            var n = (int)resGroupKey;
            if (n > TaskKeyOffset) // Task
            {
                var td = _viewCache.ViewController.QueryTaskDefine(n - TaskKeyOffset);
                return new ResourceGroupImpl() { ResKey = td.ResKey, Title = td.Title };
            }
            // Form group keys hold the complement of the id, so key -6 is group 5 because ~(-6) =
            // 5.
            return _viewCache.ViewController.QueryFormGroup(~n);
        }

        public override bool isResGroupKey(object resItemKey)
        {
            var n = (int)resItemKey;
            // So 5 is a form, -6 is a group and 1879048195 is a task.
            return n < 0 || n > TaskKeyOffset;
        }

        public override IResItem[] getRootItems(int operatorKey)
        {
            var tasks = _viewCache.ViewController.GetAllTaskDefines();
            var count = tasks != null ? tasks.Count : 0;
            var result = new IResItem[count];
            for (var i = 0; i < count; i++)
            {
                var td = tasks[i];
                // The roots are only tasks, each wrapped in a ResourceGroupImpl whose parent key
                // is null; a null task list gives an empty array.
                result[i] = new ResourceGroupImpl() { ResKey = td.ResKey, Title = td.Title };
            }
            return result;
        }

        private static IResItem[] ToArray(IList<FormGroup> list1, ICollection<FormDefine> list2)
        {
            // Null lists count as zero, and groups are placed before forms.
            var count = (list1 != null ? list1.Count : 0) + (list2 != null ? list2.Count : 0);
            var result = new IResItem[count];
            var i = 0;
            if (list1 != null)
            {
                foreach (var fg in list1)
                {
                    result[i++] = fg;
                }
            }
            if (list2 != null)
            {
                foreach (var f in list2)
                {
                    result[i++] = f;
                }
            }
            return result;
        }

        public override IResItem[] getChildItems(int operatorKey, object resItemKey)
        {
            var n = (int)resItemKey;
            if (n > TaskKeyOffset)
            {
                var taskId = n - TaskKeyOffset;
                return ToArray(_viewCache.ViewController.QueryRootGroupsByTask(taskId), null);
            }
            // Complementing turns a group key back into its id; form keys (0 and above) become
            // negative and key -1 becomes 0, so both end with no children.
            n = ~n;
            if (n <= 0)
            {
                return EmptyResItems;
            }
            return ToArray(_viewCache.ViewController.GetChildFormGroups(n),
                _viewCache.ViewController.GetAllFormsInGroup(n, false));
        }

        public override void getResourceLinkGroupsKey(object resourceKey, System.Collections.IList resourceGroupsKey)
        {
            // Convert.ToInt32 accepts any convertible key here, where the other methods require a
            // boxed int; tasks have no parent link.
            var n = Convert.ToInt32(resourceKey);
            if (n > TaskKeyOffset)
            {
                return;
            }
            if (n < 0)
            {
                var fg = _viewCache.ViewController.QueryFormGroup(~n);
                if (fg != null)
                {
                    // A form group links to its parent group key, while a form links to every
                    // group that contains it.
                    resourceGroupsKey.Add(fg.ParentGroupKey);
                }
            }
            else
            {
                var list1 = _viewCache.ViewController.GetFormGroupsByFormId(n);
                if (list1 != null)
                {
                    foreach (var fg in list1)
                    {
                        resourceGroupsKey.Add(fg.ResKey);
                    }
                }
            }
        }

        public override void getGroupsParentKey(System.Collections.IList resourceGroupsKey, System.Collections.IList parentGroupsKey)
        {
            parentGroupsKey.Clear();
            for (int i = 0, len = resourceGroupsKey.Count; i < len; ++i)
            {
                var k = resourceGroupsKey[i];
                var n = (int)k;
                // Task keys add nothing, nor do unknown groups, so the output can be shorter than
                // the input.
                if (n <= TaskKeyOffset)
                {
                    var fg = _viewCache.ViewController.QueryFormGroup(~n);
                    if (fg != null)
                    {
                        parentGroupsKey.Add(fg.ParentGroupKey);
                    }
                }
            }
        }

        public override void getIncludingResourceKeys(System.Collections.IList resItemKeys, System.Collections.IList resourcesKey)
        {
            resourcesKey.Clear();
            foreach (object resKey in resItemKeys)
            {
                var n = (int)resKey;
                // Tasks are skipped; positive form keys pass through, while 0 and negative keys
                // expand to every form GetAllFormsInGroup returns for group ~n with true, so key 0
                // is read as group -1.
                if (n <= TaskKeyOffset)
                {
                    if (n > 0)
                    {
                        resourcesKey.Add(resKey);
                    }
                    else
                    {
                        var fds = _viewCache.ViewController.GetAllFormsInGroup(~n, true);
                        if (fds != null)
                        {
                            foreach (FormDefine fd in fds)
                            {
                                resourcesKey.Add(fd.ResKey);
                            }
                        }
                    }
                }
            }
        }
    }
}
