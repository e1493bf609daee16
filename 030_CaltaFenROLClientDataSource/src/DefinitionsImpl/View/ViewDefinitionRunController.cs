/*
 * Answers run-time definition queries by forwarding each one to a single ParamModelCaller that is
 * created lazily and then reused. Each forwarding method puts its arguments into a list in call
 * order, sets the caller's MethodName and ParameterList, runs Call, and casts Provider["Result"]
 * to its own return type. The caller is built on first use from FactoryDesc and a cached
 * ControllerDesc, so FactoryDesc has to be assigned before the first query. Method name,
 * parameters and result slot live on that one shared caller, so each query must read its result
 * before another query on the same instance sets new values.
 */
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using CaltaFen.ROL.DataModel.Impl;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.View
{
    /// <summary>
    /// 运行时的表定义控制器
    /// </summary>
    internal class ViewDefinitionRunController : IRunTimeViewController
    {
        #region 执行模型

        /// <summary>
        /// Backing store for ModelCaller. It stays null until the first read of ModelCaller, and
        /// from then on the same instance serves every query made through this controller.
        /// </summary>
        private ParamModelCaller _modelCaller;

        /// <summary>
        /// 工厂参数
        /// </summary>
        public FactoryDesc FactoryDesc { get; set; }

        /// <summary>
        /// 模型调用参数
        /// </summary>
        private ParamModelCaller ModelCaller
        {
            get
            {
                // Every read goes through InitCaller, so whichever query runs first creates the
                // caller. Later reads skip creation because IsInited is already true.
                this.InitCaller();
                // Returns the shared instance, so the MethodName and ParameterList set by one
                // query stay on it until the next query overwrites them.
                return _modelCaller;
            }

            set
            {
                _modelCaller = value;
            }
        }
        /// <summary>
        /// 是否已初始化
        /// </summary>
        private bool IsInited { get; set; }

        /// <summary>
        /// Builds the caller once and copies FactoryDesc and the controller descriptor into it at
        /// that moment. If FactoryDesc is assigned after the first query, the new value does not
        /// reach the caller, because the IsInited guard prevents a rebuild.
        /// </summary>
        private void InitCaller()
        {
            // The guard uses the IsInited flag rather than a null check on _modelCaller.
            if (!IsInited)
            {
                _modelCaller = new ParamModelCaller();
                _modelCaller.FactoryDescribe = FactoryDesc;
                // Reading ControllerDesc here triggers its lazy construction, which also reads
                // FactoryDesc. The caller's factory and the descriptor's Factory therefore come
                // from the same FactoryDesc value, unless that assignment inside ControllerDesc
                // failed.
                _modelCaller.CallControllerDescribe = ControllerDesc;
                _modelCaller.InstanceTime = InstanceTime.Instance;
                // The flag is set only after every property has been copied. If any of the steps
                // above throws, IsInited stays false and the next read of ModelCaller starts again
                // with a fresh caller.
                this.IsInited = true;
            }

        }

        /// <summary>
        /// Cached descriptor for this controller, built on the first read of ControllerDesc and
        /// reused afterwards. Its Factory value is fixed from that first read.
        /// </summary>
        private ControllerDesc _controllerDesc;

        /// <summary>
        /// 表定义控制器的固定描述信息
        /// </summary>
        private ControllerDesc ControllerDesc
        {
            get
            {
                // The null check means the descriptor is built once per controller instance. Later
                // changes to FactoryDesc do not update it.
                if (_controllerDesc == null)
                {
                    _controllerDesc = new ControllerDesc();
                    _controllerDesc.ControllerName = "RunTimeViewController";
                    _controllerDesc.ControllerTime = InstanceTime.Instance;
                    // Records the interface this class implements, not the concrete
                    // ViewDefinitionRunController type.
                    _controllerDesc.ControllerType = typeof(IRunTimeViewController);
                    try
                    {
                        // If this assignment throws, the catch keeps the descriptor with its
                        // default Factory. That descriptor is still cached and returned, so later
                        // reads do not retry the assignment.
                        _controllerDesc.Factory = this.FactoryDesc;
                    }
                    catch
                    {
                        //如果当前模型中并未调用Factory.Instance(Factory.Desc)，那么_controllerDesc.Factory属性可能会异常
                    }
                }
                // Returns the cached object itself, so InitCaller hands the caller a reference to
                // the same descriptor every time.
                return _controllerDesc;
            }
        }
        #endregion

        #region 任务
        /// <summary>
        /// 查询任务定义
        /// </summary> 
        public TaskDefine QueryTaskDefine(int taskId)
        {

            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(taskId);
            // MethodName and ParameterList are both set before Call, so this query's values are on
            // the shared caller when it runs, not a previous query's. For example,
            // QueryTaskDefine(42) sends the name "QueryTaskDefine" with the list [42].
            ModelCaller.MethodName = "QueryTaskDefine";
            ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            // The result is looked up under the key "Result" after Call returns. The cast throws
            // InvalidCastException if the stored value has another type, and a null result comes
            // back to the caller as null.
            return (TaskDefine)this.ModelCaller.Provider["Result"];

        }

        /// <summary>
        /// 获取当前账套下所有任务定义
        /// </summary>     
        public IList<TaskDefine> GetAllTaskDefines()
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            this.ModelCaller.ParameterList = paramList;
            // The list is empty, but it is still assigned so the previous query's arguments are
            // not left on the shared caller and sent with this method name.
            this.ModelCaller.MethodName = "GetAllTaskDefines";
            this.ModelCaller.Call();
            // The stored collection is cast and returned directly, so the caller receives the very
            // object held in Provider, not a copy.
            return (IList<TaskDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 查询任务定义
        /// </summary> 
        public TaskDefine QueryTaskDefineByCode(string code)
        {

            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(code);
            // QueryTaskDefineByCode("T1") sends ["T1"]. A null code is not rejected here; it is
            // added to the list as a null element.
            this.ModelCaller.MethodName = "QueryTaskDefineByCode";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (TaskDefine)this.ModelCaller.Provider["Result"];
        }


        /// <summary>
        /// 根据后缀名查询任务定义
        /// </summary> 
        public TaskDefine QueryTaskDefineByFilefix(string filefix)
        {

            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(filefix);
            // The filefix string is passed on unchanged, with no trimming or case change before
            // the call.
            this.ModelCaller.MethodName = "QueryTaskDefineByFilefix";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (TaskDefine)this.ModelCaller.Provider["Result"];
        }

        #endregion

        #region 表

        /// <summary>
        /// 查询指定表单定义
        /// </summary> 
        public FormDefine QueryFormById(int formId)
        {

            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formId);
            // formId is the only parameter, so the list holds one boxed int, such as [7] for
            // QueryFormById(7).
            this.ModelCaller.MethodName = "QueryFormById";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (FormDefine)this.ModelCaller.Provider["Result"];
        }



        /// <summary>
        /// 查询指定表单定义
        /// </summary> 
        public FormDefine QueryFormByCodeInTask(int taskId, string formDefineCode)
        {

            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(taskId);
            // Order matters: QueryFormByCodeInTask(3, "A01") sends [3, "A01"]. Swapping the two
            // Add calls would put the code where the task id is expected.
            paramList.Add(formDefineCode);
            this.ModelCaller.MethodName = "QueryFormByCodeInTask";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (FormDefine)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 根据CODE查询不同任务中表单定义。这里可以返回多个
        /// </summary> 
        public IList<FormDefine> QueryFormsByCode(string formDefineCode)
        {

            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formDefineCode);
            // A single code may match several forms, so the result is cast to a list. An empty
            // list or a null result is passed through unchanged.
            this.ModelCaller.MethodName = "QueryFormsByCode";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<FormDefine>)this.ModelCaller.Provider["Result"];
        }


        /// <summary>
        /// 查询指定任务下的所有表单定义
        /// </summary> 
        public IList<FormDefine> QueryAllFormDefinesByTask(int taskId)
        {

            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(taskId);
            // QueryAllFormDefinesByTask(3) sends [3]. The returned list is the object stored in
            // Provider, not a copy.
            this.ModelCaller.MethodName = "QueryAllFormDefinesByTask";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<FormDefine>)this.ModelCaller.Provider["Result"];
        }


        /// <summary>
        /// 查询当前账套下的所有表单定义
        /// </summary> 
        public IList<FormDefine> QueryAllFormDefines()
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            this.ModelCaller.ParameterList = paramList;
            // As in the other parameterless queries, the empty list is assigned so arguments from
            // an earlier query do not linger on the caller.
            this.ModelCaller.MethodName = "QueryAllFormDefines";
            this.ModelCaller.Call();
            // Unlike the other list queries, the result is cast to ICollection<FormDefine> and
            // copied into a new List. The caller gets its own list, and changes to it do not touch
            // the collection held in Provider. A null result makes the List constructor throw
            // ArgumentNullException.
            return new List<FormDefine>((ICollection<FormDefine>)this.ModelCaller.Provider["Result"]);
        }


        /// <summary>
        ///  获取指定表单的报表指标体系
        /// </summary>
        public string GetReportDataFromForm(int formId)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        ///  获取指定表单ExcelSheet ！暂时未提供
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public string GetExcelDataFromForm(int formId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///  获取指定表单Text文件！暂时未提供
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public string GetTextDataFromForm(int formId)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region 表群


        /// <summary>
        /// 根据表群ID查询表群定义
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <returns></returns>
        public FormGroup QueryFormGroup(int formGroupId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formGroupId);
            // QueryFormGroup(5) sends [5]. The cast to FormGroup throws if Provider holds any
            // other type.
            this.ModelCaller.MethodName = "QueryFormGroup";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (FormGroup)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 根据ID查询根表群
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public IList<FormGroup> QueryRootGroupsByTask(int taskId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(taskId);
            // The task id is the only argument; QueryRootGroupsByTask(3) sends [3] under the name
            // "QueryRootGroupsByTask".
            this.ModelCaller.MethodName = "QueryRootGroupsByTask";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<FormGroup>)this.ModelCaller.Provider["Result"];
        }


        /// <summary>
        /// 查询当前账套下所有根表群
        /// </summary>
        /// <returns></returns>
        public IList<FormGroup> QueryRootGroups()
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            this.ModelCaller.ParameterList = paramList;
            // The empty list replaces any earlier arguments before the parameterless
            // "QueryRootGroups" call.
            this.ModelCaller.MethodName = "QueryRootGroups";
            this.ModelCaller.Call();
            return (IList<FormGroup>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 查询某个表在表单群组中定义
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IList<FormGroup> GetFormGroupsByFormId(int formId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formId);
            // GetFormGroupsByFormId(7) sends [7]. One form can belong to several groups, so the
            // result is a list cast directly from Provider.
            this.ModelCaller.MethodName = "GetFormGroupsByFormId";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<FormGroup>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 根据表单群ID查询下级表单群
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <returns></returns>
        public IList<FormGroup> GetChildFormGroups(int formGroupId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formGroupId);
            // GetChildFormGroups(5) sends [5]. The returned list is whatever Provider stores, with
            // no filtering or sorting done here.
            this.ModelCaller.MethodName = "GetChildFormGroups";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<FormGroup>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 根据指定的表单群ID返回该群组下的所有表单
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <returns></returns>
        public IList<FormDefine> GetAllFormsInGroup(int formGroupId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formGroupId);
            // This one-argument overload sends only [formGroupId] and leaves out the recursion
            // flag, which the two-argument overload adds.
            this.ModelCaller.MethodName = "GetAllFormsInGroup";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<FormDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 根据指定的表单群ID返回该群组下的所有表单
        /// </summary>
        /// <param name="formGroupId">表单群ID</param>
        /// <param name="isRecursion">是否递归查询包括 表单子群的表单集合</param>
        /// <returns></returns>
        public IList<FormDefine> GetAllFormsInGroup(int formGroupId, bool isRecursion)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formGroupId);
            // The flag is boxed as a bool and sent second, so GetAllFormsInGroup(5, true) sends
            // [5, true].
            paramList.Add(isRecursion);
            // Uses the same MethodName as the one-argument overload. The two calls differ only in
            // their parameter lists: [formGroupId] versus [formGroupId, isRecursion].
            this.ModelCaller.MethodName = "GetAllFormsInGroup";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<FormDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 根据指定的表群返回该群组下的所有表单的数量
        /// </summary>
        /// <param name="formGroupId">指定的表群ID</param>
        /// <param name="isRecursion">是否递归查询包括子表群的表单数量</param>
        /// <returns></returns>
        public int GetFormsCountInGroup(int formGroupId, bool isRecursion)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formGroupId);
            // Same argument order as the recursive GetAllFormsInGroup overload: group id first,
            // then the flag. GetFormsCountInGroup(5, false) sends [5, false].
            paramList.Add(isRecursion);
            this.ModelCaller.MethodName = "GetFormsCountInGroup";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            // The result is unboxed to int. A null result throws NullReferenceException, and a
            // boxed value of another numeric type, such as a long, throws InvalidCastException
            // instead of being converted.
            return (int)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 根据指定的表单群ID返回该群组下的所有表单群
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <returns></returns>
        public IList<FormGroup> GetAllGroupsInGroup(int formGroupId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formGroupId);
            // GetAllGroupsInGroup(5) sends [5]. Unlike GetAllFormsInGroup, there is no overload
            // with a recursion flag.
            this.ModelCaller.MethodName = "GetAllGroupsInGroup";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<FormGroup>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 根据指定的任务返回该任务下的所有表单群
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public IList<FormGroup> GetAllFormGroupsInTask(int taskId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(taskId);
            // GetAllFormGroupsInTask(3) sends [3]; the result is cast to a list of FormGroup.
            this.ModelCaller.MethodName = "GetAllFormGroupsInTask";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call(); 
            return (IList<FormGroup>)this.ModelCaller.Provider["Result"];
        }

        #endregion

        #region DR

        /// <summary>
        /// 根据指定的ID查询数据区域
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public DataRegionDefine QueryDataRegionDefine(int dataRegionId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(dataRegionId);
            // The data region id is the only argument; QueryDataRegionDefine(9) sends [9].
            this.ModelCaller.MethodName = "QueryDataRegionDefine";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (DataRegionDefine)this.ModelCaller.Provider["Result"];
        }


        /// <summary>
        /// 查询指定表单下的所有数据区域定义
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IList<DataRegionDefine> GetAllRegionsInForm(int formId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formId);
            // GetAllRegionsInForm(7) sends [7]. The list comes back as stored in Provider.
            this.ModelCaller.MethodName = "GetAllRegionsInForm";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<DataRegionDefine>)this.ModelCaller.Provider["Result"];
        }


        #endregion
        #region DL
        /// <summary>
        /// 根据指定的ID查询取数公式
        /// </summary>
        /// <param name="dataLinkId"></param>
        /// <returns></returns>
        public DataLinkDefine QueryDataLinkDefine(int dataLinkId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(dataLinkId);
            // This one-argument form sends [dataLinkId]. The three-argument overload below uses
            // the same method name with a different list.
            this.ModelCaller.MethodName = "QueryDataLinkDefine";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (DataLinkDefine)this.ModelCaller.Provider["Result"];
        }


        /// <summary>
        /// 查询指定表单下的所有取数公式
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IList<DataLinkDefine> GetAllLinksInForm(int formId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formId);
            // GetAllLinksInForm(7) sends [7] and returns the stored list without copying it.
            this.ModelCaller.MethodName = "GetAllLinksInForm";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<DataLinkDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 根据指定的数据区域将该数据区域下的所有取数公式返回
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public IList<DataLinkDefine> GetAllLinksInRegion(int dataRegionId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(dataRegionId);
            // Looks up links by data region rather than by form. GetAllLinksInRegion(9) sends [9].
            this.ModelCaller.MethodName = "GetAllLinksInRegion";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<DataLinkDefine>)this.ModelCaller.Provider["Result"];
        }


        /// <summary>
        /// 根据指定数据区域下的取数公式返回所有值实体字段的集合
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public IList<FieldDefine> GetAllFieldsByLinksInRegion(int dataRegionId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(dataRegionId);
            // GetAllFieldsByLinksInRegion(9) sends [9]. The cast expects a list of FieldDefine and
            // throws if Provider holds another collection type.
            this.ModelCaller.MethodName = "GetAllFieldsByLinksInRegion";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<FieldDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 根据指定数据区域下的取数公式返回该公式对应的数据表定义集合
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public IList<TableDefine> GetAllTableDefineInRegion(int dataRegionId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(dataRegionId);
            // GetAllTableDefineInRegion(9) sends [9]. The result is cast to a list of TableDefine.
            this.ModelCaller.MethodName = "GetAllTableDefineInRegion";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            return (IList<TableDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 根据指定数据区域下的取数公式返回字段定义字典
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public Dictionary<Int32, FieldDefine> GetFieldsDictionaryByLinksInRegion(int dataRegionId)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(dataRegionId);
            // Takes the same single region id as GetAllFieldsByLinksInRegion, but asks for the
            // fields keyed by an Int32 instead of as a list.
            this.ModelCaller.MethodName = "GetFieldsDictionaryByLinksInRegion";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            // The cast must match Dictionary<Int32, FieldDefine> exactly. A result stored under
            // another IDictionary type or key type throws InvalidCastException.
            return (Dictionary<Int32, FieldDefine>)this.ModelCaller.Provider["Result"];
        }


        /// <summary>
        /// 根据表单及单元格位置查询取数公式
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="posX"></param>
        /// <param name="posY"></param>
        /// <returns></returns>
        public DataLinkDefine QueryDataLinkDefine(int formId, int posX, int posY)
        {
            //定义一个集合
            List<Object> paramList = new List<Object>();
            //您可以通过以下方式将参数加入集合，ModelCaller将按照加入的顺序传参
            paramList.Add(formId);
            // The arguments are added in the order formId, posX, posY. For example,
            // QueryDataLinkDefine(7, 2, 4) sends [7, 2, 4], and swapping posX and posY here would
            // address a different cell.
            paramList.Add(posX);
            paramList.Add(posY);
            // Shares the name "QueryDataLinkDefine" with the one-id overload; only the three-item
            // parameter list tells this lookup apart.
            this.ModelCaller.MethodName = "QueryDataLinkDefine";
            this.ModelCaller.ParameterList = paramList;
            this.ModelCaller.Call();
            // As with the id lookup, the stored result is cast to DataLinkDefine, and a null
            // result is returned as null.
            return (DataLinkDefine)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 通过字段查找
        /// </summary>
        /// <param name="fieldDefines"></param>
        /// <returns></returns>
        public Dictionary<int, List<DataLinkDefine>> GetDataLinkByField(List<FieldDefine> fieldDefines, int taskId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 通过字段查找
        /// </summary>
        /// <param name="fieldDefines"></param>
        /// <returns></returns>
        public Dictionary<int, List<DataRegionDefine>> GetDataRegionByField(List<FieldDefine> fieldDefines, int taskId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 通过字段查找
        /// </summary>
        /// <param name="fieldDefines"></param>
        /// <returns></returns>
        public Dictionary<int, List<FormDefine>> GetFormByField(List<FieldDefine> fieldDefines, int taskId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取指定表的维度集
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IList<string> GetAllDimensionsInForm(int formId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 根据指定的表单定义查询所有的取数公式集合
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IList<DataLinkDefine> GetAllLinksInFormFilterBySelectorViewId(int formId, DataLinkEditMode dataLinkEditMode)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region

        /// <summary>
        /// 获取所有任务的填报时间段定义
        /// </summary>
        /// <returns></returns>
        public List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefines()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取指定任务的指定时间段填报时间段定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="periodCode"></param>
        /// <returns></returns>
        public TaskPeriodDurDefine GetTaskPeriodDurDefine(int taskId, string periodCode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取指定任务的所有时间段填报时间段定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public List<TaskPeriodDurDefine> GetTaskPeriodDurDefinesByTaskId(int taskId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 添加一个时间段填报时间段定义
        /// </summary>
        /// <param name="taskPeriodDurDefine"></param>
        /// <returns></returns>
        public bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 删除一个时间段填报时间段定义
        /// </summary>
        /// <param name="taskPeriodDurDefine"></param>
        /// <returns></returns>
        public bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 删除指定任务的所有时间段填报时间段定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool DelTaskPeriodDurDefinesByTaskId(int taskId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 批量插入时间段填报时间段定义
        /// </summary>
        /// <param name="taskPeriodDurDefines"></param>
        /// <returns></returns>
        public bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 修改时间段填报时间段定义
        /// </summary>
        /// <param name="taskPeriodDurDefine"></param>
        /// <returns></returns>
        public bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///  判断启用了时间段填报时间限制的任务在当前填报时间段可否写
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="periodCode"></param>
        /// <returns></returns>
        public bool IsCurrentPeriodCanWrite(int taskId, string periodCode)
        {
            throw new NotImplementedException();
        }
        #endregion

        public int SyncFormAnalyData(FormDefine formDefine)
        {
            throw new NotImplementedException();
        }

        public int SyncFormStyle(FormDefine formDefine)
        {
            throw new NotImplementedException();
        }

        public int SyncFormLabels(FormDefine designtimeFormDefine)
        {
            throw new NotImplementedException();
        }


        public List<int> GetCanOperFormsByActiveCond(NameValueSet entityKeys, string dataAreaCode, int taskId, int operationId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取要隐藏的表单群
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="dataAreaCode"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetHiddenFormGroups(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// 获取要隐藏的表单
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetHiddenForms(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取要隐藏的表群
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetHiddenGroups(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            throw new NotImplementedException();
        }
    }
}
