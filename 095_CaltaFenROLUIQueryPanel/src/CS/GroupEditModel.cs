/*
 * Edits the tree of saved query templates (modals) and their groups for the function type in
 * Provider["FunType"]. Action routes Submit, DeleteTemplete and DeleteGroup. Each operation gets
 * its controller from QueryCacheFactory.GetAuthQueryController and reads its inputs from Provider
 * keys such as ItemId, GroupId, PGroupId, GroupTitle, IsGroup, CopyTo and ToGroupId. Deleting a
 * group either moves its direct children to another group or removes the whole subtree. Submit
 * creates or edits a group itself and passes templates to ModelOnSubmit, which creates, edits or
 * copies one. Results or exception messages go to Provider["AlertMessage"], and most creations,
 * edits and subtree deletions are logged through Context.LogInsideTransaction.
 */
using CaltaFen.ROL.UI.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Query;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using System.Web.Script.Serialization;
using Nephinery;
using CaltaFen.ROL.UI.QueryPanel.Common;
using System.Security.Principal;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.Query.DataAccess.Cache;
namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    /// <summary>
    /// 分组和模板会话对象
    /// </summary>
    public class GroupEditModel : CaltaFen.ROL.UI.Core.Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "Submit":
                    OnSubmit(); 
                    break;
                case "DeleteTemplete":
                    Delete();
                    break;
                case "DeleteGroup":
                    // With DirectDeleteGroup true the group is removed with everything under it.
                    // Otherwise its children are first reparented to ToGroupId, and then only the
                    // group itself is deleted.
                    if ((bool)Provider["DirectDeleteGroup"])
                    {
                        DirectDeleteGroup();
                    }
                    else
                    {
                        DeleteGroup();
                    }
                    break;
            }
        }

        /// <summary>
        /// 删除一个分组
        /// </summary>
        private void DeleteGroup()
        {
            try
            {
                var control = QueryCacheFactory.GetAuthQueryController((IRunTimeContext)Context);
                
                // Only direct children, both subgroups and templates, are moved. Deeper
                // descendants follow automatically because they still point at those children.
                var subGroups = control.GetChildQueryModalGroups((int)Provider["ItemId"], FunType);

                foreach (var subgroup in subGroups)
                {
                    subgroup.ParentID = (int)Provider["ToGroupId"];
                    control.UpdateQueryModalGroup(subgroup);
                }
                var subModals = control.GetQueryModalByGroupID((int)Provider["ItemId"], FunType);
                foreach (var subModal in subModals)
                {
                    subModal.GroupId = (int)Provider["ToGroupId"];
                    control.UpdateQueryModalDefine(subModal);
                }

                // The group is deleted only after all of its children have been given the new
                // parent.
                control.DeleteQuerModalGroup((int)Provider["ItemId"]);
                Provider["AlertMessage"] = "操作成功！";
            }
            catch (Exception ex)
            {
                Provider["AlertMessage"] = ex.Message;
            }
        }
        /// <summary>
        /// 删除分组及其子分组和子分组里的查询模板
        /// </summary>
        private void DirectDeleteGroup()
        {
            try
            {
                var control = QueryCacheFactory.GetAuthQueryController((IRunTimeContext)Context);
                // Any exception from the recursive delete, including one partway through the
                // subtree, is shown as the alert message.
                delteGroup(control, (int)Provider["ItemId"]);
                Provider["AlertMessage"] = "操作成功！";
            }
            catch (Exception ex)
            {
                Provider["AlertMessage"]= ex.Message;
            }
        }
        /// <summary>
        /// 删除查询分组
        /// </summary>
        private void delteGroup(IRunTimeQueryController control,int groupId)
        {
            // Goes depth-first, so each child group is fully removed before the templates of the
            // current group and the group itself. Example: if A contains B, which holds template
            // T, the order is T, B, then A's templates, then A.
            var subgroups = control.GetChildQueryModalGroups(groupId, FunType);
            foreach (var subgroup in subgroups)
            {
                delteGroup(control, subgroup.ID);
            }

            // Read before anything is deleted, because its title is used in the log text of every
            // template and of the group itself.
            var group = control.FindModalGroupById(groupId);
            var subModals = control.GetQueryModalByGroupID(groupId , FunType);
            foreach (var subModal in subModals)
            {
                
                // Each removed template is logged with both the group title and the template
                // title.
                string logText1 = "删除查询分组[" + group.Title + "]中的查询模板[" + subModal.Title + "]";
                control.DeleteQeuryModalDefine(subModal.ID);
                Context.LogInsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Update, "删除查询模板", logText1, Nep.Context.GetRolContext(Context).UserID, "查询模块"));
            }



            control.DeleteQuerModalGroup(groupId);
            string logText = "删除查询模板分组[" + group.Title + "]";
            Context.LogInsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Update, "删除查询分组", logText, Nep.Context.GetRolContext(Context).UserID, "查询模块"));



        }
        private void Delete()
        {
            // An ItemId of zero or below counts as no selection and produces only the message.
            if ((int)Provider["ItemId"] > 0)
            {
                try
                {
                    var control = QueryCacheFactory.GetAuthQueryController((IRunTimeContext)Context);
                    control.DeleteQeuryModalDefine((int)Provider["ItemId"]);
                    Provider["AlertMessage"] = "删除模板成功";
                }
                catch(Exception ex)
                {
                    Provider["AlertMessage"] = ex.Message;
                }
            }
            else
            {
                Provider["AlertMessage"] = "没有选中任何项";
            }
            
        }

        /// <summary>
        /// 功能分类
        /// </summary>
        private int FunType
        {
            get
            {
                // Unboxed again on each read; a missing or non-int value throws.
                return (int)Provider["FunType"];
            }
        }
        /// <summary>
        /// 提交信息
        /// </summary>
        private void OnSubmit()
        {
            var control = QueryCacheFactory.GetAuthQueryController((IRunTimeContext)Context);
            
            // A GroupId above zero means an existing group is edited; templates are always handled
            // by ModelOnSubmit; otherwise a new group is created.
            if ((int)Provider["GroupId"] > 0 || !(bool)Provider["IsGroup"])
            {
                // This is an existing group: it is renamed and/or moved under PGroupId.
                if ((bool)Provider["IsGroup"])
                {
                    var group = control.FindModalGroupById((int)Provider["GroupId"]);


                    // Both parents are fetched only for the log text, where a null result is shown
                    // as the root.
                    var oldPGroup = control.FindModalGroupById(group.ParentID);
                    var newPGroup = control.FindModalGroupById((int)Provider["PGroupId"]);

                    // The log text names only what changed. Example: renaming A to B under the
                    // same parent produces only the title part; if nothing changed, the text is
                    // empty.
                    string logText = (group.Title != Provider["GroupTitle"].ToString() ? "将标题【" + group.Title + "】修改为【" + Provider["GroupTitle"] + "】" : "") +
                        (group.ParentID != (int)Provider["PGroupId"] ? "将模板从查询分组【" + (oldPGroup == null ? "根分组" : oldPGroup.Title) + "】移动到【" + (newPGroup == null ? "根节点" : newPGroup.Title) + "】查询分组下" : "");

                    group.Title = Provider["GroupTitle"].ToString();
                    group.ParentID = (int)Provider["PGroupId"];
                    group.FunType = FunType;
                    // FunType is overwritten with the current function type on every save.
                    control.UpdateQueryModalGroup(group);
                    Context.LogInsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Update, "修改查询分组", logText, Nep.Context.GetRolContext(Context).UserID, "查询模块"));
                }
                else
                {
                    ModelOnSubmit();
                }
            }
            else
            {
                var group = new QueryModalGroup();
                group.Title = Provider["GroupTitle"].ToString();
                group.ParentID = (int)Provider["PGroupId"];
                group.FunType = FunType;
                // The new id is stored on the group and copied to Provider["GroupId"], so the
                // caller can see the created group.
                int groupId = control.InsertQueryModalGroup(group);

                var ParentGroup = control.FindModalGroupById(group.ParentID);
                Context.LogInsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Update, "创建查询分组", "在查询分组【" + (ParentGroup!=null?ParentGroup.Title:"根节点") + "】中创建查询分组【" + Provider["GroupTitle"] + "】", Nep.Context.GetRolContext(Context).UserID, "查询模块"));

                group.ID = groupId;

                Provider["GroupId"] = group.ID;

                Provider["AlertMessage"] = "操作成功！";
            }
        }

        /// <summary>
        /// 模板提交
        /// </summary>
        private void ModelOnSubmit()
        {
            var control =  QueryCacheFactory.GetAuthQueryController((IRunTimeContext)Context);
            // In this path GroupId holds a template id. A value of zero or less creates a new
            // template instead of editing one.
            if ((int)Provider["GroupId"] > 0)
            {
                var modal = control.FindQueryModalById((int)Provider["GroupId"]);

                

                // CopyTo creates a new template from the existing one instead of editing it.
                // Blocks and the service are read while Provider["GroupId"] still holds the source
                // id, because it is overwritten with the new id further down.
                if ((bool)Provider["CopyTo"])
                {
                    var blocks = control.FindQueryBlockByModal((int)Provider["GroupId"]);
                    var service = control.FindOneQueryService((int)Provider["GroupId"]);
                    //复制驱动条件
                    service.ConditionDrags = control.GetQueryDragDefinesByBlock(-modal.ID).ToArray();

                    // The reset comes after the drag conditions were fetched using the source
                    // template's negated id. Clearing the id makes the insert create a new row
                    // with the new title and parent group.
                    modal.ID = 0;
                    modal.Title = Provider["GroupTitle"].ToString();
                    modal.GroupId = (int)Provider["PGroupId"];
                    int modalID = control.InsertQueryModalDefine(modal);
                    // From here on, Provider["GroupId"] points at the copy.
                    Provider["GroupId"] = modalID;
                    //复制条件块
                    List<QueryBlockItem> blockItmes = new List<QueryBlockItem>();
                    // Each copied block is moved to the new template id before conversion, and all
                    // blocks are then saved in one call.
                    foreach (var block in blocks)
                    {
                        block.ModalId = modalID;
                        blockItmes.Add(QueryBlockItemService.BlockToItem(block));
                    }
                    QueryBlockItemService.SaveAllBlocks(Context, modalID, new List<QueryBlockItem>(blockItmes), false);

                    //复制视图配置
                    service.ModalId = modalID;
                    // The view service, carrying the copied drag conditions, is inserted for the
                    // new template. The copy branch writes no log entry.
                    control.InsertQueryService(service);
                }
                else
                {
                    // As with groups, the log text contains only the changed parts. A current
                    // group id of 0, or a target PGroupId of 0 or less, is shown as the root node;
                    // any other id is looked up for its title.
                    string content = (modal.Title != Provider["GroupTitle"].ToString() ? "将标题【" + modal.Title + "】修改为【" + Provider["GroupTitle"] + "】" : "") +
                         (modal.GroupId != (int)Provider["PGroupId"] ? "将模板从查询分组【" + (modal.GroupId == 0 ? "根节点" : control.FindModalGroupById(modal.GroupId).Title) + "】移动到【" + ((int)Provider["PGroupId"] > 0 ? control.FindModalGroupById((int)Provider["PGroupId"]).Title : "根节点") + "】查询分组下" : "");

                    modal.Title = Provider["GroupTitle"].ToString();
                    modal.GroupId = (int)Provider["PGroupId"];
                    control.UpdateQueryModalDefine(modal);

                    Context.LogInsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Update, "修改查询模板", content, Nep.Context.GetRolContext(Context).UserID, "查询模块"));
                }
            }
            else
            {
                // A new template is placed under PGroupId with the current FunType. Its id is set
                // on the object but is not written back to Provider.
                var modal = new QueryModalDefine();
                modal.Title = Provider["GroupTitle"].ToString();
                modal.GroupId = (int)Provider["PGroupId"];
                modal.FunType = FunType;
                int modalId=  control.InsertQueryModalDefine(modal);
                modal.ID = modalId;
                Context.LogInsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Update, "创建查询模板", "在查询分组【" + ((int)Provider["PGroupId"] > 0 ? control.FindModalGroupById((int)Provider["PGroupId"]).Title : "根节点") + "】中创建查询模板【" + Provider["GroupTitle"] + "】", Nep.Context.GetRolContext(Context).UserID, "查询模块"));
            }
        }
    }
}
