/*
 * Opens the query panel's modal dialogs and applies their results to the current query block. The
 * dialogs cover field choice, grid fields, custom formulas, float detail, statistics, custom
 * dimensions, block conditions and field parameters. Each opener puts its input object into
 * Domain.UserState (or the session) under a fixed key, builds a control URL that carries Domain.Id
 * as ShareDomain, and sends MSGWindowOpen so the dialog can pick that state up. Chosen fields come
 * back through the MsgFieldResultReturn handler, which dispatches on the result's Identify string.
 * Custom formulas are told apart from plain fields by whether an item's Code parses as an integer.
 * Most methods read TaskIds[0], so at least one task id must be present.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Web;
using com.miletra.util;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Workspace;
using CaltaFen.Framework.Platform;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.EntityTree.Global;
using CaltaFen.ROL.FormulaBuild.Model.FieldChoose;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Global;
using CaltaFen.ROL.UI.QueryPanel.Common.Utils;
using CaltaFen.ROL.UI.QueryPanel.Global;

namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    public partial class QueryGlobalBase<T> : StudioBase<T>, IQueryGlobalBase where T : class, IQueryGlobalBaseProvider
    {
        /// <summary>
        /// 指标查改
        /// </summary>
        /// <param name="blockItem"></param>
        /// <param name="dragDefine"></param>
        /// <param name="operateName"></param>
        public void SelectField(QueryBlockItem blockItem, QueryDragDefine dragDefine, string operateName)
        {
            // The chooser may pick every item, and operateName travels with the array.
            // OnFieldChoose later compares the Identify of returned results against names such as
            // "globalbase_selectfield".
            FieldAccessArray fields = new FieldAccessArray(null, TaskIds[0], operateName);
            fields.SetCanChooseAllItems(true);

            //允许跟上下游所有任务连接的任务指标
            ITaskLinkControllerManager linkMgr = TaskLinkManagerFactory.NewInstance();
            // The chooser's task list starts with the current tasks and adds every task linked to
            // the first one. For example, TaskIds {5} with links to 7 and 9 gives {5, 7, 9}.
            // Duplicates are not removed.
            ITaskLinkRuntimeController controller = linkMgr.GetRuntimeController();
            List<int> lstTask = new List<int>();
            lstTask.AddRange(TaskIds);
            IList<TaskLinkDefine> lsLinks = controller.QueryLinksByTask(TaskIds[0]);
            if (lsLinks != null && lsLinks.Count > 0)
            {
                lstTask.AddRange(lsLinks.Select(s => s.LinkTaskId).ToList());
            }
            fields.TaskIdList = lstTask;

            // Each item already in the drag area is turned into a FieldAccess, so the dialog opens
            // with the current selection pre-checked and in the same order.
            if (dragDefine.SelectItems.Length > 0)
            {
                for (int i = 0; i < dragDefine.SelectItems.Length; i++)
                {
                    QuerySelectItem item = dragDefine.SelectItems[i];
                    // Survey topic items are rebuilt as SurveyTopicChooseItem, either as a single
                    // field or as a whole topic. Both keep the item's Guid so the item stays
                    // identifiable.
                    if (item is QuerySelectItemOfTopic)
                    {
                        QuerySelectItemOfTopic queryItem = (QuerySelectItemOfTopic)item;
                        if (queryItem.IsField)
                        {
                            SurveyTopicChooseItem tmp = new SurveyTopicChooseItem();
                            tmp.Title = queryItem.Title;
                            tmp.IsField = true;
                            tmp.Id = item.Code;
                            tmp.ParentCode = queryItem.ParentCode;
                            tmp.CanChoose = true;
                            tmp.Guid = item.Guid;
                            tmp.FormId = queryItem.SurveyId;
                            FieldAccess access = new FieldAccess(tmp);
                            fields.Add(access);
                        }
                        else
                        {
                            SurveyTopicChooseItem cItem = new SurveyTopicChooseItem(queryItem.TopicId, item.Title, queryItem.ParentCode, queryItem.SurveyId, queryItem.TopicType);
                            cItem.Guid = item.Guid;
                            FieldAccess field = new FieldAccess(cItem);
                            fields.Add(field);
                        }
                    }
                    else
                    {
                        // A FieldAccess kept in SourceTag is reused as is. Otherwise the Code must
                        // be numeric, and a non-numeric Code makes Convert.ToInt32 throw into the
                        // catch below. A null Code does not throw: Convert.ToInt32 returns 0 for
                        // it.
                        try
                        {
                            if (item.SourceTag != null && item.SourceTag is FieldAccess)
                            {
                                fields.Add((FieldAccess)item.SourceTag);
                            }
                            else
                            {
                                FieldAccess field = new FieldAccess(Convert.ToInt32(item.Code), item.Title);
                                fields.Add(field);
                            }

                        }
                        catch (Exception)
                        {
                            //非叶子节点（系统指标）
                            ChooseItem cItem = new ChooseItem();
                            // Items whose Code is not a number are passed on as calculated formula
                            // choices, keyed by the item's ID instead of its Code.
                            cItem.ChooseType = FieldSelectType.Formular;
                            cItem.Code = item.Code;
                            cItem.IsCal = true;
                            cItem.Title = item.Title;
                            cItem.Id = item.ID.ToString();
                            fields.Add(new FieldAccess(Convert.ToInt32(item.ID), item.Title, cItem, FieldSelectType.Formular));
                        }
                    }
                }
            }
            // The field chooser dialog reads its input from this UserState key, and a later call
            // overwrites it.
            Domain.UserState["FieldResultParam"] = fields;

            string url = FieldAccessArray.GetFieldChooseUrl(Domain.Id);

            // The dialog opens modal and full screen, with the URL resolved against this control.
            WebWindowDefine window = new WebWindowDefine("指标选择", ResolveControlUrl(url), true) { Height = 500, Width = 900, Name = "指标选择", FullScreen = true, Modal = true };
            // 向指标选择对话框发送打开消息，弹出对话框
            SendMessage(new MSGWindowOpen(window));
        }

        /// <summary>
        /// 选择明细指标
        /// </summary>
        /// <param name="blockItem"></param>
        /// <param name="dragDefine"></param>
        public void SelectGridField(QueryBlockItem blockItem, QueryDragDefine dragDefine)
        {
            // Uses the same operate name that OnFieldChoose handles in its second branch.
            SelectGridField(blockItem, dragDefine, "globalbase_selectfield");
        }

        /// <summary>
        /// 选择明细指标
        /// </summary>
        /// <param name="blockItem"></param>
        /// <param name="dragDefine"></param>
        public void SelectGridField(QueryBlockItem blockItem, QueryDragDefine dragDefine, string operateName)
        {
            // The operate name and the shared domain id are passed to the grid field dialog on the
            // query string.
            string url = "~/Modules/Query/QueryPanel/Common/SelectGridField.ascx?ShareDomain=" + Domain.Id + "&OperateName=" + operateName;

            WebWindowDefine window = new WebWindowDefine("二维指标编辑", ResolveControlUrl(url), true) { Height = 500, Width = 800, Name = "二维指标编辑", FullScreen = false, Modal = true };
            // 向指标选择对话框发送打开消息，弹出对话框
            SendMessage(new MSGWindowOpen(window));
        }

        /// <summary>
        /// Handles the field chooser's return message. Any Identify other than the two checked here
        /// is ignored, and subclasses may override this.
        /// </summary>
        protected virtual void OnFieldChoose(object sender, MsgFieldResultReturn msg)
        {
            if (msg.result.Identify == "查询向导")
            {
                FieldAccessArray fields = msg.result;
                // An empty selection raises an alert and returns before the close script runs, so
                // the chooser stays open.
                if (fields.AllChooseItems == null || fields.AllChooseItems.Count == 0)
                {
                    EvalScript("jAlert('指标不能为空','提示')");
                    return;
                }
                EvalScript("$.ui.window.close('FieldQuery_SelectModal_FieldSelect')");

                //关闭指标选择框后弹出的新块对话框
                NewModelMessage newMsg = new NewModelMessage();
                //添加指标到新的查询块
                newMsg.OpeType = 2;
                newMsg.FieldArray = msg.result;
                //添加选定的基础实体
                newMsg.SelectEntitys = Provider.SelectUnits;
                newMsg.ModalType = (int)QueryBlockType.Matrix;
                newMsg.TaskIds = Provider.TaskIds;
                // The new block and the task list go into the session so they outlive the page
                // reload scheduled below.
                HttpContext.Current.Session["BlockItem"] = CreateQueryBlock(newMsg);
                HttpContext.Current.Session["FieldQuery_Tasks"] = Provider.TaskIds;
                // The referring page is reloaded with its query string replaced by gid=0. For
                // example, ".../Query.aspx?gid=12&x=1" becomes ".../Query.aspx?gid=0".
                string refUrl = HttpContext.Current.Request.UrlReferrer.OriginalString;
                if (refUrl.IndexOf('?') >= 0)
                {
                    refUrl = refUrl.Substring(0, refUrl.IndexOf('?'));
                }
                refUrl += "?gid=" + 0;
                // The 500 ms delay lets the close script run first, and JavaScriptStringEncode
                // keeps the URL valid inside the single-quoted JavaScript literal.
                EvalScript("setTimeout(function(){window.location.href='" + HttpUtility.JavaScriptStringEncode(refUrl) + "';},500)");
            }
            else if (msg.result.Identify == "globalbase_selectfield")
            {
                //指标选择完成后
                QueryBlockItem blockItem = GetCurrentBlockItem();
                // The result is applied to the field drag area of the block currently selected in
                // the workspace.
                QueryDragDefine dragDefine = blockItem.FindFieldDrag();
                OnFieldChoose(blockItem, dragDefine, msg);
            }
        }

        /// <summary>
        /// 指标选择回调函数
        /// </summary>
        /// <param name="blockItem">当前块</param>
        /// <param name="dragDefine">拖拽区域</param>
        /// <param name="msg">指标选择消息</param>
        public void OnFieldChoose(QueryBlockItem blockItem, QueryDragDefine dragDefine, MsgFieldResultReturn msg)
        {
            // Converts the dialog's chosen fields into query select items for this drag area,
            // using the first task and the block's topic rules.
            QuerySelectItem[] items = QueryBlockItemService.CreateSelectItems(dragDefine, msg, TaskIds[0], Context, blockItem.TopicRules);
            //添加选择的数据
            if (dragDefine.SelectItems != null && dragDefine.SelectItems.Length > 0)
            {
                // New items replace old ones position by position, and each new item takes the
                // Guid of the old item it replaces. Example: old [A,B,C] with new [x,y] gives
                // [x(A's guid), y(B's guid)]. Old [A] with new [x,y,z] gives [x(A's guid), y, z].
                List<QuerySelectItem> selectItems = new List<QuerySelectItem>(dragDefine.SelectItems);
                int index = 0;
                for (int i = 0; i < selectItems.Count; i++)
                {
                    //相同位置的指标项替换
                    if (index < items.Length)
                    {
                        QuerySelectItem tempItem = items[index];
                        tempItem.Guid = selectItems[i].Guid;
                        selectItems[i] = tempItem; 
                        index++;
                    }
                    else
                    {
                        // The new list is shorter, so every old item from this position onward is
                        // dropped. The loop ends here and the append loop below adds nothing.
                        selectItems.RemoveRange(i, selectItems.Count - i);
                        index++;
                        break;
                    }
                }
                // Appends the new items that had no old position to take over.
                for (int i = index; i < items.Length; i++)
                {
                    selectItems.Add(items[i]);
                }
                dragDefine.SelectItems = selectItems.ToArray();
            }
            else
            {
                dragDefine.SelectItems = items;
            }
            // HasSelectItem must stay in step with SelectItems after every change.
            dragDefine.HasSelectItem = dragDefine.SelectItems.Length > 0;
            // Writes the changed block back to the workspace so the merge is kept.
            Workspace.UpdateQueryBlock(blockItem);
        }

        /// <summary>
        /// 自定义指标（公式）
        /// </summary>
        /// <param name="blockItem"></param>
        /// <param name="dragDefine"></param>
        /// <param name="operateName"></param>
        public void CustomFieldsManage(QueryBlockItem blockItem, QueryDragDefine dragDefine, string operateName)
        {
            // Only formula items (non-numeric codes) are offered to the custom field manager.
            QuerySelectItem[] items = FilterCustomFields(dragDefine);

            string url = ResolveControlUrl("~/Modules/Query/QueryPanel/Common/FormulaUserDedefineManage.ascx?ShareDomain=" + Domain.Id);

            //已选择的指标/公式
            List<FormulaAccess> accessTmp = new List<FormulaAccess>();
            foreach (QuerySelectItem item in items)
            {
                try
                {
                    // FilterCustomFields already removed numeric codes, so this mostly throws. An
                    // item with a null Code passes the filter but converts to 0 here, so it is
                    // skipped.
                    Convert.ToInt32(item.Code);
                }
                catch (Exception)
                {
                    // Casting Quantity to int and back leaves it as ExprType.Quantity. Each
                    // formula keeps its own task id here, which SelectCustomFields does not do.
                    FormulaAccess ac = new FormulaAccess(item.Code, item.Title, (ExprType)Convert.ToInt32(ExprType.Quantity));
                    ac.SetTaskId(item.TaskId);
                    accessTmp.Add(ac);
                }
            }

            FormulaAccessList chooseItems = new FormulaAccessList(accessTmp);
            chooseItems.SetIdentify(operateName);
            //readonly属性
            chooseItems.TaskIds = new List<int>(TaskIds);
            // The manager dialog reads this key, which differs from the FormulaInputParam key used
            // by the formula builder dialogs.
            Domain.UserState["SessionFormulaUserDefineManger"] = chooseItems;

            // A fixed 550×500 modal window, not full screen.
            WebWindowDefine window = new WebWindowDefine("自定义指标", url, true) { Name = "FormulaUserDedefineManageWindow", Height = 500, Width = 550, Url = url,  Modal = true };

            // 弹出对话框
            SendMessage(new MSGWindowOpen(window));
        }

        /// <summary>
        /// 自定义指标（公式）
        /// </summary>
        /// <param name="blockItem"></param>
        /// <param name="dragDefine"></param>
        /// <param name="operateName"></param>
        public void SelectCustomFields(QueryBlockItem blockItem, QueryDragDefine dragDefine, string operateName)
        {
            QuerySelectItem[] items = FilterCustomFields(dragDefine);

            // The formula builder control is shared by SelectFloatDetail, SelectCustom and
            // PopConditionWindow. All of them store their input under FormulaInputParam, so the
            // last opener's input is what the builder sees.
            string url = ResolveControlUrl("~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain=" + Domain.Id);

            //已选择的指标/公式
            List<FormulaAccess> accessTmp = new List<FormulaAccess>();
            foreach (QuerySelectItem item in items)
            {
                try
                {
                    Convert.ToInt32(item.Code);
                }
                catch (Exception)
                {
                    accessTmp.Add(new FormulaAccess(item.Code, item.Title, (ExprType)Convert.ToInt32(ExprType.Quantity)));
                }
            }

            FormulaAccessList chooseItems = new FormulaAccessList(accessTmp);
            chooseItems.SetIdentify(operateName);
            //readonly属性
            chooseItems.TaskIds = new List<int>(TaskIds);
            Domain.UserState["FormulaInputParam"] = chooseItems;

            WebWindowDefine window = new WebWindowDefine("自定义指标", url, true) { Height = 500, Width = 900, Url = url, FullScreen = true, Modal = true };

            // 弹出公式生成对话框
            SendMessage(new MSGWindowOpen(window));
        }

        /// <summary>
        /// 过滤出自定义指标(公式)
        /// </summary>
        /// <param name="dragDefine"></param>
        /// <returns></returns>
        public static QuerySelectItem[] FilterCustomFields(QueryDragDefine dragDefine)
        {
            // Non-field drag areas always give an empty array. A Code that int.Parse rejects
            // counts as custom: "1203" is left out and "A+B" is kept. A null Code throws
            // ArgumentNullException from int.Parse, so that item is kept too.
            List<QuerySelectItem> itemsTmp = new List<QuerySelectItem>();
            if (dragDefine.DragType == QueryDragType.Field)
            {
                foreach (QuerySelectItem item in dragDefine.SelectItems)
                {
                    try
                    {
                        int tmp = int.Parse(item.Code);
                    }
                    catch (Exception)
                    {
                        itemsTmp.Add(item);
                    }
                }
            }

            // The returned items are the same objects held in SelectItems, which SetCustomFields
            // relies on to edit and remove them.
            return itemsTmp.ToArray();
        }

        /// <summary>
        /// 设置自定义指标
        /// </summary>
        /// <param name="blockItem"></param>
        /// <param name="dragDefine"></param>
        /// <param name="formulaAccesses"></param>
        public void SetCustomFields(QueryBlockItem blockItem, QueryDragDefine dragDefine, List<FormulaAccess> formulaAccesses)
        {
            // Existing formula items are updated in place by position, extra new formulas are
            // appended, and surplus old formulas are removed. Example: formulas f1, f2, f3 with
            // accesses a, b gives f1←a and f2←b, and f3 is removed.
            QuerySelectItem[] items = QueryGlobalBase<T>.FilterCustomFields(dragDefine);
            List<QuerySelectItem> selectItems = new List<QuerySelectItem>(dragDefine.SelectItems);
            //添加选择的数据
            for (int i = 0; i < formulaAccesses.Count; i++)
            {
                FormulaAccess createAccess = formulaAccesses[i];
                if (i < items.Length)
                {
                    // Only title, type, code and task id are copied from the new item. The item
                    // keeps its place and its other properties, such as its Guid.
                    QuerySelectItem tempItem = items[i];
                    QuerySelectItem createItem = QueryBlockItemService.CreateSelectItem(dragDefine, createAccess, Context);
                    tempItem.Title = createItem.Title;
                    tempItem.FieldType = createItem.FieldType;
                    tempItem.Code = createItem.Code;
                    tempItem.TaskId = createItem.TaskId;
                }
                else
                {
                    // New formulas beyond the existing ones go to the end of the list, after any
                    // plain fields.
                    selectItems.Add(QueryBlockItemService.CreateSelectItem(dragDefine, createAccess, Context));
                }
            }
            //如果添加的公式小于原有的公式，移除多行的公式
            if (items.Length > formulaAccesses.Count)
            {
                for (int i = formulaAccesses.Count; i < items.Length; i++)
                {
                    // List.Remove matches the filtered items against those in selectItems.
                    selectItems.Remove(items[i]);
                }
            }
            // Unlike OnFieldChoose, this does not call Workspace.UpdateQueryBlock.
            dragDefine.SelectItems = selectItems.ToArray();
            dragDefine.HasSelectItem = dragDefine.SelectItems.Length > 0;
        }


        /// <summary>
        /// 统一的浮动明细设置
        /// </summary>
        /// <param name="blockItem"></param>
        /// <param name="dragDefine"></param>
        /// <param name="operateName"></param>
        public void SelectFloatDetail(QueryBlockItem blockItem, QueryDragDefine dragDefine, string operateName)
        {
            string url = ResolveControlUrl("~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain=" + Domain.Id);

            // The first SelectList entry is the formula id, or an empty string when the list is
            // null or empty. The title comes from the drag area.
            string id = dragDefine.SelectList == null || dragDefine.SelectList.Length == 0 ? "" : dragDefine.SelectList[0];
            string title = dragDefine.Title;

            FormulaAccessList chooseItems = new FormulaAccessList(new List<FormulaAccess> { new FormulaAccess(id, title, (ExprType)Convert.ToInt32(ExprType.Quantity)) }, TaskIds[0], false, false);
            chooseItems.SetIdentify(operateName);
            // Task ids come from Provider here, while the single task passed to the constructor is
            // TaskIds[0].
            chooseItems.TaskIds = new List<int>(Provider.TaskIds);
            Domain.UserState["FormulaInputParam"] = chooseItems;

            WebWindowDefine window = new WebWindowDefine("浮动明细", url, true) { Height = 500, Width = 900, Url = url, FullScreen = true, Modal = true };

            // 弹出公式生成对话框
            SendMessage(new MSGWindowOpen(window));
        }

        /// <summary>
        /// 统一的行列维度统计方式设置
        /// </summary>
        /// <param name="blockItem"></param>
        /// <param name="dragDefine"></param>
        /// <param name="operateName"></param>
        public void SelectStatistic(QueryBlockItem blockItem, QueryDragDefine dragDefine, string operateName)
        {
            List<string> selectCodes = new List<string>();
            foreach (QuerySelectItem item in dragDefine.SelectItems)
            {
                selectCodes.Add(item.Code);
            }
            // Codes are joined with ';' and URL-encoded. Example: "1001" and "A+B" become
            // "1001;A+B" and then "1001%3bA%2bB".
            string url = ResolveControlUrl("~/Modules/Query/QueryPanel/Common/SelectStatistic.ascx?SelectData=" + HttpUtility.UrlEncode(string.Join(";", selectCodes.ToArray()))+"&OperateName="+operateName);

            WebWindowDefine window = new WebWindowDefine("统计分析", url, true) { Height = 250, Width = 300, Url = url, Modal = true };

            // 弹出公式生成对话框 
            SendMessage(new MSGWindowOpen(window));
        }

        /// <summary>
        /// 自定义行列维度
        /// </summary>
        /// <param name="blockItem"></param>
        /// <param name="dragDefine"></param>
        /// <param name="operateName"></param>
        public void SelectCustom(QueryBlockItem blockItem, QueryDragDefine dragDefine, string operateName)
        {
            string url = ResolveControlUrl("~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain=" + Domain.Id);
            //自定义的列
            string id = dragDefine.SelectList[0];
            string title = dragDefine.SelectList[1];

            FormulaAccessList chooseItems = new FormulaAccessList(new List<FormulaAccess> { new FormulaAccess(id, title, (ExprType)Convert.ToInt32(ExprType.Quantity)) }, TaskIds[0], false, false);
            chooseItems.TaskIds = new List<int>(Provider.TaskIds);
            //执行操作标识
            chooseItems.SetIdentify(operateName);
            Domain.UserState["FormulaInputParam"] = chooseItems;

            WebWindowDefine window = new WebWindowDefine("自定义维度", url, true) { Height = 500, Width = 900, Url = url, FullScreen = true, Modal = true };

            // 弹出公式生成对话框 
            SendMessage(new MSGWindowOpen(window));
        }


        /// <summary>
        /// 查询块的条件
        /// </summary>
        public void PopConditionWindow()
        {
            try
            {
                // With no client condition the builder opens empty and a blank result is allowed.
                // An existing condition is preloaded as a Boolean formula, and then a blank result
                // is not allowed.
                List<FormulaAccess> accessTmp = null;
                bool canBlank = true;
                if (!string.IsNullOrEmpty(Provider.GetClientCondition))
                {
                    accessTmp = new List<FormulaAccess>();
                    FormulaAccess ac = new FormulaAccess(Provider.GetClientCondition, ExprType.Boolean);
                    accessTmp.Add(ac);
                    canBlank = false;
                }
                int taskId = TaskIds[0];
                // The builder is limited to Boolean expressions, and the result returns with the
                // identify "查询块属性设置".
                FormulaAccessList chooseItems = new FormulaAccessList(accessTmp, taskId, false, canBlank, -1, ExprType.Boolean);
                chooseItems.SetIdentify("查询块属性设置");
                Domain.UserState["FormulaInputParam"] = chooseItems;

                WebWindowDefine window = new WebWindowDefine("公式生成器", ResolveControlUrl("~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain=" + Domain.Id), true);
                window.FullScreen = true;
                window.Name = "QueryFormula";
                // CreateType 0 is also placed in UserState for the formula builder session.
                Domain.UserState["CreateType"] = 0;
                // 弹出公式生成对话框
                SendMessage(new MSGWindowOpen(window));
            }
            catch (Exception)
            {
                // Any failure while preparing the builder shows this message instead of opening
                // the window.
                ClientMessageBox("打开公式生成器操作失败！");
            }
        }

        /// <summary>
        /// 检查公式有效性
        /// </summary>
        public void CheckFormulaValidate()
        {
            // "0" means the condition is valid or absent. It is overwritten only when the syntax
            // check returns a non-empty message.
            Provider.IsConditionValidate = "0";
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
            int taskId = TaskIds[0];
            if (!string.IsNullOrEmpty(Provider.GetClientCondition))
            {
                // The syntax check returns an empty string for a valid Boolean condition against
                // the first task. Otherwise it returns the error text, which is shown and stored.
                String queryString = simpleAccess.SyntaxCheck(ExprType.Boolean, taskId, 0, Provider.GetClientCondition, null);
                if (!string.IsNullOrEmpty(queryString))
                {
                    ClientMessageBox(queryString);
                    Provider.IsConditionValidate = queryString;
                }
            }
        }

        /// <summary>
        /// 指标ID设置
        /// </summary>
        public void OnFieldSet()
        {
            // Flag 0 makes the settings URL carry FromFlag=0.
            FieldSetForm(0);
        }

        /// <summary>
        /// 将检查结果导出到txt文本
        /// </summary>
        public void ExportToTxt()
        {
            //组装txt文件名称
            string filename = string.Concat(@"CheckResult", OrderGenerator.NewStringOrder(), ".txt");
            //组装txt文件在服务器路径
            string tempDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            // The file goes to Data/TmpFile under the application base directory.
            // File.WriteAllText does not create missing directories.
            tempDir = Path.Combine(tempDir, "TmpFile");
            string txtFilePath = Path.Combine(tempDir, filename);

            // The provider's ExportHtml text is written as is. The order number in the file name
            // keeps exports from colliding.
            File.WriteAllText(txtFilePath, Provider.ExportHtml);

            //浏览器中下载txt结果
            Domain.AfterScript = CaltaFen.ROL.ModelDefine.CheckCal.CheckCalInfo.GetCheckResultDownloadUrl(HttpContext.Current.Request, filename, "CheckResult.txt");
        }

        /// <summary>
        /// 打开指标设置
        /// </summary>
        /// <param name="flag"></param>
        protected void FieldSetForm(int flag)
        {
            string ownerId = Provider.OwnblockId;
            Hashtable htLinktypes = new Hashtable();
            htLinktypes.Clear();
            htLinktypes.Add((int)SelectType.Indicator, (int)SelectType.Indicator);
            htLinktypes.Add((int)SelectType.Formular, (int)SelectType.Formular);
            htLinktypes.Add((int)SelectType.SystemIndicator, (int)SelectType.SystemIndicator);
            int blockId = 0;
            int DragId = 0;
            string sTitle = "";
            // The selected workspace name must be a numeric block id, or int.Parse throws.
            QueryBlockItem qb = Workspace.FindQueryBlock(int.Parse(Workspace.SelectedName));
            if (qb != null)
            {
                blockId = qb.BlockId;
                // Only the first field-type drag area is used. If none exists, DragId stays 0 and
                // the method returns silently.
                foreach (QueryDragDefine qdf in qb.QueryDrags)
                {
                    if (qdf.DragType == QueryDragType.Field)
                    {
                        DragId = qdf.Id;
                        sTitle = qdf.Title;
                        break;
                    }
                }
                if (DragId != 0)
                {
                    QuerySelectItem[] selectitems = QueryWorkspace.QuerySelectItems(blockId, DragId);
                    int k = 0;
                    if (selectitems != null)
                    {
                        for (int i = 0; i < selectitems.Length; i++)
                        {
                            // k ends up equal to the array length, so the message below shows only
                            // for an empty array. A null array gives the "no field selected"
                            // message instead.
                            k += 1;
                        }
                        if (k <= 0)
                        {
                            ClientMessageBox("不包含数值型指标，无法设置！");
                            return;
                        }
                        string IsLK = ownerId;
                        string amp = HttpContext.Request.ApplicationPath;
                        // The application path is prefixed unless the app runs at the site root.
                        // For example, "/rol" gives "/rol/Modules/...". The {0} placeholder takes
                        // the query string.
                        string url = (amp != "/" ? amp : "") + @"/Modules/Query/QueryPanel/Common/QueryDragFieldSet.ascx" + @"{0}";
                        // An empty drag title becomes "指标" before URL-encoding. OwnerId is
                        // appended unless the owner id is exactly "0".
                        url = string.Format(url, "?Title=" + HttpUtility.UrlEncode(string.IsNullOrEmpty(sTitle) ? "指标" : sTitle) + (flag == 0 ? "&FromFlag=0" : "") + "&SetMode=0" + (IsLK == "0" ? "" : "&OwnerId=" + IsLK));
                        int iWith = 700;
                        int iHeight = 480;
                        // The settings dialog reads the block and drag ids from this key, written
                        // as "blockId_dragId", for example "12_3".
                        Domain.UserState["BlockDragID"] = blockId + "_" + DragId;
                        WebWindowDefine window = new WebWindowDefine("设置指标参数", ResolveControlUrl(url), true) { Height = iHeight, Width = iWith, Name = "editqueryglobal_FieldSetForm" };
                        SendMessage(new MSGWindowOpen(window));
                    }
                    else
                        ClientMessageBox("没有选择指标，无法设置！");
                }
            }
        }
    }
}
