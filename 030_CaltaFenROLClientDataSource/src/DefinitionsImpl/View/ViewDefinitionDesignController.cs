/*
 * Forwards the design-time definition operations of IDesignTimeViewController (tasks, forms, form
 * groups, data regions, data links, fields, task period and expand definitions) to model methods
 * by name, through one ParamModelCaller that is built on first use and then reused. Each public
 * method packs its arguments in order into a fresh List<object>, writes a method-name string and
 * that list onto the shared caller, runs Call(), and in the non-void methods casts
 * Provider["Result"] to its return type. The caller is configured once with FactoryDesc, a lazily
 * built ControllerDesc and InstanceTime.Design, so FactoryDesc has to be assigned before the first
 * operation. Apart from that caller and its two descriptions, the class keeps no state between
 * calls.
 */
namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.View
{
    using System.Collections.Generic;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.DataModel.Impl;
    using CaltaFen.ROL.Definitions.Common;

    /// <summary>
    /// 视图类定义设计控制器。
    /// </summary>
    internal class ViewDefinitionDesignController : IDesignTimeViewController
    {
        #region 成员变量

        /// <summary>
        /// Created by InitCaller on the first read of ModelCaller and then reused by every
        /// operation. Each operation overwrites its MethodName and ParameterList before calling it,
        /// so its contents always reflect the most recent operation.
        /// </summary>
        private ParamModelCaller _modelCaller;

        /// <summary>
        /// Stays null until the ControllerDesc getter first runs, which happens inside InitCaller.
        /// After that the same object is kept for the lifetime of this controller.
        /// </summary>
        private ControllerDesc _controllerDesc;

        #endregion

        #region 公共属性

        /// <summary>
        /// 获取或设置调用模型的工厂描述对象。
        /// </summary>
        public FactoryDesc FactoryDesc { get; set; }

        #endregion

        #region 私有属性

        /// <summary>
        /// 获取或设置模型调用器实例。
        /// </summary>
        private ParamModelCaller ModelCaller
        {
            // Every read goes through InitCaller, so operations never see an unconfigured caller.
            // After the first read the only extra cost is the IsInited check.
            get
            {
                this.InitCaller();
                return _modelCaller;
            }
            set { _modelCaller = value; }
        }

        /// <summary>
        /// Guards InitCaller. Nothing in this class resets it, so once it is true the caller and
        /// the FactoryDesc reference it captured stay fixed for this controller's lifetime.
        /// </summary>
        private bool IsInited { get; set; }

        /// <summary>
        /// Builds and configures the shared caller once. FactoryDesc is read at that moment: if it
        /// is still null, the caller is given null, and assigning FactoryDesc afterwards reaches
        /// neither the caller nor the cached ControllerDesc.
        /// </summary>
        private void InitCaller()
        {
            if (!IsInited)
            {
                this._modelCaller = new ParamModelCaller();
                // This copies the reference held in FactoryDesc at this moment. Assigning a
                // different object to FactoryDesc later replaces the property value but not the
                // caller's copy.
                this._modelCaller.FactoryDescribe = this.FactoryDesc;
                // Reading ControllerDesc here triggers its lazy construction, which also reads
                // FactoryDesc. As a result, the caller and the controller description are built
                // from the same factory object.
                this._modelCaller.CallControllerDescribe = this.ControllerDesc;
                // The caller itself is marked as design-time, while the controller description
                // built in the ControllerDesc getter is tagged InstanceTime.All.
                this._modelCaller.InstanceTime = InstanceTime.Design;
                // Set only after every step above has completed. If the constructor or a setter
                // above throws, IsInited stays false and the next read of ModelCaller builds a
                // fresh caller.
                IsInited = true;
            }
        }

        #endregion

        #region 私有属性

        /// <summary>
        /// Describes this controller to the caller using a fixed name, the
        /// IDesignTimeViewController interface as its type, InstanceTime.All, and whatever
        /// FactoryDesc holds when it is first built.
        /// </summary>
        private ControllerDesc ControllerDesc
        {
            get
            {
                // Built once. Later reads return the same object, even if FactoryDesc has been
                // reassigned since then.
                if (this._controllerDesc == null)
                {                 
                    this._controllerDesc = new ControllerDesc();
                    // The name is a fixed literal, not derived from the class, so renaming this
                    // class does not change what the caller receives.
                    this._controllerDesc.ControllerName = "DesignTimeViewController";
                    this._controllerDesc.ControllerTime = InstanceTime.All;
                    this._controllerDesc.ControllerType = typeof(IDesignTimeViewController);

                    // Any exception raised by the Factory assignment is discarded. The description
                    // is still cached and returned, so a failure here only surfaces later, if at
                    // all.
                    try
                    {
                        this._controllerDesc.Factory = this.FactoryDesc;
                    }
                    catch
                    {
                    }
                }
                return _controllerDesc;
            }
        }

        #endregion

        #region IDesignTimeViewController 成员

        /// <summary>
        /// 指定任务 ID 查询任务定义。
        /// </summary>
        /// <param name="taskId">待查询的任务 ID。</param>
        /// <returns>与指定任务 ID 相关的任务定义。</returns>
        public TaskDefine QueryTaskDefine(int taskId)
        {
            // Arguments travel by position in a List<object>. The int is boxed, so a task ID of 7
            // is sent as the single-element list [7].
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            // MethodName and ParameterList must both be set before Call(). The caller is shared,
            // so a property left unset would still hold the previous operation's value.
            ModelCaller.MethodName = "QueryTaskDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // The result is read from the provider under the key "Result" and cast. A null result
            // comes back as null, and an object of an unrelated type throws InvalidCastException.
            return (TaskDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定任务编码查询任务定义。
        /// </summary>
        /// <param name="code">任务编码。</param>
        /// <returns>与指定编码相关的任务定义。</returns>
        public TaskDefine QueryTaskDefineByCode(string code)
        {
            // A null code is still added, giving the list [null]. The shape of the call is
            // therefore the same for every input, and any null handling is left to the called
            // model method.
            List<object> parameterList = new List<object>();
            parameterList.Add(code);
            ModelCaller.MethodName = "QueryTaskDefineByCode";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (TaskDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定任务的后缀查询任务定义。
        /// </summary>
        /// <param name="filefix">任务的后缀。</param>
        /// <returns>与指定后缀相关的任务定义。</returns>
        public TaskDefine QueryTaskDefineByFilefix(string filefix)
        {
            // Same single-argument pattern as QueryTaskDefine; the suffix string is the only
            // element.
            List<object> parameterList = new List<object>();
            parameterList.Add(filefix);
            ModelCaller.MethodName = "QueryTaskDefineByFilefix";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (TaskDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定窗体 ID 查询窗体定义。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <returns><see cref="FormDefine"/> 类定义的对象。</returns>
        public FormDefine QueryFormById(int formId)
        {
            // The form ID is the only element. QueryFormDefineByIdWithoutBinaryData and
            // QueryRuntimeFormDefineById take the same single ID but send different method names.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "QueryFormById";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (FormDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定任务 ID 和窗体代码查询窗体定义。
        /// </summary>
        /// <param name="taskId">任务 ID。</param>
        /// <param name="formDefineCode">窗体定义编号。</param>
        /// <returns><see cref="FormDefine"/> 类的对象。</returns>
        public FormDefine QueryFormByCodeInTask(int taskId, string formDefineCode)
        {
            // The order is fixed: task ID first, then code. For example, (12, "F01") becomes [12,
            // "F01"], and swapping the two Add calls would send each value in the other's
            // position.
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            parameterList.Add(formDefineCode);
            ModelCaller.MethodName = "QueryFormByCodeInTask";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (FormDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 从窗体中获取旧版本报表数据流。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <returns>旧版本（未转换成新版本）的报表格式字符串，如果为空，则表明窗体中没有命名对应的数据流。</returns>
        public string GetReportDataFromForm(int formId)
        {
            // Sends only the form ID. This pairs with SetReportDataToForm, which sends the same ID
            // followed by the data string.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "GetReportDataFromForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // A null Result passes the string cast and is returned as null, so a caller of this
            // method can receive null as well as a string.
            return (string)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 从窗体中获取表格存储的数据。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <returns>存储表格数据的 <see cref="string"/> 类的对象。</returns>
        public string GetExcelDataFromForm(int formId)
        {
            // Read counterpart of SetExcelDataToForm. The same form ID is the first element in
            // both, and the setter adds the data string as a second element.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "GetExcelDataFromForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (string)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 从窗体中获取纯文本存储的数据。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <returns>存储纯文本数据的 <see cref="string"/> 类的对象。</returns>
        public string GetTextDataFromForm(int formId)
        {
            // Read counterpart of SetTextDataToForm, with the form ID as the only element.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "GetTextDataFromForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (string)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 由窗体组 ID 查询窗体组定义。
        /// </summary>
        /// <param name="formGroupId">窗体组 ID。</param>
        /// <returns>窗体组定义。</returns>
        public FormGroup QueryFormGroup(int formGroupId)
        {
            // The group ID is the only element, and the result is cast to a single FormGroup.
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroupId);
            ModelCaller.MethodName = "QueryFormGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (FormGroup)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 由窗体组 ID 获得窗体组中的窗体列表。
        /// </summary>
        /// <param name="formGroupId">窗体组 ID。</param>
        /// <returns>一个窗体定义集合。</returns>
        public IList<FormDefine> GetAllFormsInGroup(int formGroupId)
        {
            // One-argument overload. GetAllFormsInGroup(int, bool) sends the same method name, so
            // only the list length (1 here, 2 there) tells the two apart.
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroupId);
            ModelCaller.MethodName = "GetAllFormsInGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // Cast to IList<FormDefine>. Any list type implementing that interface passes, so a
            // List<FormDefine> result is accepted here.
            return (IList<FormDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定窗体组 ID 获得窗体组中窗体的个数。
        /// </summary>
        /// <param name="formGroupId">窗体组 ID。</param>
        /// <param name="isRecursion">如果为 true，表示递归获取所有子组中的窗体个数。</param>
        /// <returns>一个整数。</returns>
        public int GetFormsCountInGroup(int formGroupId, bool isRecursion)
        {
            // The bool is boxed as the second element. For example, (4, true) sends [4, true].
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroupId);
            parameterList.Add(isRecursion);
            ModelCaller.MethodName = "GetFormsCountInGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // Unboxing to int needs a boxed Int32: a null Result throws NullReferenceException,
            // and a boxed long throws InvalidCastException.
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定窗体组 ID 获取组中的窗体组。
        /// </summary>
        /// <param name="formGroupId">窗体组 ID。</param>
        /// <returns>窗体组列表。</returns>
        public IList<FormGroup> GetAllGroupsInGroup(int formGroupId)
        {
            // Takes the same group ID as GetChildFormGroups but sends a different method name, and
            // its result is cast to IList<FormGroup> rather than List<FormGroup>.
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroupId);
            ModelCaller.MethodName = "GetAllGroupsInGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (IList<FormGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定任务 ID 查询任务中的窗体组。
        /// </summary>
        /// <param name="taskId">任务 ID。</param>
        /// <returns>窗体组列表。</returns>
        public IList<FormGroup> GetAllFormGroupsInTask(int taskId)
        {
            // The task ID is the only element. QueryRootGroupsByTask takes the same argument but
            // sends its own method name.
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            ModelCaller.MethodName = "GetAllFormGroupsInTask";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (IList<FormGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定数据区 ID 查询数据区定义。
        /// </summary>
        /// <param name="dataRegionId">数据区 ID。</param>
        /// <returns>数据区定义对象。</returns>
        public DataRegionDefine QueryDataRegionDefine(int dataRegionId)
        {
            // The data region ID is the only element, and the result is cast to a single
            // DataRegionDefine.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionId);
            ModelCaller.MethodName = "QueryDataRegionDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (DataRegionDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定数据链接的 ID 查询数据链接定义。
        /// </summary>
        /// <param name="dataLinkId">数据链接的 ID。</param>
        /// <returns>数据链接定义对象。</returns>
        public DataLinkDefine QueryDataLinkDefine(int dataLinkId)
        {
            // One-argument overload. The three-argument QueryDataLinkDefine sends the same method
            // name, so the called model method can only tell them apart by the list length of 1
            // versus 3.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataLinkId);
            ModelCaller.MethodName = "QueryDataLinkDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (DataLinkDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 由数据区 Id 查询数据区关联的指标字典。
        /// </summary>
        /// <param name="dataRegionId">数据区 ID 。</param>
        /// <returns>Dictionary：Key->FieldID ,Value-> FieldDefine 对象。</returns>
        public Dictionary<int, FieldDefine> GetFieldsDictionaryByLinksInRegion(int dataRegionId)
        {
            // The cast requires a Dictionary<int, FieldDefine> or a type derived from it; any
            // other dictionary type throws InvalidCastException. GetAllFieldsByLinksInRegion sends
            // the same argument but returns a list.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionId);
            ModelCaller.MethodName = "GetFieldsDictionaryByLinksInRegion";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (Dictionary<int, FieldDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定窗体的 ID 查询数据链接。
        /// </summary>
        /// <param name="formId">窗体的 ID。</param>
        /// <param name="posX">指定窗体中数据链接的横坐标。</param>
        /// <param name="posY">指定窗体中数据链接的纵坐标。</param>
        /// <returns>与指定的横纵坐标的单元格相链接的数据链接对象。</returns>
        public DataLinkDefine QueryDataLinkDefine(int formId, int posX, int posY)
        {
            // Three positional arguments: form ID, then column, then row. For example, (5, 2, 3)
            // sends [5, 2, 3], and swapping posX and posY would address a different cell.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            parameterList.Add(posX);
            parameterList.Add(posY);
            ModelCaller.MethodName = "QueryDataLinkDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (DataLinkDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 向窗体组中添加一个窗体。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <param name="formGroupId">窗体组 ID。</param>
        public void AddFormToGroup(int formId, int formGroupId)
        {
            // The form ID comes before the group ID, which is the same order RemoveFormFromGroup
            // uses.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            parameterList.Add(formGroupId);
            ModelCaller.MethodName = "AddFormToGroup";
            ModelCaller.ParameterList = parameterList;
            // Void operation: Provider is not read, so the method returns as soon as Call() does.
            ModelCaller.Call();
        }

        /// <summary>
        /// 创建一个新的数据链接定义对象。
        /// </summary>
        public DataLinkDefine CreateDataLinkDefine()
        {
            // There are no arguments, but a new empty list is still assigned, which replaces the
            // previous operation's list on the shared caller.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "CreateDataLinkDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // The new object is produced by the called model method, not by a constructor here.
            // Its type is only checked by the cast.
            return (DataLinkDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 创建一个新的数据区定义对象。
        /// </summary>
        public DataRegionDefine CreateDataRegionDefine()
        {
            // Same zero-argument creation pattern as CreateDataLinkDefine.
            // CreateDataRegionDefines(int) is the counterpart that creates several objects from a
            // count.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "CreateDataRegionDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (DataRegionDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 创建一个新的窗体定义对象。
        /// </summary>
        public FormDefine CreateFormDefine()
        {
            // Zero-argument creation. The returned FormDefine can be passed to InsertFormDefine or
            // AddNewFormDefine.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "CreateFormDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (FormDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 创建一个新的报表组对象。
        /// </summary>
        public FormGroup CreateFormGroup()
        {
            // Zero-argument creation. The returned FormGroup can be passed to InsertFormGroup.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "CreateFormGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (FormGroup)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 创建一个新的任务定义对象。
        /// </summary>
        public TaskDefine CreateTaskDefine()
        {
            // Zero-argument creation. The returned TaskDefine can be passed to InsertTaskDefine.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "CreateTaskDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (TaskDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 删除所有窗体组。
        /// </summary>
        public void DeleteAllFormGroups()
        {
            // No argument is sent, so nothing in this method limits its scope.
            // DeleteFormGroupByTask is the form that is limited to one task.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "DeleteAllFormGroups";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 删除所有窗体。
        /// </summary>
        public void DeleteAllFromDefines()
        {
            List<object> parameterList = new List<object>();
            // The string must match the called model method's name exactly. Renaming this C#
            // method does not change what is sent, and editing the string alone changes which
            // method is called.
            ModelCaller.MethodName = "DeleteAllFromDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 删除数据区中所有数据链接。
        /// </summary>
        /// <param name="dataRegionId">数据区 ID。</param>
        public void DeleteDataLinkByRegionId(int dataRegionId)
        {
            // The region ID is the only element. DeleteDataLinkDefine instead removes one link by
            // its own ID.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionId);
            ModelCaller.MethodName = "DeleteDataLinkByRegionId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 删除指定 ID 的数据链接。
        /// </summary>
        /// <param name="dataLinkId">数据链接 ID。</param>
        public void DeleteDataLinkDefine(int dataLinkId)
        {
            // The link ID is the only element. DeleteDataLinkDefines(int[]) covers several IDs in
            // one call.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataLinkId);
            ModelCaller.MethodName = "DeleteDataLinkDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 删除指定 ID 的数据区。
        /// </summary>
        /// <param name="dataRegionId">数据区 ID。</param>
        /// <param name="delLinkedEntity">如果为true，删除数据区时连同此数据区下的数据链接一起删除；如果为 false，则不删除数据链接。</param>
        public void DeleteDataRegionDefine(int dataRegionId, bool delLinkedEntity)
        {
            // delLinkedEntity is sent as the second element. Whether linked data links are removed
            // is decided by the called model method from that value.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionId);
            parameterList.Add(delLinkedEntity);
            ModelCaller.MethodName = "DeleteDataRegionDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 删除指定 ID 的窗体。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <param name="delLinkedEntity">如果为 true，删除窗体时连同此窗体下的数据区与数据链接一起删除；如果为 false，则不删除数据区与数据链接。</param>
        public void DeleteFormDefine(int formId, bool delLinkedEntity)
        {
            // [formId, delLinkedEntity]. The cascade to data regions and links depends entirely on
            // the boxed bool reaching the model method.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            parameterList.Add(delLinkedEntity);
            ModelCaller.MethodName = "DeleteFormDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 删除指定 ID 的窗体组。
        /// </summary>
        /// <param name="formGroupId">窗体组 ID。</param>
        public void DeleteFormGroup(int formGroupId)
        {
            // The group ID is the only element. There is no flag for linked entities in this call.
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroupId);
            ModelCaller.MethodName = "DeleteFormGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 删除指定任务 ID 中的所有窗体组。
        /// </summary>
        /// <param name="taskId">任务 ID。</param>
        public void DeleteFormGroupByTask(int taskId)
        {
            // The task ID is the only element. DeleteFromDefineByTask is the matching call for
            // forms, and it adds a cascade flag.
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            ModelCaller.MethodName = "DeleteFormGroupByTask";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 删除指定任务 ID 中的所有窗体。
        /// </summary>
        /// <param name="taskId">任务 ID。</param>
        /// <param name="delLinkedEntity">如果为 true，则将删除相应的数据区与数据链接。</param>
        public void DeleteFromDefineByTask(int taskId, bool delLinkedEntity)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            parameterList.Add(delLinkedEntity);
            // As with DeleteAllFromDefines, this literal has to match the called model method's
            // name exactly, independently of the C# method name.
            ModelCaller.MethodName = "DeleteFromDefineByTask";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 删除指定任务 ID 相关的任务定义。
        /// </summary>
        /// <param name="taskId">任务 ID。</param>
        /// <param name="delLinkedEntity">如果为 true，则将删除相应的窗体组、窗体、数据区与数据链接。</param>
        public void DeleteTaskDefine(int taskId, bool delLinkedEntity)
        {
            // [taskId, delLinkedEntity]. Per the parameter description, true widens the delete to
            // groups, forms, regions and links, all decided by the model method.
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            parameterList.Add(delLinkedEntity);
            ModelCaller.MethodName = "DeleteTaskDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 将两个窗体交换位置。
        /// </summary>
        /// <param name="formId1">要交换位置的第一个窗体 ID。</param>
        /// <param name="formId2">要交换位置的第二个窗体 ID。</param>
        public void ExchangeForm(int formId1, int formId2)
        {
            // The two IDs are passed in the order given, so (3, 8) sends [3, 8]. Both IDs go
            // through unchanged, even when they are equal.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId1);
            parameterList.Add(formId2);
            ModelCaller.MethodName = "ExchangeForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 将两个窗体组交换位置。
        /// </summary>
        /// <param name="groupId1">要交换位置的第一个窗体组 ID。</param>
        /// <param name="groupId2">要交换位置的第二个窗体组 ID。</param>
        public void ExchangeFormGroup(int groupId1, int groupId2)
        {
            // Same two-ID pattern as ExchangeForm, applied to form groups.
            List<object> parameterList = new List<object>();
            parameterList.Add(groupId1);
            parameterList.Add(groupId2);
            ModelCaller.MethodName = "ExchangeFormGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 获取数据区中所有与数据链接关联的指标。
        /// </summary>
        /// <param name="dataRegionId">数据区 ID。</param>
        /// <returns>关联的指标定义集合。</returns>
        public List<FieldDefine> GetAllFieldsByLinksInRegion(int dataRegionId)
        {
            // Takes the same region ID as GetFieldsDictionaryByLinksInRegion. This variant returns
            // a flat List<FieldDefine> instead of a dictionary keyed by field ID.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionId);
            ModelCaller.MethodName = "GetAllFieldsByLinksInRegion";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FieldDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 获取报表组中所有的报表。
        /// </summary>
        /// <param name="formGroupId">报表组 ID。</param>
        /// <param name="isRecursion">如果为 true，表示递归获取所有子组中的窗体。</param>
        /// <returns>报表列表。</returns>
        public List<FormDefine> GetAllFormsInGroup(int formGroupId, bool isRecursion)
        {
            // Two-argument overload of GetAllFormsInGroup. It sends the same method name but casts
            // to List<FormDefine> instead of IList<FormDefine>, so here the result must be a
            // List<FormDefine> or a type derived from it.
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroupId);
            parameterList.Add(isRecursion);
            ModelCaller.MethodName = "GetAllFormsInGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 获取窗体中所有的数据链接。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <returns>数据链接集合。</returns>
        public List<DataLinkDefine> GetAllLinksInForm(int formId)
        {
            // The form ID is the only element. GetAllLinksInRegion narrows the same kind of query
            // to one data region.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "GetAllLinksInForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataLinkDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 获取数据区中所有的数据链接。
        /// </summary>
        /// <param name="dataRegionId">数据区 ID。</param>
        /// <returns>数据链接集合。</returns>
        public List<DataLinkDefine> GetAllLinksInRegion(int dataRegionId)
        {
            // The region ID is the only element, and the result is cast to List<DataLinkDefine>.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionId);
            ModelCaller.MethodName = "GetAllLinksInRegion";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataLinkDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 获取窗体中所有的数据区。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <returns>数据区集合。</returns>
        public List<DataRegionDefine> GetAllRegionsInForm(int formId)
        {
            // The form ID is the only element, and the result is cast to List<DataRegionDefine>.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "GetAllRegionsInForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataRegionDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 获取数据区关联的表格样式。
        /// </summary>
        /// <param name="dataRegionId">数据区 ID。</param>
        /// <returns>关联的表格样式定义集合。</returns>
        public List<TableDefine> GetAllTableDefineInRegion(int dataRegionId)
        {
            // The region ID is the only element, and the result is cast to List<TableDefine>.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionId);
            ModelCaller.MethodName = "GetAllTableDefineInRegion";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TableDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 获取所有任务。
        /// </summary>
        /// <returns>任务定义集合。</returns>
        public List<TaskDefine> GetAllTaskDefines()
        {
            // A zero-argument query: the empty list replaces the previous operation's arguments on
            // the shared caller.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllTaskDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TaskDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 获取窗体组下的所有窗体组。
        /// </summary>
        /// <param name="formGroupId">窗体组 ID。</param>
        /// <returns>窗体组集合。</returns>
        public List<FormGroup> GetChildFormGroups(int formGroupId)
        {
            // Same argument as GetAllGroupsInGroup but a different method name, with the result
            // cast to List<FormGroup>.
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroupId);
            ModelCaller.MethodName = "GetChildFormGroups";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 获取包含指定窗体的所有窗体组。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <returns>窗体组集合。</returns>
        public List<FormGroup> GetFormGroupsByFormId(int formId)
        {
            // The form ID is the only element. Per the summary, the result lists groups that
            // contain the form, which is the reverse of GetAllFormsInGroup.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "GetFormGroupsByFormId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 插入一个给定的数据链接定义。
        /// </summary>
        /// <param name="dataLinkDefine">数据链接定义。</param>
        /// <returns>新插入数据链接的ID。</returns>
        public int InsertDataLinkDefine(DataLinkDefine dataLinkDefine)
        {
            // The whole definition object is the single element. The new ID comes back boxed, and
            // unboxing to int throws on null or on any other numeric type.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataLinkDefine);
            ModelCaller.MethodName = "InsertDataLinkDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 插入一个给定的数据区定义。
        /// </summary>
        /// <param name="dataRegionDefine">数据区定义。</param>
        /// <returns>新插入数据区的ID。</returns>
        public int InsertDataRegionDefine(DataRegionDefine dataRegionDefine)
        {
            // Same insert pattern as InsertDataLinkDefine.
            // InsertDataRegionDefines(DataRegionDefine[]) inserts several objects and returns
            // List<int>.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionDefine);
            ModelCaller.MethodName = "InsertDataRegionDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 插入一个给定的窗体定义。
        /// </summary>
        /// <param name="formDefine">窗体定义。</param>
        /// <returns>新插入窗体的ID。</returns>
        public int InsertFormDefine(FormDefine formDefine)
        {
            // Same insert pattern. AddNewFormDefine also sends an owner group ID as a second
            // element.
            List<object> parameterList = new List<object>();
            parameterList.Add(formDefine);
            ModelCaller.MethodName = "InsertFormDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 插入一个给定的报表组定义。
        /// </summary>
        /// <param name="formGroup">报表组定义。</param>
        /// <returns>新插入报表组的ID。</returns>
        public int InsertFormGroup(FormGroup formGroup)
        {
            // Same insert pattern, returning the new group ID unboxed from Provider["Result"].
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroup);
            ModelCaller.MethodName = "InsertFormGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 插入一个给定的任务定义。
        /// </summary>
        /// <param name="taskDefine">任务定义。</param>
        /// <returns>新插入任务的ID。</returns>
        public int InsertTaskDefine(TaskDefine taskDefine)
        {
            // Same insert pattern, returning the new task ID unboxed from Provider["Result"].
            List<object> parameterList = new List<object>();
            parameterList.Add(taskDefine);
            ModelCaller.MethodName = "InsertTaskDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 返回所有的窗体类型的集合。
        /// </summary>
        public List<FormDefine> QueryAllFormDefines()
        {
            // A zero-argument query. GetAllFormDefinesWithoutBinaryData and
            // GetAllFormDefinesExceptBinaryData send different method names for the variants named
            // after binary data.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "QueryAllFormDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 查询指定任务的所有窗体类型的集合。
        /// </summary>
        /// <param name="taskId">任务 ID。</param>
        /// <returns>窗体类型的集合。</returns>
        public List<FormDefine> QueryAllFormDefinesByTask(int taskId)
        {
            // The task ID is the only element. GetAllFormDefinesInTaskWithoutBinaryData takes the
            // same argument under another method name.
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            ModelCaller.MethodName = "QueryAllFormDefinesByTask";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定任务的ID和窗体组的名字查询相关的窗体组集合。
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="formGroupTitle">窗体组的名字。</param>
        /// <returns>窗体组的集合。</returns>
        public List<FormGroup> QueryFormGroupByTitleInTask(int taskId, string formGroupTitle)
        {
            // The task ID comes first, then the title. For example, (2, "Summary") sends [2,
            // "Summary"]. The result is a list, because a title can match several groups.
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            parameterList.Add(formGroupTitle);
            ModelCaller.MethodName = "QueryFormGroupByTitleInTask";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定窗体组的名字查询相关的窗体组集合。
        /// </summary>
        /// <param name="formGroupTitle">窗体组的名字。</param>
        /// <returns>窗体组的集合。</returns>
        public List<FormGroup> QueryFormGroupsByTitle(string formGroupTitle)
        {
            // The title is the only element, with no task filter. QueryFormGroupByTitleInTask adds
            // the task ID in front.
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroupTitle);
            ModelCaller.MethodName = "QueryFormGroupsByTitle";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 指定窗体定义代码查询窗体定义的集合。
        /// </summary>
        /// <param name="formDefineCode">窗体定义的代码。</param>
        /// <returns>窗体定义对象的集合。</returns>
        public List<FormDefine> QueryFormsByCode(string formDefineCode)
        {
            // The code is the only element, and the result is a list. QueryFormByCodeInTask
            // narrows the same lookup to one task and returns a single form.
            List<object> parameterList = new List<object>();
            parameterList.Add(formDefineCode);
            ModelCaller.MethodName = "QueryFormsByCode";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 查询根窗体组集合。
        /// </summary>
        /// <returns>根窗体组对象集合。</returns>
        public List<FormGroup> QueryRootGroups()
        {
            // A zero-argument query. QueryRootGroupsByTask is the per-task form.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "QueryRootGroups";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 查询指定任务的根窗体组集合。
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <returns>根窗体组对象集合。</returns>
        public List<FormGroup> QueryRootGroupsByTask(int taskId)
        {
            // The task ID is the only element, and the result is cast to List<FormGroup>.
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            ModelCaller.MethodName = "QueryRootGroupsByTask";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 从报表组中移除一个报表。
        /// </summary>
        /// <param name="formId">要移除的报表 Id。</param>
        /// <param name="formGroupId">将要从其中移除窗体的窗体组 ID。</param>
        public void RemoveFormFromGroup(int formId, int formGroupId)
        {
            // The form ID comes first, then the group ID, matching the order AddFormToGroup uses.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            parameterList.Add(formGroupId);
            ModelCaller.MethodName = "RemoveFormFromGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 向窗体存储表格数据。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <param name="excelData">要存储的表格数据字符串。</param>
        public void SetExcelDataToForm(int formId, string excelData)
        {
            // excelData is sent as the second element exactly as given, including null. Nothing is
            // validated here.
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            parameterList.Add(excelData);
            ModelCaller.MethodName = "SetExcelDataToForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 向窗体存储报表数据流。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <param name="reportData">要存储的报表数据流。</param>
        public void SetReportDataToForm(int formId, string reportData)
        {
            // Write counterpart of GetReportDataFromForm: [formId, reportData].
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            parameterList.Add(reportData);
            ModelCaller.MethodName = "SetReportDataToForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 向窗体存储纯文本。
        /// </summary>
        /// <param name="formId">窗体 ID。</param>
        /// <param name="textData">要存储的纯文本数据。</param>
        public void SetTextDataToForm(int formId, string textData)
        {
            // Write counterpart of GetTextDataFromForm: [formId, textData].
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            parameterList.Add(textData);
            ModelCaller.MethodName = "SetTextDataToForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 更新一个数据链接定义，在此过程中不会更新数据链接的键值。
        /// </summary>
        /// <param name="dataLinkDefine">数据链接定义。</param>
        public void UpdateDataLinkDefine(DataLinkDefine dataLinkDefine)
        {
            // The whole object is passed as one element. No fields are copied or checked before
            // the call.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataLinkDefine);
            ModelCaller.MethodName = "UpdateDataLinkDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 更新一个数据区定义。
        /// </summary>
        /// <param name="dataRegionDefine">数据区定义。</param>
        public void UpdateDataRegionDefine(DataRegionDefine dataRegionDefine)
        {
            // Same single-object update pattern; nothing is returned. UpdateDataRegionDefines
            // handles an array in one call.
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionDefine);
            ModelCaller.MethodName = "UpdateDataRegionDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 更新一个窗体定义。
        /// </summary>
        /// <param name="formDefine">窗体定义。</param>
        public void UpdateFormDefine(FormDefine formDefine)
        {
            // Single-object update. UpdateFormDefineLabels sends the form together with a
            // timestamp flag under a different method name.
            List<object> parameterList = new List<object>();
            parameterList.Add(formDefine);
            ModelCaller.MethodName = "UpdateFormDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 更新一个窗体组定义。
        /// </summary>
        /// <param name="formGroup">窗体组定义。</param>
        public void UpdateFormGroup(FormGroup formGroup)
        {
            // Single-object update of a form group; nothing is returned.
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroup);
            ModelCaller.MethodName = "UpdateFormGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 更新一个任务定义。
        /// </summary>
        /// <param name="taskDefine">任务定义。</param>
        public void UpdateTaskDefine(TaskDefine taskDefine)
        {
            // One-argument overload: the list length of 1 separates it from
            // UpdateTaskDefine(TaskDefine, bool), which sends the same method name.
            List<object> parameterList = new List<object>();
            parameterList.Add(taskDefine);
            ModelCaller.MethodName = "UpdateTaskDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// 更新一个任务定义。
        /// </summary>
        /// <param name="taskDefine">任务定义。</param>
        /// <param name="updateRelatedParam">是否更新与之相关的参数。</param>
        public void UpdateTaskDefine(TaskDefine taskDefine, bool updateRelatedParam)
        {
            // Both arguments are placed in the list, so the backend selects the two-argument
            // overload by argument count.
            List<object> parameterList = new List<object>();
            parameterList.Add(taskDefine);
            parameterList.Add(updateRelatedParam);
            ModelCaller.MethodName = "UpdateTaskDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Takes a task ID like QueryAllFormDefinesByTask but sends its own method name, and
        /// returns List&lt;FormDefine&gt;.
        /// </summary>
        public List<FormDefine> GetAllFormDefinesInTaskWithoutBinaryData(int taskId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            ModelCaller.MethodName = "GetAllFormDefinesInTaskWithoutBinaryData";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// A zero-argument query. GetAllFormDefinesExceptBinaryData is a separate method with a
        /// different name string that also takes no arguments.
        /// </summary>
        public List<FormDefine> GetAllFormDefinesWithoutBinaryData()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllFormDefinesWithoutBinaryData";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// One-argument overload. The two-argument GetAllFormsInGroupWithoutBinaryData sends the
        /// same method name, so only the list length separates them.
        /// </summary>
        public List<FormDefine> GetAllFormsInGroupWithoutBinaryData(int formGroupId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroupId);
            ModelCaller.MethodName = "GetAllFormsInGroupWithoutBinaryData";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// [taskId, formDefineCode] in that order, returning a single FormDefine, like
        /// QueryFormByCodeInTask under another method name.
        /// </summary>
        public FormDefine QueryFormDefineByCodeInTaskWithoutBinaryData(int taskId, string formDefineCode)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            parameterList.Add(formDefineCode);
            ModelCaller.MethodName = "QueryFormDefineByCodeInTaskWithoutBinaryData";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (FormDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The code is the only element, and the result is a list, like QueryFormsByCode under
        /// another method name.
        /// </summary>
        public List<FormDefine> QueryFormDefineByCodeWithoutBinaryData(string formDefineCode)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formDefineCode);
            ModelCaller.MethodName = "QueryFormDefineByCodeWithoutBinaryData";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The form ID is the only element, returning a single FormDefine, like QueryFormById under
        /// another method name.
        /// </summary>
        public FormDefine QueryFormDefineByIdWithoutBinaryData(int formId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "QueryFormDefineByIdWithoutBinaryData";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (FormDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The FieldDefine is sent whole as one element. The method-name literal must match the
        /// called model method exactly as spelled.
        /// </summary>
        public List<DataLinkDefine> GetRefrencedDataLinkByField(FieldDefine field)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(field);
            ModelCaller.MethodName = "GetRefrencedDataLinkByField";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataLinkDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Two-argument overload: (7, false) sends [7, false]. It shares its method name with the
        /// one-argument version.
        /// </summary>
        public List<FormDefine> GetAllFormsInGroupWithoutBinaryData(int formGroupId, bool isRecursion)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formGroupId);
            parameterList.Add(isRecursion);
            ModelCaller.MethodName = "GetAllFormsInGroupWithoutBinaryData";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The count is passed through unchecked, so 3 sends [3], and zero or negative values reach
        /// the model method as they are.
        /// </summary>
        public List<DataLinkDefine> CreateDataLinkDefines(int count)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(count);
            ModelCaller.MethodName = "CreateDataLinkDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataLinkDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Same count-based creation as CreateDataLinkDefines, with the result cast to
        /// List&lt;DataRegionDefine&gt;.
        /// </summary>
        public List<DataRegionDefine> CreateDataRegionDefines(int count)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(count);
            ModelCaller.MethodName = "CreateDataRegionDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataRegionDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The array is added as one element, not spread out. For example, int[] {4, 5, 6} gives a
        /// one-element list whose only entry is the array, and a null array gives [null].
        /// </summary>
        public void DeleteDataLinkDefines(int[] dataLinkIds)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dataLinkIds);
            ModelCaller.MethodName = "DeleteDataLinkDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Sends [array, bool], so the list length is 2 whatever the array size. The flag applies
        /// to every region in the array.
        /// </summary>
        public void DeleteDataRegionDefines(int[] dataRegionIds, bool delLinkedEntities)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionIds);
            parameterList.Add(delLinkedEntities);
            ModelCaller.MethodName = "DeleteDataRegionDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// The array is one element. The cast needs a List&lt;int&gt; result, so the model method
        /// returning an int[] would throw InvalidCastException here.
        /// </summary>
        public List<int> InsertDataLinkDefines(DataLinkDefine[] dataLinkDefines)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dataLinkDefines);
            ModelCaller.MethodName = "InsertDataLinkDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<int>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Same batch-insert pattern as InsertDataLinkDefines, returning List&lt;int&gt;.
        /// </summary>
        public List<int> InsertDataRegionDefines(DataRegionDefine[] dataRegionDefines)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionDefines);
            ModelCaller.MethodName = "InsertDataRegionDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<int>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The array is sent as a single element, and nothing is returned.
        /// </summary>
        public void UpdateDataLinkDefines(DataLinkDefine[] dataLinkDefines)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dataLinkDefines);
            ModelCaller.MethodName = "UpdateDataLinkDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// The array is sent as a single element, and nothing is returned.
        /// </summary>
        public void UpdateDataRegionDefines(DataRegionDefine[] dataRegionDefines)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dataRegionDefines);
            ModelCaller.MethodName = "UpdateDataRegionDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Single field ID. DeleteDataLinkDefinesByFieldIds sends an int[] as its one element under
        /// a different method name.
        /// </summary>
        public void DeleteDataLinkDefinesByFieldId(int fieldid)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(fieldid);
            ModelCaller.MethodName = "DeleteDataLinkDefinesByFieldId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// The int[] is the only element and is not split into separate arguments.
        /// </summary>
        public void DeleteDataLinkDefinesByFieldIds(int[] fieldids)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(fieldids);
            ModelCaller.MethodName = "DeleteDataLinkDefinesByFieldIds";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// A zero-argument query whose result is cast to List&lt;GroupDefine&gt;, not to a
        /// FormGroup list.
        /// </summary>
        public List<GroupDefine> GetAllFormGroupLink()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllFormGroupLink";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<GroupDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// A zero-argument query with no task or parent filter, cast to List&lt;FormGroup&gt;.
        /// </summary>
        public List<FormGroup> GetAllFormGroups()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllFormGroups";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The table ID is the only element, and the result is cast to
        /// List&lt;DataRegionDefine&gt;.
        /// </summary>
        public List<DataRegionDefine> GetDataRegionsBySingleTableID(int tableID)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableID);
            ModelCaller.MethodName = "GetDataRegionsBySingleTableID";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataRegionDefine>)ModelCaller.Provider["Result"];
        }

        #endregion
    

        /// <summary>
        /// Declared after the interface region marker but built on the same shared caller and
        /// request pattern.
        /// </summary>
        public List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefines()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllTaskPeriodDurDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TaskPeriodDurDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The task ID is the only element, and the result is cast to
        /// List&lt;TaskPeriodDurDefine&gt;.
        /// </summary>
        public List<TaskPeriodDurDefine> GetTaskPeriodDurDefinesByTaskId(int taskId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            ModelCaller.MethodName = "GetTaskPeriodDurDefinesByTaskId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TaskPeriodDurDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// [taskId, periodCode] in that order, returning a single TaskPeriodDurDefine.
        /// </summary>
        public TaskPeriodDurDefine GetTaskPeriodDurDefine(int taskId, string periodCode)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            parameterList.Add(periodCode);
            ModelCaller.MethodName = "GetTaskPeriodDurDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (TaskPeriodDurDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The result is unboxed to bool, so a null Result throws NullReferenceException instead of
        /// returning false.
        /// </summary>
        public bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskPeriodDurDefine);
            ModelCaller.MethodName = "AddTaskPeriodDurDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The array is sent as one element, and the bool result is unboxed like
        /// AddTaskPeriodDurDefine's.
        /// </summary>
        public bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskPeriodDurDefines);
            ModelCaller.MethodName = "InsertTaskPeriodDurDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The whole definition object is sent. Which fields identify the row to delete is decided
        /// by the called model method.
        /// </summary>
        public bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskPeriodDurDefine);
            ModelCaller.MethodName = "DelTaskPeriodDurDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The task ID is the only element. DelTaskPeriodDurDefineByTaskNPeriodCode narrows the
        /// delete with a period code.
        /// </summary>
        public bool DelTaskPeriodDurDefinesByTaskId(int taskId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            ModelCaller.MethodName = "DelTaskPeriodDurDefinesByTaskId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Single-object update returning a bool that is unboxed from Provider["Result"].
        /// </summary>
        public bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskPeriodDurDefine);
            ModelCaller.MethodName = "UpdateTaskPeriodDurDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// [taskID, periodCode]; the order matches GetTaskPeriodDurDefine.
        /// </summary>
        public bool DelTaskPeriodDurDefineByTaskNPeriodCode(int taskID, string periodCode)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskID);
            parameterList.Add(periodCode);
            ModelCaller.MethodName = "DelTaskPeriodDurDefineByTaskNPeriodCode";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// A zero-argument query cast to List&lt;TaskExpandDefine&gt;.
        /// </summary>
        public List<TaskExpandDefine> GetAllTaskExpandDefines()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllTaskExpandDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TaskExpandDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The task ID is the only element, and the result is a single TaskExpandDefine or null.
        /// </summary>
        public TaskExpandDefine QueryTaskExpandDefineByTaskId(int taskId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            ModelCaller.MethodName = "QueryTaskExpandDefineByTaskId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (TaskExpandDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The whole object is sent, and the bool result is unboxed, so a null Result throws.
        /// </summary>
        public bool AddTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskExpandDefine);
            ModelCaller.MethodName = "AddTaskExpandDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The whole object is sent. DelTaskExpandDefineByTaskId deletes by task ID instead.
        /// </summary>
        public bool DelTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskExpandDefine);
            ModelCaller.MethodName = "DelTaskExpandDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The task ID is the only element, and the bool result is unboxed.
        /// </summary>
        public bool DelTaskExpandDefineByTaskId(int taskId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskId);
            ModelCaller.MethodName = "DelTaskExpandDefineByTaskId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Single-object update; the bool result is unboxed from Provider["Result"].
        /// </summary>
        public bool UpdateTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(taskExpandDefine);
            ModelCaller.MethodName = "UpdateTaskExpandDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The form object comes first, then the owner group ID. For example, (form, 9) sends
        /// [form, 9], and the new ID is unboxed to int.
        /// </summary>
        public int AddNewFormDefine(FormDefine formDefine, int ownerFormGroupId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formDefine);
            parameterList.Add(ownerFormGroupId);
            ModelCaller.MethodName = "AddNewFormDefine";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// [formDefine, updateRuntimeFormTimeStamp]; whether a timestamp changes depends on the
        /// model method reading the second element.
        /// </summary>
        public void UpdateFormDefineLabels(FormDefine formDefine, bool updateRuntimeFormTimeStamp)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formDefine);
            parameterList.Add(updateRuntimeFormTimeStamp);
            ModelCaller.MethodName = "UpdateFormDefineLabels";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// The form ID is the only element, sent under its own method name, distinct from
        /// QueryFormById.
        /// </summary>
        public FormDefine QueryRuntimeFormDefineById(int formId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "QueryRuntimeFormDefineById";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (FormDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// A zero-argument query whose method name differs from GetAllFormDefinesWithoutBinaryData.
        /// The two strings select different model methods.
        /// </summary>
        public List<FormDefine> GetAllFormDefinesExceptBinaryData()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllFormDefinesExceptBinaryData";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The field list is one element, followed by the task ID. The result must be a
        /// Dictionary&lt;int, List&lt;FormDefine&gt;&gt; or a type derived from it.
        /// </summary>
        public Dictionary<int, List<FormDefine>> GetFormByField(List<FieldDefine> fieldDefines, int taskId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(fieldDefines);
            parameterList.Add(taskId);
            ModelCaller.MethodName = "GetFormByField";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (Dictionary<int, List<FormDefine>>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The whole form is sent, and the int result is unboxed, so a null Result throws
        /// NullReferenceException.
        /// </summary>
        public int SyncFormAnalyData(FormDefine formDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formDefine);
            ModelCaller.MethodName = "SyncFormAnalyData";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Same pattern as SyncFormAnalyData under a different method name, returning an unboxed
        /// int.
        /// </summary>
        public int SyncFormStyle(FormDefine formDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formDefine);
            ModelCaller.MethodName = "SyncFormStyle";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The design-time form is sent whole, and the int result is unboxed from
        /// Provider["Result"].
        /// </summary>
        public int SyncFormLabels(FormDefine designtimeFormDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(designtimeFormDefine);
            ModelCaller.MethodName = "SyncFormLabels";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The forms list is passed as a single element, not element by element, and the result is
        /// cast to List&lt;EnumSetObject&gt;.
        /// </summary>
        public List<EnumSetObject> GetAllEnumsInForms(List<FormDefine> forms)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(forms);
            ModelCaller.MethodName = "GetAllEnumsInForms";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<EnumSetObject>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// A zero-argument query with no form or region filter, cast to List&lt;DataLinkDefine&gt;.
        /// </summary>
        public List<DataLinkDefine> GetAllLinks()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllLinks";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataLinkDefine>)ModelCaller.Provider["Result"];
        }
}
}
