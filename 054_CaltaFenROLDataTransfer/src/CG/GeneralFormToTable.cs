/*
 * Checks a client package's forms and fields against server definitions. GetFormInfo removes forms
 * that do not exist in the task or that the user may not write (upload) or read (download),
 * records them in FilteredFormInfos, and sets TableType on the forms it keeps. GetServerTableInfo
 * maps each field of the given forms to its server field definition and owning table, and groups
 * the fields into one ServerTableInfo per table code. It copies each form's TableType, which
 * GetFormInfo assigns. Fields whose definition cannot be extracted go to FilteredFieldInfos. Param
 * must implement both ITaskPeriod and IExchangeOtherParam before either method is called.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.DataTransfer.CG
{
    /// <summary>
	/// 通用信息提供类
	/// </summary>
	public class GeneralFormToTable : IFormToTable
    {

        #region 成员变量，临时存放控制器

        /// <summary>
        /// 控制器
        /// </summary>
        private IDataDefinitionsRuntimeController _controller = null;

        /// <summary>
        /// 形态控制器
        /// </summary>
        private IEntityViewRuntimeController _entityViewController = null;

        /// <summary>
        /// 表单控制器
        /// </summary>
        private IRunTimeViewController _runTimeViewController = null;

        /// <summary>
        /// 表信息
        /// </summary>
        private Dictionary<string, ServerTableInfo> _tableInfos = null;
        #endregion

        #region 属性

        /// <summary>
        /// 控制器
        /// </summary>
        protected IDataDefinitionsRuntimeController Controller
        {
            // Created on first access and cached for the life of this instance; the other two
            // controller properties follow the same pattern.
            get
            {
                if (_controller == null)
                {
                    _controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                }
                return _controller;
            }
        }

        /// <summary>
        /// 形态控制器
        /// </summary>
        protected IEntityViewRuntimeController EntityViewController
        {
            get
            {
                if (_entityViewController == null)
                {
                    _entityViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                }
                return _entityViewController;
            }
        }

        /// <summary>
        /// 表单控制器
        /// </summary>
        protected IRunTimeViewController RunTimeViewController
        {
            get { 
                if(_runTimeViewController == null)
                {
                    _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                }

                return _runTimeViewController;
            }
        }

        #endregion

        #region IFormToTable Members

        /// <summary>
        /// 获取服务器表信息
        /// </summary>
        /// <param name="formInfos">客户包FormInfo信息</param>
        /// <param name="rolContext">Rol运行时环境对象</param>
        /// <returns></returns>
        public List<ServerTableInfo> GetServerTableInfo(List<ClientFormInfo> formInfos, IContext rolContext)
        {
            // An empty list is rejected the same way as null, with ArgumentNullException.
            if (formInfos == null || formInfos.Count == 0)
            {
                throw new ArgumentNullException();
            }

            // Both casts are made on the same Param object. If Param is null or lacks either
            // interface, one cast yields null and InvalidCastException is thrown.
            ITaskPeriod taskPeriod = this.Param as ITaskPeriod;
            IExchangeOtherParam otherParam = this.Param as IExchangeOtherParam;

            if (taskPeriod == null || otherParam == null)
            {
                throw new InvalidCastException();
            }
            // The capacity is only a size hint of one and a half times the form count; for
            // example, 4 forms give 6.
            this._tableInfos = new Dictionary<string, ServerTableInfo>(formInfos.Count + formInfos.Count / 2);

            ServerTableInfo tableInfo = null;

            //先循环Fomr，再循环Field
            foreach (ClientFormInfo formInfo in formInfos)
            {
                if (formInfo.Fields != null)
                {
                    foreach (ClientFieldInfoImpl fieldInfo in formInfo.Fields)
                    {
                        // When a field has a relation, its related field's full name is used to
                        // look up the server definition.
                        string fieldFullName = fieldInfo.HasRelation ? fieldInfo.RelationFieldFullName : fieldInfo.FieldFullName;

                        FieldDefine fieldDefine;
                        try
                        {
                                fieldDefine = ((IDataAssist)DefaultDataAccessProvider.NewSimpleAccess(rolContext)).ExtractFieldDefine(fieldFullName, taskPeriod.TaskId, null);
                        }
                        catch (Exception ex)
                        {
                            // A failed extraction drops only this field. The exception message
                            // becomes its FilterReason, and the loop moves on to the next field.
                            fieldInfo.FilterReason = ex.Message;
                            FilteredFieldInfos.Add(fieldInfo);
                            continue;
                        }

                        
                        TableDefine tableDefine = Controller.QueryTableDefine(fieldDefine.OwnerTableID);


                        // Tables are keyed by code, so the first form that references a table
                        // decides the TableType stored for it; later forms only add fields.
                        if(!_tableInfos.TryGetValue(tableDefine.Code,out tableInfo))
                        {
                            tableInfo = new ServerTableInfo(
                                tableDefine.Code,
                                XmlDataTransform.GetTableBizFieldCode(tableDefine),
                                tableDefine.TableName,
                                tableDefine.TableName,
                                string.Empty,
                                formInfo.TableType
                                );
                            _tableInfos.Add(tableInfo.Code, tableInfo);
                        }


                        // fieldDefine.Size is passed twice, once as a number and once as its
                        // string form.
                        ServerFieldInfo serviceFieldInfo = new ServerFieldInfo(
                            fieldInfo.FieldCode, 
                            fieldInfo.ParentCode, 
                            fieldInfo.RelationFieldFullName,
                            tableDefine.Code, 
                            fieldDefine.Title, 
                            fieldDefine.FieldName, 
                            fieldDefine.Size,
                            TypeTransform.FieldTypeToDbType(fieldDefine.Type),
                            fieldDefine.GlobalUnique, 
                            fieldDefine.Nullable, 
                            fieldDefine.Size.ToString(), 
                            fieldDefine.DefaultValue);
                        tableInfo.AddFieldInfo(serviceFieldInfo, true);
                    }
                }
            }
            // Returns one entry per distinct table code among the fields that resolved.
            return _tableInfos.Values.ToList();
        }

        /// <summary>
        /// 获取客户端包含的表单信息
        /// </summary>
        /// <param name="formInfos">客户包FormInfo信息</param>
        /// <param name="rolContext">Rol运行时环境对象</param>
        /// <returns></returns>
        public List<ClientFormInfo> GetFormInfo(List<ClientFormInfo> formInfos, IContext rolContext)
        {
            // Unlike GetServerTableInfo, this method also rejects a null context.
            if (formInfos == null || formInfos.Count == 0 || rolContext == null)
            {
                throw new ArgumentNullException();
            }

            ITaskPeriod taskPeriod = this.Param as ITaskPeriod;
            IExchangeOtherParam otherParam = this.Param as IExchangeOtherParam;

            if (taskPeriod == null || otherParam == null)
            {
                throw new InvalidCastException();
            }

            // The index advances only when a form is kept, because removing a form shifts the next
            // one into position i. For example, with [A, B, C] and B missing, A is kept (i=1), B
            // is removed, and C, now at index 1, is checked next.
            for (int i = 0; i < formInfos.Count; )
            {
                ClientFormInfo formInfo = formInfos[i];
                FormDefine formDefine = this.RunTimeViewController.QueryFormByCodeInTask(taskPeriod.TaskId, formInfo.Code);


                if (formDefine == null) //如果表单信息不存在的话
                {
                    formInfo.FilterReason = "表单不存在";
                    // This mutates the caller's list; the returned list is the same instance as
                    // the argument, minus the filtered forms.
                    formInfos.Remove(formInfo);
                    this.FilteredFormInfos.Add(formInfo);
                }
                else
                {
                    // If TaskType is neither UpLoad nor DownLoad, pow stays false and the form is
                    // filtered as lacking permission.
                    bool pow = false;
                    // 1 上传 2 下载
                    switch (otherParam.TaskType)
                    {
                        case RequestTaskType.UpLoad:
                            pow = DataAuthority.CanWriteForm(rolContext, formDefine.ID);
                            break;
                        case RequestTaskType.DownLoad:
                            pow = DataAuthority.CanReadForm(rolContext, formDefine.ID);
                            break;
                    }

                    if (!pow)
                    {
                        formInfo.FilterReason = "表单没有权限";
                        this.FilteredFormInfos.Add(formInfo);
                        formInfos.Remove(formInfo);
                    }
                    else
                    {
                        //FormType 0 打印 | 1复合表 | 2程序表 | 4简单表 | 8数据展现表格 建议配置文件表类型与复合表一致，以便于扩展
                        formInfo.TableType = (UpLoadFormType)(byte)(formDefine.FormType <= FormType.Composite ? 0 : (byte)formDefine.FormType);
                        i++;
                    }   
                }
            }

            return formInfos;
        }


        /// <summary>
        /// 传递的参数(包括任务Id、会计期间或数据区域)
        /// </summary>
        public object Param
        {
            // Outside code can only set Param; this class and its subclasses read it through the
            // casts in both Get methods.
            protected get;
            set;
        }

        /// <summary>
        /// Param参数是否为空
        /// </summary>
        public bool IsParamNull { get; protected set; }


        /// <summary>
        /// 被剔除的FormInfo信息
        /// </summary>
        public List<ClientFormInfo> FilteredFormInfos { get;protected set; } = new List<ClientFormInfo>();

        /// <summary>
        /// 被剔除的FieldInfo信息
        /// </summary>
        public List<ClientFieldInfoImpl> FilteredFieldInfos { get; protected set; } = new List<ClientFieldInfoImpl>();

        #endregion
    }
}
