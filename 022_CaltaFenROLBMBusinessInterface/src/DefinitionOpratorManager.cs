/*
 * Runs batches of definition operations against the design-time controllers. A byte array is
 * turned into a list of operation elements by DefinitionTranstor. Each element is routed by its
 * OptType to the query, insert, update or delete handler, and then by its Table to the matching
 * controller. Every call gets that controller fresh from a factory. Query and insert build a new
 * reply element copied from the request with its payload cleared: queries put the found object,
 * serialized, in ReturnData, and object inserts put the new key in ObjectId. Update and delete
 * return null, so DoOprators leaves them out of the batch result; the class holds no fields, so
 * any instance behaves the same.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.Framework;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 表达式元素管理。
    /// </summary>
    [Serializable]
    public class DefinitionOpratorManager
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public DefinitionOpratorManager()
        {
        }

        #region 数据转换函数
        /// <summary>
        /// 数据转换，将元素列表序列化成二进制数据流
        /// </summary>
        /// <param name="Oprators">元素列表</param>
        /// <returns>二进制数据流</returns>
        public static byte[] GetData(DefinitionOpratorList Oprators)
        {
            // Delegates to DefinitionTranstor closed over DefinitionOpratorList, so these bytes
            // are exactly what GetOprators, and through it BacthMakeDefintion, reads back; both
            // sides must use the same list type.
            return CaltaFen.ROL.BM.BusinessInterface.DefinitionTranstor<CaltaFen.ROL.BM.BusinessInterface.DefinitionOpratorList>.GetData(Oprators);
        }

        /// <summary>
        /// 数据转换，将二进制数据流还原成表达式元素列表
        /// </summary>
        /// <param name="datas">二进制数据流</param>
        /// <returns>表达式元素列表</returns>
        public static DefinitionOpratorList GetOprators(byte[] datas)
        {
            // Inverse of GetData: rebuilds the element list from bytes written by GetData. How
            // bytes of any other layout fail is decided entirely by DefinitionTranstor.GetObj.
            return CaltaFen.ROL.BM.BusinessInterface.DefinitionTranstor<CaltaFen.ROL.BM.BusinessInterface.DefinitionOpratorList>.GetObj(datas);
        }
        #endregion

        /// <summary>
        /// 创建新的实例。
        /// </summary>
        /// <returns>表达式管理实例。</returns>
        public static DefinitionOpratorManager NewInstance()
        {
            // The class holds no fields, so every instance is interchangeable; this factory only
            // saves callers from calling the constructor.
            return new DefinitionOpratorManager();
        }

        /// <summary>
        /// 根据数据流处理表达式元素实例。
        /// </summary>
        /// <param name="datas">表达式元素列表的二进制数据流</param>
        /// <returns>处理后的表达式元素数组</returns>
        public DefinitionOprator[] BacthMakeDefintion(byte[] datas)
        {
            // Two steps: the whole list is rebuilt from the bytes first, then its elements go
            // through the same per-element dispatch as DoOprators. The returned array holds only
            // the elements whose handler gave a reply, so it can be shorter than the request list.
            DefinitionOpratorList DefintionOpts = GetOprators(datas);
            // GetOprators here is the list's own method, not the static GetOprators of this class;
            // it yields the array that DoOprators walks.
            return this.DoOprators(DefintionOpts.GetOprators());
        }

        /// <summary>
        /// 处理表达式元素，返回处理结果的表达式元素数组
        /// </summary>
        /// <param name="Oprators">表达式元素</param>
        /// <returns>处理后的表达式元素</returns>
        public DefinitionOprator[] DoOprators(DefinitionOprator[] Oprators)
        {
            // Replies are gathered into a new list instead of being written back into the input
            // array; the shown handlers never change the element they are given.
            DefinitionOpratorList resultOpts = new DefinitionOpratorList();
            // Count<DefinitionOprator>() is the LINQ extension over the array and gives its
            // length; a null array makes it throw ArgumentNullException before any element is
            // handled.
            for (int i = 0; i < Oprators.Count<DefinitionOprator>(); i++)
            {
                // Elements are handled one at a time, in input order. An exception from one
                // handler ends the loop, and calls already made to the controllers for earlier
                // elements are not undone here.
                DefinitionOprator Opt = DoOprator(Oprators[i]);
                // Null marks an element with no reply: every update and delete, plus any element
                // whose OptType is not one of the four handled kinds. Example: input [Query,
                // Update, Insert] gives two replies, the query reply then the insert reply, so
                // reply positions need not match request positions.
                if (Opt != null)
                {
                    // Only non-null replies are added, and they keep their relative input order.
                    resultOpts.AddOprator(Opt);
                }
            }
            // An empty input, or a batch made only of updates and deletes, reaches this line with
            // nothing added, so the caller gets whatever an empty list returns.
            return resultOpts.GetOprators();
        }

        /// <summary>
        /// 处理单个表达式。
        /// </summary>
        /// <param name="Oprator">表达式元素</param>
        /// <returns>处理后的表达式元素</returns>
        public DefinitionOprator DoOprator(DefinitionOprator Oprator)
        {
            // Routes on OptType alone; Table is examined later inside each handler. A null element
            // throws NullReferenceException here because OptType is read without a check.
            switch (Oprator.OptType)
            {
                case DefinitionOpratorType.OptQuery:
                    {
                        return DoQuery(Oprator);
                    }
                case DefinitionOpratorType.OptInsert:
                    {
                        return DoInsert(Oprator);
                    }
                case DefinitionOpratorType.OptUpdate:
                    {
                        return DoUpdate(Oprator);
                    }
                case DefinitionOpratorType.OptDelete:
                    {
                        return DoDelete(Oprator);
                    }
                default:
                    // Any other type gets no handling and yields null. This includes OptResult,
                    // which DoQuery stamps on its own replies, so a batch made only of replies fed
                    // back in produces an empty result.
                    return null;
            }
        }

        #region 插入说明
        /// <summary>
        /// 插入命令处理。
        /// </summary>
        /// <param name="Oprator">相关插入操作的表达式元素</param>
        /// <returns>处理后的表达式元素</returns>
        public DefinitionOprator DoInsert(DefinitionOprator Oprator)
        {
            // A new element is built instead of changing the incoming one. The request keeps its
            // payload, and the reply carries the copied header fields plus, for object inserts,
            // the new key.
            DefinitionOprator resultOpt = new DefinitionOprator();
            resultOpt.CopyFrom(Oprator);
            //如果插入，返回表达式是不需要任何数据的，仅仅返回插入记录的主键值
            resultOpt.ObjectData = null;
            // ParaData and ReturnData are cleared too, so for link inserts the parameter that
            // named the member is not echoed back.
            resultOpt.ParaData = null;
            resultOpt.ReturnData = null;

            // Each object case reads ObjectData as the serialized definition of the type that
            // matches Table, and stores the key returned by the insert call in ObjectId. A Table
            // value with no case here leaves the reply as copied, with its three data fields
            // already cleared.
            switch (Oprator.Table)
            {
                case DefinitionTableType.dtt_Task:
                    {
                        // The type passed to DefinitionTranstor must be the one the sender
                        // serialized for dtt_Task; ObjectData is handed to GetObj without a null
                        // check.
                        TaskDefine Task = CaltaFen.ROL.BM.BusinessInterface.DefinitionTranstor<TaskDefine>.GetObj(Oprator.ObjectData);
                        // A fresh factory instance and controller are fetched for this single
                        // call; every case in all four handlers repeats this pattern.
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().InsertTaskDefine(Task);
                        break;
                    }
                case DefinitionTableType.dtt_FormGroup:
                    {
                        CaltaFen.ROL.Definitions.FormGroup FormGroup = DefinitionTranstor<CaltaFen.ROL.Definitions.FormGroup>.GetObj(Oprator.ObjectData);
                        // Tasks, form groups, forms, data regions and data links go to the view
                        // design-time controller; fields, tables and field groups go to the data
                        // definitions controller.
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().InsertFormGroup(FormGroup);
                        break;
                    }
                case DefinitionTableType.dtt_Form:
                    {
                        FormDefine Form = DefinitionTranstor<FormDefine>.GetObj(Oprator.ObjectData);
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().InsertFormDefine(Form);
                        break;
                    }
                case DefinitionTableType.dtt_DataRegion:
                    {
                        DataRegionDefine DataRegion = DefinitionTranstor<DataRegionDefine>.GetObj(Oprator.ObjectData);
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().InsertDataRegionDefine(DataRegion);
                        break;
                    }
                case DefinitionTableType.dtt_DataLink:
                    {
                        DataLinkDefine DataLink = DefinitionTranstor<DataLinkDefine>.GetObj(Oprator.ObjectData);
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().InsertDataLinkDefine(DataLink);
                        break;
                    }
                case DefinitionTableType.dtt_Field:
                    {
                        FieldDefine Field = DefinitionTranstor<FieldDefine>.GetObj(Oprator.ObjectData);
                        // The data definitions factory exposes its design-time controller as
                        // GetDesignTimeController, while the view factory uses
                        // GetDesignTimeViewController.
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().InsertFieldDefine(Field);
                        break;
                    }
                case DefinitionTableType.dtt_Table:
                    {
                        TableDefine Table = DefinitionTranstor<TableDefine>.GetObj(Oprator.ObjectData);
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().InsertTableDefine(Table);
                        break;
                    }
                case DefinitionTableType.dtt_FieldGroup:
                    {
                        FieldGroup FieldGroup = DefinitionTranstor<FieldGroup>.GetObj(Oprator.ObjectData);
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().InsertFieldGroup(FieldGroup);
                        break;
                    }
                case DefinitionTableType.dtt_Formula:
                    {
                        FormulaDefine Formula = DefinitionTranstor<FormulaDefine>.GetObj(Oprator.ObjectData);
                        // The formula factory's accessor is the lower-case
                        // getDesignTimeController, unlike the other factories; formulas and
                        // schemes both go through it.
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController().InsertFormulaDefine(Formula);
                        break;
                    }
                case DefinitionTableType.dtt_FormulaScheme:
                    {
                        FormulaSchemeDefine FormulaScheme = DefinitionTranstor<FormulaSchemeDefine>.GetObj(Oprator.ObjectData);
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController().InsertFormulaSchemeDefine(FormulaScheme);
                        break;
                    }
                case DefinitionTableType.dtt_Print:
                    {
                        PrintTemplet Print = DefinitionTranstor<PrintTemplet>.GetObj(Oprator.ObjectData);
                        // Print templates and their groups go through the print template factory's
                        // controller.
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.PrintTempletManagerFactory.NewInstance().GetDesignTimeController().InsertPrintTemplet(Print);
                        break;
                    }
                case DefinitionTableType.dtt_PrintGroup:
                    {
                        PrintTempletGroup PrintGroup = DefinitionTranstor<PrintTempletGroup>.GetObj(Oprator.ObjectData);
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.PrintTempletManagerFactory.NewInstance().GetDesignTimeController().InsertPrintTempletGroup(PrintGroup);
                        break;
                    }
                case DefinitionTableType.dtt_FormGroupLink:
                    {
                        // A link insert creates no object. ObjectId names the group and the first
                        // parameter holds the member's id, so the reply's ObjectId is not a new
                        // key. Without ParaData nothing is linked, but a reply is still returned.
                        if (Oprator.ParaData != null)
                        {
                            DefinitionParaList paralist = DefinitionTranstor<DefinitionParaList>.GetObj(Oprator.ParaData);
                            // Only the first parameter is read, as an int; its name and any
                            // further entries in the list are ignored.
                            int formId = DefinitionTranstor<int>.GetObj(paralist.GetFirtParaData());
                            // Both ids must be positive, otherwise the link is skipped without
                            // notice. Example: ObjectId 5 with formId 0 adds nothing.
                            if (Oprator.ObjectId > 0 && formId > 0)
                            {
                                // The call takes the form id first and the group id second, the
                                // reverse of the order in which the request carries them.
                                CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().AddFormToGroup(formId, Oprator.ObjectId);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_FieldGroupLink:
                    {
                        // Same layout as the form group link: ObjectId is the field group and the
                        // first parameter is the field id.
                        if (Oprator.ParaData != null)
                        {
                            DefinitionParaList paralist = DefinitionTranstor<DefinitionParaList>.GetObj(Oprator.ParaData);
                            int fieldId = DefinitionTranstor<int>.GetObj(paralist.GetFirtParaData());
                            // A zero or negative id on either side skips AddFieldToGroup, and the
                            // reply is still returned.
                            if (Oprator.ObjectId > 0 && fieldId > 0)
                            {
                                CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().AddFieldToGroup(fieldId, Oprator.ObjectId);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_EntityView:
                    {
                        EntityViewDefine EntityView = DefinitionTranstor<EntityViewDefine>.GetObj(Oprator.ObjectData);
                        // Entity views use their own design-time controller, obtained from the
                        // same data definitions factory as fields and tables.
                        resultOpt.ObjectId = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController().InsertEntityView(EntityView);
                        break;
                    }
            }
            // The reply is returned for every Table value, so an insert always yields one element
            // in the DoOprators result, even when nothing was inserted.
            return resultOpt;
        }
        #endregion

        #region 更新说明
        /// <summary>
        /// 更新命令处理。
        /// </summary>
        /// <param name="Oprator">相关更新操作的表达式元素</param>
        /// <returns>处理后的表达式元素</returns>
        public DefinitionOprator DoUpdate(DefinitionOprator Oprator)
        {
            // Each case deserializes the full definition from ObjectData and passes it to the
            // matching controller's update call. No update case reads the request's ObjectId or
            // ParaData.
            switch (Oprator.Table)
            {
                case DefinitionTableType.dtt_Task:
                    {
                        TaskDefine Task = DefinitionTranstor<TaskDefine>.GetObj(Oprator.ObjectData);
                        // Any value returned by the update calls is not kept.
                        CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().UpdateTaskDefine(Task);
                        break;
                    }
                case DefinitionTableType.dtt_FormGroup:
                    {
                        CaltaFen.ROL.Definitions.FormGroup FormGroup = DefinitionTranstor<CaltaFen.ROL.Definitions.FormGroup>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().UpdateFormGroup(FormGroup);
                        break;
                    }
                case DefinitionTableType.dtt_Form:
                    {
                        FormDefine Form = DefinitionTranstor<FormDefine>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().UpdateFormDefine(Form);
                        break;
                    }
                case DefinitionTableType.dtt_DataRegion:
                    {
                        DataRegionDefine DataRegion = DefinitionTranstor<DataRegionDefine>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().UpdateDataRegionDefine(DataRegion);
                        break;
                    }
                case DefinitionTableType.dtt_DataLink:
                    {
                        DataLinkDefine DataLink = DefinitionTranstor<DataLinkDefine>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().UpdateDataLinkDefine(DataLink);
                        break;
                    }
                case DefinitionTableType.dtt_Field:
                    {
                        FieldDefine Field = DefinitionTranstor<FieldDefine>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().UpdateFieldDefine(Field);
                        break;
                    }
                case DefinitionTableType.dtt_Table:
                    {
                        TableDefine Table = DefinitionTranstor<TableDefine>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().UpdateTableDefine(Table);
                        break;
                    }
                case DefinitionTableType.dtt_FieldGroup:
                    {
                        FieldGroup FieldGroup = DefinitionTranstor<FieldGroup>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().UpdateFieldGroup(FieldGroup);
                        break;
                    }
                case DefinitionTableType.dtt_Formula:
                    {
                        FormulaDefine Formula = DefinitionTranstor<FormulaDefine>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController().UpdateFormulaDefine(Formula);
                        break;
                    }
                case DefinitionTableType.dtt_FormulaScheme:
                    {
                        FormulaSchemeDefine FormulaScheme = DefinitionTranstor<FormulaSchemeDefine>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController().UpdateFormulaSchemeDefine(FormulaScheme);
                        break;
                    }
                case DefinitionTableType.dtt_Print:
                    {
                        PrintTemplet Print = DefinitionTranstor<PrintTemplet>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.PrintTempletManagerFactory.NewInstance().GetDesignTimeController().UpdatePrintTemplet(Print);
                        break;
                    }
                case DefinitionTableType.dtt_PrintGroup:
                    {
                        PrintTempletGroup PrintGroup = DefinitionTranstor<PrintTempletGroup>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.PrintTempletManagerFactory.NewInstance().GetDesignTimeController().UpdatePrintTempletGroup(PrintGroup);
                        break;
                    }
                case DefinitionTableType.dtt_EntityView:
                    {
                        EntityViewDefine EntityView = DefinitionTranstor<EntityViewDefine>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController().UpdateEntityView(EntityView);
                        break;
                    }
                // The link tables have no update case and land here, so updating a link does
                // nothing.
                default:
                    break;
            }
            // Updates never produce a reply element: DoOprators drops this null, so a batch result
            // holds nothing for an update.
            return null;
        }
        #endregion

        #region 查询说明
        /// <summary>
        /// 查询命令处理。
        /// </summary>
        /// <param name="Oprator">相关查询操作的表达式元素</param>
        /// <returns>处理后的表达式元素</returns>
        public DefinitionOprator DoQuery(DefinitionOprator Oprator)
        {
            // The reply copies the request's header fields and clears the payload. It is marked
            // OptResult, which sets it apart from the requests; the found object, if any, is
            // placed serialized in ReturnData.
            DefinitionOprator resultOpt = new DefinitionOprator();
            resultOpt.CopyFrom(Oprator);
            resultOpt.ObjectData = null;
            resultOpt.ParaData = null;
            resultOpt.ReturnData = null;
            resultOpt.OptType = DefinitionOpratorType.OptResult;
            // Most tables can be looked up only by a positive ObjectId; Task, FormGroup and Form
            // also accept parameters when ObjectId is zero or negative. A miss, a non-positive id
            // on an id-only table, or an unhandled Table all give a reply with ReturnData null
            // rather than an exception from this method.
            switch (Oprator.Table)
            {
                case DefinitionTableType.dtt_Task:
                    {
                        IDesignTimeViewController dtView = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
                        TaskDefine Task = null;
                        // A positive id takes precedence, and the parameters are then not read at
                        // all.
                        if (Oprator.ObjectId > 0)
                        {
                            Task = dtView.QueryTaskDefine(Oprator.ObjectId);
                        }
                        else
                        {
                            if (Oprator.ParaData != null)
                            {
                                DefinitionParaList paralist = DefinitionTranstor<DefinitionParaList>.GetObj(Oprator.ParaData);
                                // All three candidates are read up front, and the order of the
                                // if-chain below sets their precedence: an entry named taskCode
                                // first, then one named filefix, then the first entry read as a
                                // code. Example: a list holding only filefix goes to
                                // QueryTaskDefineByFilefix.
                                byte[] taskCode = paralist.GetParaData("taskCode");
                                byte[] filefixdata = paralist.GetParaData("filefix");
                                byte[] taskCode1 = paralist.GetFirtParaData();
                                // taskCode1 is also non-null when taskCode exists, so the third
                                // branch is reached only when neither named entry is present. An
                                // entry under any other name is then used as a code.
                                if (taskCode != null)
                                {
                                    string code = DefinitionTranstor<string>.GetObj(taskCode);
                                    Task = dtView.QueryTaskDefineByCode(code);
                                }
                                else if (filefixdata != null)
                                {
                                    string filefix = DefinitionTranstor<string>.GetObj(filefixdata);
                                    Task = dtView.QueryTaskDefineByFilefix(filefix);
                                }
                                else if (taskCode1 != null)
                                {
                                    string code = DefinitionTranstor<string>.GetObj(taskCode1);
                                    Task = dtView.QueryTaskDefineByCode(code);
                                }
                            }
                        }
                        if (Task != null)
                        {
                            // Task replies always hold a single TaskDefine, whichever branch found
                            // it; with no match ReturnData stays null.
                            resultOpt.ReturnData = DefinitionTranstor<TaskDefine>.GetData(Task);
                        }
                        break;
                    }
                case DefinitionTableType.dtt_FormGroup:
                    {
                        CaltaFen.ROL.Definitions.FormGroup FormGroup = null;
                        IDesignTimeViewController dtView = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
                        // By id the reply holds one FormGroup, but by parameters it holds a
                        // List<FormGroup>, so the caller must deserialize according to how it
                        // asked.
                        if (Oprator.ObjectId > 0)
                        {
                            FormGroup = dtView.QueryFormGroup(Oprator.ObjectId);
                            if (FormGroup != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<CaltaFen.ROL.Definitions.FormGroup>.GetData(FormGroup);
                            }
                        }
                        else
                        {
                            if (Oprator.ParaData != null)
                            {
                                DefinitionParaList paralist = DefinitionTranstor<DefinitionParaList>.GetObj(Oprator.ParaData);
                                List<CaltaFen.ROL.Definitions.FormGroup> FormGroups = null;
                                // More than one parameter selects the search within a task, using
                                // the entries named taskId and formGroupTitle. Exactly one
                                // parameter is read as a title and searched across all tasks, and
                                // an empty list runs no query. Example: a list with taskId and
                                // formGroupTitle has Count 2 and takes this branch.
                                if (paralist.Count > 1)
                                {
                                    byte[] taskIdData = paralist.GetParaData("taskId");
                                    byte[] formGroupTitleData = paralist.GetParaData("formGroupTitle");
                                    int taskId = DefinitionTranstor<int>.GetObj(taskIdData);
                                    string formGroupTitle = DefinitionTranstor<string>.GetObj(formGroupTitleData);
                                    FormGroups = dtView.QueryFormGroupByTitleInTask(taskId, formGroupTitle);
                                }
                                else if (paralist.Count > 0)
                                {
                                    // With a single parameter its name is ignored, and the first
                                    // entry is read as the title.
                                    byte[] formGroupTitleData = paralist.GetFirtParaData();
                                    string formGroupTitle = DefinitionTranstor<string>.GetObj(formGroupTitleData);
                                    FormGroups = dtView.QueryFormGroupsByTitle(formGroupTitle);
                                }
                                if (FormGroups != null)
                                {
                                    // Only a non-null list is serialized. An empty list from the
                                    // controller is still sent back as a serialized empty list,
                                    // which differs from a ReturnData of null.
                                    resultOpt.ReturnData = DefinitionTranstor<List<CaltaFen.ROL.Definitions.FormGroup>>.GetData(FormGroups);
                                }
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_Form:
                    {
                        FormDefine Form = null;
                        IDesignTimeViewController dtView = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
                        // Unlike FormGroup, the search within a task returns a single FormDefine
                        // while the one-parameter code search returns a List<FormDefine>. The
                        // ReturnData type therefore changes with the branch taken, as well as with
                        // id versus parameters.
                        if (Oprator.ObjectId > 0)
                        {
                            Form = dtView.QueryFormById(Oprator.ObjectId);
                            if (Form != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<FormDefine>.GetData(Form);
                            }
                        }
                        else
                        {
                            if (Oprator.ParaData != null)
                            {
                                DefinitionParaList paralist = DefinitionTranstor<DefinitionParaList>.GetObj(Oprator.ParaData);
                                List<FormDefine> Forms = null;
                                // Two or more parameters look up the form by the entries named
                                // taskId and formDefineCode within that task; one parameter
                                // searches every form with that code; an empty list runs no query.
                                if (paralist.Count > 1)
                                {
                                    byte[] taskIdData = paralist.GetParaData("taskId");
                                    byte[] formDefineCodeData = paralist.GetParaData("formDefineCode");
                                    int taskId = DefinitionTranstor<int>.GetObj(taskIdData);
                                    string formCode = DefinitionTranstor<string>.GetObj(formDefineCodeData);
                                    Form = dtView.QueryFormByCodeInTask(taskId, formCode);
                                    if (Form != null)
                                    {
                                        resultOpt.ReturnData = DefinitionTranstor<FormDefine>.GetData(Form);
                                    }
                                }
                                else if (paralist.Count > 0)
                                {
                                    // The first entry is read as the form code whatever its name.
                                    byte[] formCodeData = paralist.GetFirtParaData();
                                    string formCode = DefinitionTranstor<string>.GetObj(formCodeData);
                                    Forms = dtView.QueryFormsByCode(formCode);
                                    if (Forms != null)
                                    {
                                        resultOpt.ReturnData = DefinitionTranstor<List<FormDefine>>.GetData(Forms);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_DataRegion:
                    {
                        DataRegionDefine DataRegion = null;
                        IDesignTimeViewController dtView = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
                        // Data regions, like every table below this one, can only be found by a
                        // positive ObjectId; parameters are ignored.
                        if (Oprator.ObjectId > 0)
                        {
                            DataRegion = dtView.QueryDataRegionDefine(Oprator.ObjectId);
                            if (DataRegion != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<DataRegionDefine>.GetData(DataRegion);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_DataLink:
                    {
                        // In each id-only case below, the controller is fetched inside the id
                        // check, so a non-positive id makes no controller call.
                        if (Oprator.ObjectId > 0)
                        {
                            DataLinkDefine DataLink = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryDataLinkDefine(Oprator.ObjectId);
                            if (DataLink != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<DataLinkDefine>.GetData(DataLink);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_Field:
                    {
                        if (Oprator.ObjectId > 0)
                        {
                            FieldDefine Field = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldDefine(Oprator.ObjectId);
                            if (Field != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<FieldDefine>.GetData(Field);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_Table:
                    {
                        if (Oprator.ObjectId > 0)
                        {
                            TableDefine Table = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryTableDefine(Oprator.ObjectId);
                            if (Table != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<TableDefine>.GetData(Table);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_FieldGroup:
                    {
                        if (Oprator.ObjectId > 0)
                        {
                            FieldGroup FieldGroup = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldGroup(Oprator.ObjectId);
                            if (FieldGroup != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<FieldGroup>.GetData(FieldGroup);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_Formula:
                    {
                        if (Oprator.ObjectId > 0)
                        {
                            FormulaDefine Formula = CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController().QueryFormulaDefine(Oprator.ObjectId);
                            if (Formula != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<FormulaDefine>.GetData(Formula);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_FormulaScheme:
                    {
                        if (Oprator.ObjectId > 0)
                        {
                            FormulaSchemeDefine FormulaScheme = CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController().QueryFormulaSchemeDefine(Oprator.ObjectId);
                            if (FormulaScheme != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<FormulaSchemeDefine>.GetData(FormulaScheme);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_Print:
                    {
                        if (Oprator.ObjectId > 0)
                        {
                            PrintTemplet Print = CaltaFen.ROL.Definitions.PrintTempletManagerFactory.NewInstance().GetDesignTimeController().QueryPrintTempletById(Oprator.ObjectId);
                            if (Print != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<PrintTemplet>.GetData(Print);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_PrintGroup:
                    {
                        if (Oprator.ObjectId > 0)
                        {
                            PrintTempletGroup PrintGroup = CaltaFen.ROL.Definitions.PrintTempletManagerFactory.NewInstance().GetDesignTimeController().QueryPrintTempletGroupById(Oprator.ObjectId);
                            if (PrintGroup != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<PrintTempletGroup>.GetData(PrintGroup);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_FormGroupLink:
                    {
                        // Listing the forms of a group needs ParaData to be present, even though
                        // both flags are optional; with ParaData null the reply carries no data
                        // even for a valid group id.
                        if (Oprator.ParaData != null)
                        {
                            DefinitionParaList paralist = DefinitionTranstor<DefinitionParaList>.GetObj(Oprator.ParaData);
                            byte[] isRecursionData = paralist.GetParaData("isRecursion");
                            // A missing flag counts as false. The null test comes first, so GetObj
                            // is only called for flags that were actually sent.
                            bool isRecursion = isRecursionData != null && DefinitionTranstor<bool>.GetObj(isRecursionData);
                            byte[] withoutBinaryData = paralist.GetParaData("withoutBinaryData");
                            bool isWithoutBinaryData = withoutBinaryData != null && DefinitionTranstor<bool>.GetObj(withoutBinaryData);

                            List<FormDefine> Forms = null;
                            // Here ObjectId is the group id, not a form id.
                            if (Oprator.ObjectId > 0)
                            {
                                // The withoutBinaryData flag chooses between two controller calls,
                                // and isRecursion is passed unchanged to both. Example:
                                // isRecursion true with withoutBinaryData absent calls
                                // GetAllFormsInGroup(id, true).
                                if (!isWithoutBinaryData)
                                {
                                    Forms = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().GetAllFormsInGroup(Oprator.ObjectId, isRecursion);
                                }
                                else
                                {
                                    Forms = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().GetAllFormsInGroupWithoutBinaryData(Oprator.ObjectId, isRecursion);
                                }
                                if (Forms != null)
                                {
                                    // Both calls give a List<FormDefine>, so ReturnData has the
                                    // same type whichever flag was set.
                                    resultOpt.ReturnData = DefinitionTranstor<List<FormDefine>>.GetData(Forms);
                                }
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_FieldGroupLink:
                    {
                        // Field group membership needs only the group id; no parameters are read,
                        // unlike the form group link case.
                        if (Oprator.ObjectId > 0)
                        {
                            List<FieldDefine> Fields = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().GetAllFieldsInGroup(Oprator.ObjectId);
                            if (Fields != null)
                            {
                                // The reply holds a List<FieldDefine>; a non-positive group id
                                // leaves ReturnData null.
                                resultOpt.ReturnData = DefinitionTranstor<List<FieldDefine>>.GetData(Fields);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_EntityView:
                    {
                        if (Oprator.ObjectId > 0)
                        {
                            // Entity views are fetched through their own controller from the data
                            // definitions factory.
                            EntityViewDefine EntityView = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController().QueryEntityView(Oprator.ObjectId);
                            if (EntityView != null)
                            {
                                resultOpt.ReturnData = DefinitionTranstor<EntityViewDefine>.GetData(EntityView);
                            }
                        }
                        break;
                    }
            }
            // Every query yields exactly one reply element. Updates and deletes in the same batch
            // are dropped from the result, so callers pairing replies with requests cannot rely on
            // position alone.
            return resultOpt;
        }
        #endregion

        #region 删除说明
        /// <summary>
        /// 删除命令处理。
        /// </summary>
        /// <param name="Oprator">相关删除操作的表达式元素</param>
        /// <returns>处理后的表达式元素</returns>
        public DefinitionOprator DoDelete(DefinitionOprator Oprator)
        {
            // Object deletes take the target id from ObjectId. Tasks, forms, data regions, tables
            // and field groups also pass WithEntity to the controller; the other tables do not.
            switch (Oprator.Table)
            {
                case DefinitionTableType.dtt_Task:
                    {
                        // WithEntity is forwarded unchanged; what it removes beyond the definition
                        // is left to the controller.
                        CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().DeleteTaskDefine(Oprator.ObjectId, Oprator.WithEntity);
                        break;
                    }
                case DefinitionTableType.dtt_FormGroup:
                    {
                        // Form groups, data links, fields, formulas, schemes and print objects are
                        // deleted by id alone.
                        CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().DeleteFormGroup(Oprator.ObjectId);
                        break;
                    }
                case DefinitionTableType.dtt_Form:
                    {
                        CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().DeleteFormDefine(Oprator.ObjectId, Oprator.WithEntity);
                        break;
                    }
                case DefinitionTableType.dtt_DataRegion:
                    {
                        CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().DeleteDataRegionDefine(Oprator.ObjectId, Oprator.WithEntity);
                        break;
                    }
                case DefinitionTableType.dtt_DataLink:
                    {
                        CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().DeleteDataLinkDefine(Oprator.ObjectId);
                        break;
                    }
                case DefinitionTableType.dtt_Field:
                    {
                        CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().DeleteFieldDefine(Oprator.ObjectId);
                        break;
                    }
                case DefinitionTableType.dtt_Table:
                    {
                        // Table deletes go to the data definitions controller and, like tasks and
                        // forms, also pass WithEntity.
                        CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().DeleteTableDefine(Oprator.ObjectId, Oprator.WithEntity);
                        break;
                    }
                case DefinitionTableType.dtt_FieldGroup:
                    {
                        FieldGroup FieldGroup = DefinitionTranstor<FieldGroup>.GetObj(Oprator.ObjectData);
                        CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().DeleteFieldGroup(Oprator.ObjectId, Oprator.WithEntity);
                        break;
                    }
                case DefinitionTableType.dtt_Formula:
                    {
                        CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController().DeleteFormulaDefine(Oprator.ObjectId);
                        break;
                    }
                case DefinitionTableType.dtt_FormulaScheme:
                    {
                        CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController().DeleteFormulaSchemeDefine(Oprator.ObjectId);
                        break;
                    }
                case DefinitionTableType.dtt_Print:
                    {
                        // Print templates and groups use the Del-prefixed calls of the print
                        // controller, unlike the Delete-prefixed calls elsewhere.
                        CaltaFen.ROL.Definitions.PrintTempletManagerFactory.NewInstance().GetDesignTimeController().DelPrintTempletById(Oprator.ObjectId);
                        break;
                    }
                case DefinitionTableType.dtt_PrintGroup:
                    {
                        CaltaFen.ROL.Definitions.PrintTempletManagerFactory.NewInstance().GetDesignTimeController().DelPrintTempletGroup(Oprator.ObjectId);
                        break;
                    }
                case DefinitionTableType.dtt_FormGroupLink:
                    {
                        // Same id layout as the link insert: ObjectId is the group and the first
                        // parameter is the form id. Without ParaData nothing is removed.
                        if (Oprator.ParaData != null)
                        {
                            DefinitionParaList paralist = DefinitionTranstor<DefinitionParaList>.GetObj(Oprator.ParaData);
                            int formId = DefinitionTranstor<int>.GetObj(paralist.GetFirtParaData());
                            // Both ids must be positive; otherwise RemoveFormFromGroup is not
                            // called. It takes the form id first and the group id second.
                            if (Oprator.ObjectId > 0 && formId > 0)
                            {
                                CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().RemoveFormFromGroup(formId, Oprator.ObjectId);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_FieldGroupLink:
                    {
                        if (Oprator.ParaData != null)
                        {
                            // Mirrors the field group link insert: the first parameter is the
                            // field id and ObjectId is the group.
                            DefinitionParaList paralist = DefinitionTranstor<DefinitionParaList>.GetObj(Oprator.ParaData);
                            int fieldId = DefinitionTranstor<int>.GetObj(paralist.GetFirtParaData());
                            if (Oprator.ObjectId > 0 && fieldId > 0)
                            {
                                // Called only when both ids are positive, with the field id first.
                                CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().RemoveFieldFromGroup(fieldId, Oprator.ObjectId);
                            }
                        }
                        break;
                    }
                case DefinitionTableType.dtt_EntityView:
                    {
                        if (Oprator.ParaData != null)
                        {
                            EntityViewDefine EntityView = DefinitionTranstor<EntityViewDefine>.GetObj(Oprator.ObjectData);
                            CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController().DeleteEntityView(EntityView.ID);
                        }
                        break;
                    }
            }
            // Deletes, like updates, give no reply element, and nothing about the outcome of the
            // controller calls is reported back.
            return null;
        }
        #endregion
    }
}
