/*
 * Supplies the lazily loaded nodes of a form tree, one level per request, for the task chosen
 * during page initialization. Nothing is produced until the session holds HasInit as true. Once it
 * does, the task code is read from TaskInfo and resolved to a task definition. An empty ParentId
 * yields the single root node; the root key yields top-level groups or, if there are none, every
 * form of the task; a group key yields its subgroups followed by its direct forms. All lookups go
 * through FormOperateMethod with user authority, and node keys carry a G_ or F_ prefix before the
 * numeric ID.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Nep;
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    [Model]
    public class ColListFormTreeDataSet : TreeDataSet, IResultScriptModel
    {
        /// <summary>
        /// Resolves the task definition from the code stored in session; it is created once per
        /// data set instance.
        /// </summary>
        readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            //树型展现
            if (Domain.UserState.ContainsKey("HasInit") && (bool)Domain.UserState["HasInit"])
            {
                // TaskInfo is stored as TaskSign|Title by InitPageModel.Command, so the first
                // segment is the code that QueryTaskDefineByCode expects.
                string taskCode = Domain.UserState["TaskInfo"].ToString().Split('|')[0].ToString();
                TaskDefine taskDefine = _runTimeViewController.QueryTaskDefineByCode(taskCode);

                if (String.IsNullOrEmpty(ParentId))
                {
                    TreeItem rootItem = new TreeItem();
                    rootItem.Key = "RootNode";
                    rootItem.Title = "根节点";
                    rootItem.ImgClassName = "TreeRootNode";
                    rootItem.HasChildren = true;
                    yield return rootItem;
                }
                else
                {
                    if (ParentId.Equals("RootNode"))
                    {
                        IContext context = Context;
                        // GetAllRootFormGroups already drops groups that hold no form at any
                        // depth, so an empty list here can mean that groups exist but are all
                        // empty.
                        IList<FormGroup> FormGroups = new FormOperateMethod().GetAllRootFormGroups(context, AuthorityOptions.UserAuthority, taskDefine.ID);
                        foreach (FormGroup rootFormGroup in FormGroups)
                        {
                            TreeItem rootGroupItem = new TreeItem();
                            rootGroupItem.Key = "G_" + rootFormGroup.ID;
                            rootGroupItem.Title = rootFormGroup.Title;
                            rootGroupItem.ImgClassName = "FormGroupNode";

                            IList<FormGroup> childGroups = new FormOperateMethod().GetChildFormGroupInGroup(context, AuthorityOptions.UserAuthority, rootFormGroup.ID);
                            IList<FormDefine> childForms = new FormOperateMethod().GetAllFormDefinesInGroup(context, AuthorityOptions.UserAuthority, rootFormGroup.ID, true);
                            // Decides whether the client shows an expand marker; the form lookup
                            // is recursive, so forms in deeper subgroups also count.
                            rootGroupItem.HasChildren = childGroups.Count > 0 || childForms.Count > 0;

                            yield return rootGroupItem;
                        }

                        // Only when no root group survives are forms listed directly under the
                        // root, as leaf nodes keyed F_ with a [Code]Title caption.
                        if (FormGroups.Count == 0)
                        {
                            IList<FormDefine> doc = new FormOperateMethod().GetAllFormDefinesInTask(context, AuthorityOptions.UserAuthority, taskDefine.ID);
                            foreach (FormDefine rootForm in doc)
                            {
                                TreeItem rootFormItem = new TreeItem();
                                rootFormItem.Key = "F_" + rootForm.ID;
                                rootFormItem.Title = "[" + rootForm.Code + "]" + rootForm.Title;
                                rootFormItem.ImgClassName = "FloatFormNode";
                                rootFormItem.HasChildren = false;

                                yield return rootFormItem;
                            }

                        }

                    }
                    else
                    {
                        IContext context = Context;

                        // Drops the two-character G_ prefix, so a ParentId of G_42 gives 42; form
                        // nodes never ask for children because their HasChildren is false.
                        string strGroupId = ParentId.Substring(2, ParentId.Length - 2);

                        IList<FormGroup> FormGroups = new FormOperateMethod().GetChildFormGroupInGroup(context, AuthorityOptions.UserAuthority, int.Parse(strGroupId));
                        foreach (FormGroup childGroup in FormGroups)
                        {
                            TreeItem childGroupItem = new TreeItem();
                            childGroupItem.Key = "G_" + childGroup.ID;
                            childGroupItem.Title =childGroup.Title;
                            childGroupItem.ImgClassName = "FormGroupNode";

                            IList<FormGroup> childOfChildGroups = new FormOperateMethod().GetChildFormGroupInGroup(context, AuthorityOptions.UserAuthority,childGroup.ID);
                            IList<FormDefine> doc = new FormOperateMethod().GetAllFormDefinesInGroup(context, AuthorityOptions.UserAuthority, childGroup.ID, true);

                            childGroupItem.HasChildren = childOfChildGroups.Count > 0 || doc.Count > 0;
                            yield return childGroupItem;
                        }

                        // Non-recursive here, so only forms placed directly in this group are
                        // listed; forms in subgroups appear when those subgroups are expanded.
                        IList<FormDefine> docs = new FormOperateMethod().GetAllFormDefinesInGroup(context, AuthorityOptions.UserAuthority, int.Parse(strGroupId), false);
                        foreach (FormDefine doc in docs)
                        {
                            TreeItem childFormItem = new TreeItem();
                            childFormItem.Key = "F_" + doc.ID;
                            childFormItem.Title = "[" + doc.Code + "]" + doc.Title;
                            childFormItem.ImgClassName = "FloatFormNode";
                            childFormItem.HasChildren = false;


                            yield return childFormItem;
                        }

                    }
                }

                // Marks the end of a successful load, after all nodes of this level.
                yield return DataItem.ON_SUCCESS;
            }



        }
    }
}
