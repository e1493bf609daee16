/*
 * Filters a client-supplied XML package against a task's server-side definitions and produces a
 * server-side data package for upload. The constructors check that the client XML path exists,
 * build a parser for it, and look up the task from the scheme; they fail if the task is missing.
 * Callers may then adjust forms, entities, code maps and field relation before calling
 * TryCheckAllParams. That method runs FilterForms, then FilterFields, then FilterEntitys, and each
 * stage reads the lists the previous one stored in shared fields. SaveToFile or GetParamCache then
 * turn those lists into XML or a cached package. Subclasses override the authority filters,
 * CheckEntitys and DealNotExistEntitys, and every log entry goes out through the RecordLog event.
 */
namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    using CaltaFen.Nep;
    using CaltaFen.ROL.BLL;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.DataTransfer;
    using CaltaFen.ROL.DataTransfer.Impl;
    using CaltaFen.ROL.DataTransfer.Interface;
    using CaltaFen.ROL.DataTransfer.PublicClass;
    using CaltaFen.ROL.DataTransfer.TransferBusiness;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
    using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
    using CaltaFen.ROL.UI.Util;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 生成服务器端数据包的Xml抽象类
    /// </summary>
    public abstract class GenerateServerXml
    {
        #region 参数

        /// <summary>
        /// 方案
        /// </summary>
        protected readonly TaltalixSchemeBaseInfo _taltalixSchemeBase;

        /// <summary>
        /// 任务Id
        /// </summary>
        protected readonly int _taskId;

        /// <summary>
        /// 任务Id
        /// </summary>
        public int TaskId
        {
            get { return _taskId; }
        }

        /// <summary>
        /// 数据时期
        /// </summary>
        protected readonly string _period;

        /// <summary>
        /// 数据时期
        /// </summary>
        public string Period { get { return _period; } }

        /// <summary>
        /// 数据地区
        /// </summary>
        protected readonly string _dataArea;

        /// <summary>
        /// 数据地区
        /// </summary>
        public string DataArea { get { return _dataArea; } }

        /// <summary>
        /// 浏览器端传输的Xml。
        /// </summary>
        private readonly string _clientXml;


        /// <summary>
        /// 任务定义
        /// </summary>
        protected readonly TaskDefine _taskDefine;



        /// <summary>
        /// 表单定义，被分析的那一部分
        /// </summary>
        private FormDeal _formDefineDealing;

        /// <summary>
        /// 当前方案有效的表单定义
        /// </summary>
        public IEnumerable<FormDefine> ValidFormDefine { get { return _formDefineDealing.FormDefines; } }

        /// <summary>
        /// 客户端传输的Xml中，有效的表单
        /// </summary>
        private List<ClientFormInfo> _validFormInfos;

        /// <summary>
        /// Backing cache for ValidFormIds. It is filled on the first read that finds form
        /// definitions and is reused on every later read.
        /// </summary>
        private int[] _validFormIds;
        /// <summary>
        /// 方案有效的表单Id
        /// </summary>
        protected int[] ValidFormIds
        {
            get
            {
                // The array is built only once. Later reads return the same array without looking
                // at _formDefineDealing again.
                if (_validFormIds == null)
                {
                    // When there are no form definitions, null is returned and nothing is cached,
                    // so a later read tries again.
                    if (ValidFormDefine == null)
                    {
                        return null;
                    }
                    IEnumerable<FormDefine> definesForm = ValidFormDefine;
                    // The array is sized by Count() and then filled in enumeration order. For
                    // example, defines with IDs 5, 9 and 12 give [5, 9, 12].
                    _validFormIds = new int[definesForm.Count()];
                    int nCount = 0;
                    foreach (FormDefine define in definesForm)
                    {
                        _validFormIds[nCount] = define.ID;
                        nCount++;
                    }
                }
                return _validFormIds;
            }
        }

        /// <summary>
        /// 实体代码集合
        /// </summary>
        private List<string> _entityKeys;

        /// <summary>
        /// Stays null until FilterEntitys has finished. It then holds the DWZDM of each entity that
        /// survived filtering, in sorted order.
        /// </summary>
        private List<string> _validEntityKeys;
        /// <summary>
        /// 有效的实体代码集合
        /// </summary>
        public ICollection<string> EntityKeys { get { return _validEntityKeys; } }

        /// <summary>
        /// 服务器端生成的数据包xml中包含的单位信息，除了实体代码，还有填方状态
        /// </summary>
        private List<ServerEntityInfo> _validEntityInfoInServerXml;

        /// <summary>
        /// 服务器端生成的数据包xml中包含的单位信息，除了实体代码，还有填方状态
        /// </summary>
        public ICollection<ServerEntityInfo> ValidEntityInfoInServerXml { get { return _validEntityInfoInServerXml; } }

        /// <summary>
        /// FMDM代码
        /// </summary>
        private readonly string _fmdmCode;

        /// <summary>
        /// 客户端Xml的解析工具
        /// </summary>
        private readonly IClientParseXml _parseXml;

        /// <summary>
        /// 表列表
        /// </summary>
        private List<ServerTableInfo> _validTableInfos;

        /// <summary>
        /// 有效的表列表
        /// </summary>
        public ICollection<ServerTableInfo> ValidTableInfos
        {
            get
            {
                // Once GetParamCache or SaveToFile has built the cache, its table list is returned
                // in place of _validTableInfos.
                if (_serverXmlCache != null)
                {
                    return _serverXmlCache.TableInfos;
                }
                return _validTableInfos;
            }
        }

        /// <summary>
        /// 是否开启字段对应，当开启时，客户端传输的字段代码将会被修改。
        /// </summary>
        private bool _isFieldRelation = true;

        /// <summary>
        /// 客户端xml是否有效
        /// </summary>
        private bool _isClientXmlValid = true;

        /// <summary>
        /// 服务器端数据包缓存
        /// </summary>
        private ServerXmlCach _serverXmlCache;

        #endregion 参数

        #region 事件

        /// <summary>
        /// 记录日志的方法
        /// </summary>
        public event RecordLogInfo RecordLog;

        /// <summary>
        /// 记录日志
        /// </summary>
        protected void Log(object sender, LogInfoForShow logInfo)
        {
            // With no subscribers to RecordLog, log entries are dropped without error.
            if (RecordLog != null)
            {
                RecordLog(sender, logInfo);
            }
        }

        #endregion 事件

        #region 静态参数

        /// <summary>
        /// 获取模块名字
        /// </summary>
        protected string _moduleName = "数据传输";

        #endregion 静态参数

        #region 参数

        /// <summary>
        /// 数据定义运行时控制器
        /// </summary>
        protected IDataDefinitionsRuntimeController _dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        /// <summary>
        /// 视图定义运行时控制器
        /// </summary>
        protected IRunTimeViewController _viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        #endregion 参数

        #region 构造函数

        /// <param name="fmdmCode">FMDM代码</param>
        protected GenerateServerXml(TaltalixSchemeBaseInfo taltalixScheme, string period, string dataArea,
            string clientXml, List<string> entityKeys, string fmdmCode)
        {
            // This constructor takes period, data area and entity keys from the caller. clientXml
            // is a file path, and the file must exist.
            if (taltalixScheme == null)
            {
                throw new ArgumentNullException("taltalixScheme");
            }

            // The exception carries an empty message and the missing path as its file name.
            if (!File.Exists(clientXml))
            {
                throw new FileNotFoundException("", clientXml);
            }

            this._clientXml = clientXml;
            // The parser is created before the task lookup, so a bad task id still fails after the
            // XML file has been opened for parsing.
            _parseXml = TransferFactory.CreateClientParseXmlObj(this._clientXml);
            this._taltalixSchemeBase = taltalixScheme;
            this._period = period;
            this._dataArea = dataArea;
            this._fmdmCode = fmdmCode;

            // The task id comes from the scheme. A task id that the view controller cannot resolve
            // aborts construction with an ArgumentException.
            _taskId = taltalixScheme.RoTaskId;
            _taskDefine = _viewController.QueryTaskDefine(_taskId);
            if (_taskDefine == null)
            {
                throw new ArgumentException(string.Format("任务【{0}】不存在。", _taskId));
            }
            // The default form set is every form of the task. SetForms can replace it before
            // TryCheckAllParams runs.
            _formDefineDealing = new FormDeal(_taskId);
            // Stored as given and may be null. The base CheckEntitys then throws when
            // TryCheckAllParams reaches the entity stage.
            this._entityKeys = entityKeys;
        }

        /// <summary>
        /// This constructor reads period and entity keys from the client XML itself. The data area
        /// is fixed to an empty string.
        /// </summary>
        protected GenerateServerXml(TaltalixSchemeBaseInfo taltalixScheme, 
            string clientXml, string fmdmCode)
        {
            if (taltalixScheme == null)
            {
                throw new ArgumentNullException("taltalixScheme");
            }

            if (!File.Exists(clientXml))
            {
                throw new FileNotFoundException("", clientXml);
            }

            this._dataArea = "";
            this._taltalixSchemeBase = taltalixScheme;
            this._clientXml = clientXml;
            _parseXml = TransferFactory.CreateClientParseXmlObj(this._clientXml);

            // Must come after the parser is created, because the period is taken from the client
            // root info.
            ClientRootInfo rootInfo = _parseXml.GetLoadRootInfo();
            this._period = rootInfo.Period;
            this._fmdmCode = fmdmCode;

            _taskId = taltalixScheme.RoTaskId;
            _taskDefine = _viewController.QueryTaskDefine(_taskId);
            if (_taskDefine == null)
            {
                throw new ArgumentException(string.Format("任务【{0}】不存在。", _taskId));
            }
            _formDefineDealing = new FormDeal(_taskId);

            List<ClientEntityInfo> entityinfos = _parseXml.GetAllEntityInfos();
            // A client XML with no entities is rejected here, at construction time rather than
            // during the check.
            if (entityinfos.Count == 0)
            {
                throw new ArgumentException("没有任何单位。");
            }
            else
            {
                _entityKeys = new List<string>(entityinfos.Count);
                foreach (ClientEntityInfo entityinfo in entityinfos)
                {
                    // Keys are copied in file order, and duplicates are kept as they appear.
                    _entityKeys.Add(entityinfo.DWZDM);
                }
            }
        }
        #endregion 构造函数

        /// <summary>
        /// 设置模块名字
        /// </summary>
        /// <param name="moduleName"></param>
        public void SetModuleName(string moduleName)
        {
            // Only log entries created after this call use the new name, because each entry reads
            // _moduleName when it is built.
            this._moduleName = moduleName;
        }

        /// <summary>
        /// internal，可单独由CaltaFen.ROL.UpDownLoad.UploadJio进行调用，条件是在UploadCollTaltalix.UploadCollTaltalix.ckdwbs文件中获取客户端文件中的单位
        /// </summary>
        /// <param name="entityKeys">客户端允许传输的单位集合，如果为null则使用浏览器传输的xml中全部的单位</param>
        internal void SetEntitys(List<string> entityKeys)
        {
            // Null falls back to every DWZDM in the client XML. An empty list is kept as it is,
            // and the base CheckEntitys later rejects it.
            this._entityKeys = entityKeys ?? _parseXml.GetAllEntityInfos().Select(e => e.DWZDM).ToList();
        }

        /// <summary>
        /// 设置表单
        /// </summary>
        /// <param name="formIds">客户端允许传输的表单集合，如果为null则使用浏览器传输的xml中全部的表单</param>
        public void SetForms(List<int> formIds)
        {
            // Null restores all task forms. A non-null list is resolved id by id, and any unknown
            // id throws ArgumentException.
            _formDefineDealing = formIds == null ? new FormDeal(_taskId) : new FormDeal(formIds);
        }

        public void SetForms(List<FormDefine> formDefines) 
        {
            // Null restores all task forms. Otherwise the supplied definitions are used as they
            // are, with no lookup.
            _formDefineDealing = formDefines == null ? new FormDeal(_taskId) : new FormDeal(formDefines);
        }

        /// <summary>
        /// Optional. When set, FilterForms uses it to fill each client form's RelationCode, and
        /// FilterFields uses it to fill each field's ParentRelationFormCode.
        /// </summary>
        private INbToRoMapping _nbToRoFormMap;

        /// <summary>
        /// 对NB中的表单进行相应的转换时，需要使用的相应的转换表
        /// </summary>
        /// <param name="formMap">NB中的表单名映射</param>
        public void SetFormMap(INbToRoMapping formMap)
        {
            // Passing null turns form code mapping off, so client form codes are compared
            // unchanged.
            _nbToRoFormMap = formMap;
        }

        /// <summary>
        /// Handed to the parser in FilterFields along with _isFieldRelation. It may be null.
        /// </summary>
        private INbToRoFieldMapping _nbToRoFieldMap;

        /// <summary>
        /// 对NB中的指标代码进行相应的转换时，需要使用的相应的转换表
        /// </summary>
        /// <param name="fieldMap">NB中的指标代码映射</param>
        public void SetFieldMap(INbToRoFieldMapping fieldMap)
        {
            // Must be set before TryCheckAllParams, because it is read only during FilterFields.
            _nbToRoFieldMap = fieldMap;
        }

        /// <summary>
        /// 设置是否开启字段对应
        /// </summary>
        /// <param name="isFieldRelation">是否开启字段对应</param>
        public void SetIsFieldRelation(bool isFieldRelation)
        {
            // Read only in FilterFields, so a change after TryCheckAllParams has no effect on
            // lists already built.
            _isFieldRelation = isFieldRelation;
        }

        /// <summary>
        /// 检查所有参数是否有效
        /// </summary>
        /// <param name="context">环境变量</param>
        /// <returns>
        /// 若为false情况记录日志
        /// </returns>
        public bool TryCheckAllParams(IContext context)
        {
            // Start time for the elapsed-time message, which is logged only when all three stages
            // succeed.
            DateTime startTime = System.DateTime.Now;

            // The stages must run in this order. FilterFields reads _validFormInfos, and
            // FilterEntitys runs only after tables exist. The method returns false at the first
            // stage that leaves its list null or empty.
            FilterForms(context);
            if ((_validFormInfos == null) || (_validFormInfos.Count == 0))
            {
                // Once set to false, the flag is never reset to true by this class, so the result
                // stays false.
                _isClientXmlValid = false;
                return this._isClientXmlValid;
            }

            FilterFields(context);
            if ((_validTableInfos == null) || (_validTableInfos.Count == 0))
            {
                _isClientXmlValid = false;
                return this._isClientXmlValid;
            }

            // Unlike the two earlier stages, this one can throw: the base CheckEntitys throws on
            // missing keys, and the base DealNotExistEntitys throws on unknown entities.
            FilterEntitys(context);
            if ((_validEntityInfoInServerXml == null) || (_validEntityInfoInServerXml.Count == 0))
            {
                _isClientXmlValid = false;
                return this._isClientXmlValid;
            }

            // The finish entry is logged only on full success, with the user id taken from the ROL
            // context.
            LogCheckNbParamFinished(DateTime.Now - startTime, CaltaFen.Nep.Context.GetRolContext(context).UserID);

            return _isClientXmlValid;
        }

        /// <summary>
        /// 将生成的包保存到文件中
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="context">环境标识</param>
        /// <param name="isXml">是否生成xml包</param>
        public void SaveToFile(string filePath, IContext context, bool isXml)
        {
            ServerTableConstraintImpl stableConstraintImpl;
            ServerEntityConstraint sEntityConstraint;
            // The root info and both constraint objects are created fresh on every call, even when
            // the cache already exists.
            ServerRootInfo rootInfo = GetServerXmlOtherInfo(out stableConstraintImpl, out sEntityConstraint);

            // The cache is built on the first save and reused afterwards. It is built even when
            // isXml is true, which runs CreateEachTable.
            if (this._serverXmlCache == null)
            {
                this._serverXmlCache = GetServerXmlCach(context, rootInfo, stableConstraintImpl, sEntityConstraint);
            }

            if (isXml)
            {
                // The writer is fed in a fixed order: root info, table constraint, tables, entity
                // constraint, then one entry per entity, and only then saved.
                ICreateServerXml xml_k = TransferFactory.GetCreateLoadXmlObject();
                xml_k.TaskId = _taskId;
                xml_k.FmdmCode = _fmdmCode;
                xml_k.CreateLoadRootInfo(rootInfo);
                xml_k.CreateTableConstraint(stableConstraintImpl);
                // The table list comes from _validTableInfos, not from the cache, so
                // TryCheckAllParams must have filled it first.
                xml_k.CreateTableInfo(_validTableInfos, context);
                xml_k.CreateEntityConstraint(sEntityConstraint);

                // Entities are written in the order EntitySorted produced in FilterEntitys.
                foreach (ServerEntityInfo serverEntityInfo in _validEntityInfoInServerXml)
                {
                    xml_k.CreateEntityInfo(serverEntityInfo);
                }
                xml_k.SaveXmlIntoFile(filePath);
            }
            else
            {
                // The non-XML path lets the cached package write its own format.
                this._serverXmlCache.SaveToFile(filePath);
            }
        }

        /// <summary>
        /// Returns the existing cache, or builds it from the current valid lists. It is meaningful
        /// only after TryCheckAllParams has returned true.
        /// </summary>
        public ServerXmlCach GetParamCache(IContext context)
        {
            if (this._serverXmlCache != null)
            {
                return this._serverXmlCache;
            }
            else
            {
                ServerTableConstraintImpl stableConstraintImpl;
                ServerEntityConstraint sEntityConstraint;
                ServerRootInfo rootInfo = GetServerXmlOtherInfo(out stableConstraintImpl, out sEntityConstraint);
                this._serverXmlCache = GetServerXmlCach(context, rootInfo, stableConstraintImpl, sEntityConstraint);
                return this._serverXmlCache;
            }
        }

        private ServerXmlCach GetServerXmlCach(IContext context,
            ServerRootInfo rootInfo, ServerTableConstraintImpl stableConstraintImpl, ServerEntityConstraint sEntityConstraint)
        {
            // The cache is given the current table and entity lists, and then CreateEachTable is
            // called with the caller's context.
            ServerXmlCach cach = new ServerXmlCach(_fmdmCode);
            cach.TaskId = _taskId;
            cach.RootInfo = rootInfo;
            cach.TableConstraint = stableConstraintImpl;
            cach.TableInfos = _validTableInfos;
            cach.EntityConstraint = sEntityConstraint;
            cach.EntityInfos = _validEntityInfoInServerXml;
            cach.CreateEachTable(context);

            return cach;
        }

        private ServerRootInfo GetServerXmlOtherInfo(out ServerTableConstraintImpl stableConstraintImpl,
            out ServerEntityConstraint sEntityConstraint)
        {
            // The client root and entity constraint are re-read from the parser on every call.
            ClientRootInfo cRootInfo = _parseXml.GetLoadRootInfo();
            ClientEntityConstraint cEntityConstraint = _parseXml.GetEntityConstraint();

            // The task sign and file prefix come from the task definition, period and area from
            // this object, and the encoding name from the client root. The timestamp format is
            // fixed.
            ServerRootInfo sRootInfo = new ServerRootInfo(this._taskDefine.TaskSign,
                                this._period, false, "yyyy-MM-dd HH:mm:ss", this._dataArea,
                                cRootInfo.DataFileEncodingName, this._taskDefine.TaskFileFix);

            // The table constraint is always a default instance, with nothing taken from the
            // client.
            stableConstraintImpl = new ServerTableConstraintImpl();

            // The two DWZDM values are copied from the client entity constraint. The third
            // argument is always false.
            sEntityConstraint = new ServerEntityConstraint(cEntityConstraint.DWZDMGC, cEntityConstraint.DWZDMCDGC, false);
            return sRootInfo;
        }

        /// <summary>
        /// 创建表信息
        /// </summary>
        /// <param name="context"></param>
        private void FilterForms(IContext context)
        {
            // A client XML with no tables is an error rather than a false result, so
            // TryCheckAllParams throws in this case.
            List<ClientFormInfo> cTableInfos = _parseXml.GetAllTables();
            if ((cTableInfos == null) || (cTableInfos.Count == 0))
            {
                throw new DataUpDownLoadException("客户端Xml里面没有任何表单！");
            }

            int userId = CaltaFen.Nep.Context.GetRolContext(context).UserID;

            //客户端文件表单集合，表单代码是经过转换后的
            Dictionary<string, ClientFormInfo> mapedCFormDic = new Dictionary<string, ClientFormInfo>(cTableInfos.Count);

            //Step 1 过滤不是未来平台中的表单            
            string roFormCode = string.Empty;
            // Each client form whose code maps succeeds gets a RelationCode. Unmapped forms keep
            // only their own code.
            if (_nbToRoFormMap != null)
            {
                foreach (ClientFormInfo temp_k in cTableInfos)
                {
                    if (_nbToRoFormMap.TryGetRoKey(temp_k.Code, out roFormCode))
                    {
                        temp_k.RelationCode = roFormCode;
                    }
                }

            }

            // Keyed by the code after mapping. Two client forms that end with the same code make
            // Dictionary.Add throw ArgumentException.
            foreach (ClientFormInfo clientFormInfo in cTableInfos)
            {
                mapedCFormDic.Add(clientFormInfo.GetFormCodeAfterMap(), clientFormInfo);
            }

            // Collects task forms that appear in the client XML and are not rejected by
            // FilterFormByAuthority, keyed by form code.
            Dictionary<string, FormDefine> avlFormDedDic = new Dictionary<string, FormDefine>();

            //表单定义来自选择界面，未来平台表单定义中有效表单
            foreach (FormDefine formDefine in _formDefineDealing.FormDefines)
            {
                // Forms rejected by authority are left out without a log entry here.
                // LogFormIsNotInNb is written only for task forms missing from the client.
                if (mapedCFormDic.ContainsKey(formDefine.Code))
                {
                    //权限管理
                    if (!FilterFormByAuthority(formDefine, context))
                    {
                        // Keyed by FormDefine.Code, so two definitions with the same code would
                        // make Add throw.
                        avlFormDedDic.Add(formDefine.Code, formDefine);
                    }
                    
                }
                else
                {
                    LogFormIsNotInNb(formDefine, userId);
                }
            }

            //未来平台客户档案当前方案中，没有表单是有效的          
            if (avlFormDedDic.Count == 0)
            {
                // When no task form survives, the method returns with _validFormInfos untouched.
                // On a first run that is null, so TryCheckAllParams returns false.
                LogAllFormIsNotInNb(userId);
                return;
            }

            //表单定义有效，但客户端档案不支持	
            for (int i = cTableInfos.Count - 1; i >= 0; i--)
            {
                // The loop walks from the end, so RemoveAt(i) never shifts an entry that has not
                // been visited yet.
                ClientFormInfo cfinfo = cTableInfos[i];
                string formCodeAfterMap = cfinfo.GetFormCodeAfterMap();
                FormDefine define_r;
                // A match takes its upload type from the server definition. Any FormType up to
                // FORM_TYPE_FIX becomes Normal, and higher values are cast through byte to
                // UpLoadFormType.
                if (avlFormDedDic.TryGetValue(formCodeAfterMap, out define_r))
                {
                    //有效的表单，设置其表类型
                    cfinfo.TableType = define_r.FormType <= FormType.FORM_TYPE_FIX ? UpLoadFormType.Normal : (UpLoadFormType)(byte)define_r.FormType;
                }
                else if (formCodeAfterMap == "FMDM")
                {
                    //FMDM固定当做普通表处理
                    cfinfo.TableType = UpLoadFormType.Normal;
                    // The FMDM form is kept as a Normal table even when it is not among the
                    // available task forms.
                    continue;
                }
                else
                {
                    LogNbFormNoInRo(cfinfo, userId);
                    // Client forms that match no available task form are logged and dropped from
                    // the list that becomes _validFormInfos.
                    cTableInfos.RemoveAt(i);
                }
            }

            // If FMDM is present it always survives, so this branch is reached only when no client
            // form matched at all.
            if (cTableInfos.Count == 0)
            {
                LogAllNbFormsNotInRo(userId);
                return;
            }

            // The form set shrinks to the available definitions, so ValidFormDefine reflects this
            // filtering from now on.
            this._formDefineDealing = new FormDeal(avlFormDedDic.Values.ToList());
            _validFormInfos = cTableInfos;
        }

        /// <summary>
        /// 执行按填报权限相关的表单过滤
        /// 重载方法里不用再调用LogFormIsNotInNb，该方法统一记录过滤的日志
        /// </summary>
        /// <param name="formDefine"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected virtual bool FilterFormByAuthority(FormDefine formDefine,IContext context)
        {            
            // The base implementation rejects nothing. An override returns true to drop a form
            // from the available set.
            return false;
        }

        /// <summary>
        /// 创建表列表（到此将产生生成下载包的任务的定义（过滤表和过滤字段后的））
        /// </summary>
        /// <param name="context"></param>
        private void FilterFields(IContext context)
        {
            // With no valid forms, the method leaves _validTableInfos as it was.
            if ((_validFormInfos == null) || (_validFormInfos.Count == 0)) return;

            // One access object resolves every field definition in the loop below.
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);

            //服务器端表单的集合
            Dictionary<string, ServerTableInfo> serverTableDic = new Dictionary<string, ServerTableInfo>();

            // The enum info dictionary is keyed by entity view code and is used below to decide
            // which fields get an enum file name.
            Dictionary<string,int> enumInfos = XmlDataTransform.GetEnumInfoDic(_taltalixSchemeBase.SchemeGuid, context, _taskId);
            int userId = CaltaFen.Nep.Context.GetRolContext(context).UserID;

            foreach (ClientFormInfo clientFormInfo in _validFormInfos)
            {
                //为表和字段进行填充
                List<ClientFieldInfoImpl> fieldInfos = _parseXml.GetAllFieldsInTable(clientFormInfo.Code, _isFieldRelation, _nbToRoFieldMap);
                // A client form whose fields come back null contributes no tables.
                if (fieldInfos != null)
                {
                    foreach (ClientFieldInfoImpl fieldInfo in fieldInfos)
                    {
                        string nbParentFormCode;
                        // A field's parent form code is mapped only when a form map is set and the
                        // lookup succeeds. Otherwise ParentRelationFormCode is left untouched.
                        if (_nbToRoFormMap != null
                            && _nbToRoFormMap.TryGetRoKey(fieldInfo.ParentCode, out nbParentFormCode)
                            )
                        {
                            fieldInfo.ParentRelationFormCode = nbParentFormCode;
                        }
                    }

                    //过滤字段
                    foreach (ClientFieldInfoImpl fieldInfo in fieldInfos)
                    {
                        //FieldFullName
                        string fieldFullName;
                        // When the field has a relation, its relation full name is used to look up
                        // the server definition. Otherwise its own full name is used.
                        if (fieldInfo.HasRelation)
                        {
                            fieldFullName = fieldInfo.RelationFieldFullName;
                        }
                        else
                        {
                            fieldFullName = fieldInfo.FieldFullName;
                        }

                        FieldDefine defineField = null;
                        try
                        {
                            // A lookup failure affects only this field. The reason is stored on
                            // the field, logged, and the loop moves on to the next field.
                            defineField = simpleAccess.ExtractFieldDefine(fieldFullName, _taskId, null);
                        }
                        catch (Exception ex)
                        {
                            fieldInfo.FilterReason = ResFilterReason.FilterFieldByEx.FormatWith(fieldFullName, ex.Message);
                            LogFilterClientField(fieldInfo, userId);
                            continue;
                        }

                        // Temporary fields, and the SQ field of the FMDM form, are logged and left
                        // out of every server table.
                        if (defineField.Temporary)
                        {
                            fieldInfo.FilterReason = ResFilterReason.TempFieldFilter.FormatWith(defineField.ID, fieldInfo.ParentCode);
                            LogFilterClientField(fieldInfo, userId);
                        }
                        else if (fieldInfo.ParentCode == "FMDM"
                            && defineField.Code == "SQ")
                        {
                            //FMDM表的顺序号不上传
                            fieldInfo.FilterReason = ResFilterReason.FilterFieldForFmdmSq;
                            LogFilterClientField(fieldInfo, userId);
                        }
                        else
                        {
                            // A field whose owning table cannot be found aborts the whole check
                            // with ROLDataException, because this exception is not caught here.
                            TableDefine tableDefine = _dataController.QueryTableDefine(defineField.OwnerTableID);
                            if (tableDefine == null)
                            {
                                throw new ROLDataException(string.Format("指标【{0}】对应的存储表【{1}】不存在。", defineField.ID, defineField.OwnerTableID));
                            }

                            ServerTableInfo svrTableInfo = null;
                            // Server tables are keyed by table code. Fields from several client
                            // forms that land in one storage table share one ServerTableInfo,
                            // whose upload type comes from the first client form seen.
                            if (!serverTableDic.TryGetValue(tableDefine.Code, out svrTableInfo))
                            {
                                // The business key fields are joined with semicolons. For example,
                                // keys A and B give "A;B".
                                string keyField = string.Join(";", XmlDataTransform.GetTableBizKey(tableDefine));

                                //结构方式
                                svrTableInfo = new ServerTableInfo(tableDefine.Code, keyField, tableDefine.TableName, tableDefine.TableName, "", clientFormInfo.TableType);
                                serverTableDic.Add(svrTableInfo.Code, svrTableInfo);
                            }
                            ServerFieldInfo svrFieldInfo = null;

                            //绑定的枚举信息
                            string enumCodeInFiles = string.Empty;
                            bool hasEnumInfo = false;
                            // A field gets an enum file name and the flag true only when its
                            // entity view code is a key of enumInfos. Otherwise it gets an empty
                            // name and false.
                            if (enumInfos != null && enumInfos.Count != 0)
                            {
                                string schemeId = XmlDataTransform.GetEntityViewCodeByField(defineField);
                                if (!string.IsNullOrEmpty(schemeId) && enumInfos.ContainsKey(schemeId))
                                {
                                    enumCodeInFiles = XmlDataTransform.GetEnumFileName(schemeId);
                                    hasEnumInfo = true;
                                }                                
                            }

                            // The definition size is passed twice, once as a number and once as
                            // its string form. The field type is converted to a DbType.
                            svrFieldInfo = new ServerFieldInfo(fieldInfo.FieldCode, fieldInfo.ParentCode, fieldInfo.RelationFieldFullName,
                                 tableDefine.Code, defineField.Title, defineField.FieldName,
                                 defineField.Size, TypeTransform.FieldTypeToDbType(defineField.Type),
                                 defineField.GlobalUnique, defineField.Nullable, defineField.Size.ToString(), defineField.DefaultValue,
                                 enumCodeInFiles, hasEnumInfo);
                            svrTableInfo.AddFieldInfo(svrFieldInfo, true);
                        }
                    }
                }
            }

            // Replaces any earlier result with the tables that received at least one field.
            _validTableInfos = serverTableDic.Values.ToList();
        }

        /// <summary>
        /// 创建单位。
        /// </summary>
        /// <param name="context">环境变量</param>
        private void FilterEntitys(IContext context)
        {
            //必须处理空的情况（实体代码为空，实体代码不存在）
            List<ClientEntityInfo> entityInfoInXml = _parseXml.GetAllEntityInfos();
            // The base CheckEntitys ignores the parsed list and rebuilds it from _entityKeys. An
            // override can decide how the two sources combine.
            entityInfoInXml = CheckEntitys(_entityKeys, entityInfoInXml, context);


            //生成服务器端文件中单位
            List<ServerEntityInfo> entityInfoOfServerXml = new List<ServerEntityInfo>(entityInfoInXml.Count);
            foreach (ClientEntityInfo clientEntityInfo in entityInfoInXml)
            {
                // Every entity starts with the same second argument, "00", whatever the client XML
                // holds.
                ServerEntityInfo info = new ServerEntityInfo(clientEntityInfo.DWZDM, "00");
                entityInfoOfServerXml.Add(info);
            }

            //生成单位排序树，实体代码+顺序号的数据需要到未来平台中查找
            EntityViewDefine entityViewDefine = XmlDataTransform.GetEntityViewDefine(_taskId, context);
            // This field's value is read per entity and passed to EntitySorted as the first sort
            // value.
            FieldDefine dwdwlxFieldDefine = XmlDataTransform.GetDwDwlxFieldDefine(_taskId, context);
            // The order field comes from the FMDM table definition of the task. Its value is the
            // second sort value.
            FieldDefine orderFieldDefine = FmdmOper.GetOrderFieldByFmdmTableDefine(_fmdmCode, _taskId);

            //查询实体代码集合、单位类型字段（取实体名称用）、顺序字段
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            // One query loads every entity of the view for this period and data area. Row
            // authority is switched off here, because authority is applied per entity by
            // FilterEntityByAuthority.
            query.LoadEntityCss = true;
            query.AddColumn(dwdwlxFieldDefine);
            query.AddColumn(orderFieldDefine);
            query.MasterKeys = new com.miletra.expression.common.NameValueSet(); 
            query.LoadMode = EntityLoadMode.AcrossSingleEntity;
           
            query.FilterRowByAuthority = false;
            query.EntityView = entityViewDefine;
            query.DefaultTaskId = _taskId;
            query.DataAreaCode = _dataArea;
            query.MasterKeys["时期"] = _period;
            // The returned table is disposed through a cast to IDisposable when the block ends.
            IEntityTable enityTable = query.ExecuteReader(context);
            //准备工作完成，正式开始————查询实体，实现排序，剔除需要被过滤的实体
            using ((IDisposable)enityTable)
            {
                // Despite its name, this holds the dwdwlx field, not the order field.
                FieldDefine dwOrderField = dwdwlxFieldDefine;
                EntitySorted entitySorted = new EntitySorted();

                for (int i = 0; i < entityInfoOfServerXml.Count; ++i)
                {
                    ServerEntityInfo entityInfo = entityInfoOfServerXml[i];
                    // Each client entity is looked up by its DWZDM in the query result.
                    IDataRow entityRow = enityTable.FindByEntityKey(entityInfo.DWZDM);
                    if (entityRow == null)
                    {//路径：1.集合中有效的单位，未来平台中不存在该单位

                        // The base DealNotExistEntitys throws NotSupportedException, so any
                        // unknown entity aborts the check unless a subclass overrides it. An
                        // override decides whether to add the entity to the sorted set.
                        DealNotExistEntitys(entitySorted, entityInfo, context);
                        continue;
                    }

                    //路径：2.1.集合中有效的单位，未来平台中存在该单位，权限过滤		
                    if (FilterEntityByAuthority(entityInfo, 
                        entityRow.RowCaption, 
                        entityViewDefine, context))
                    {
                        // After RemoveAt, i is decremented so the next entity is not skipped. For
                        // example, with [A, B, C] and B filtered at i = 1, the list becomes [A,
                        // C], i returns to 0, and the loop then visits C at 1.
                        entityInfoOfServerXml.RemoveAt(i);
                        i--;
                        continue;//过滤该单位
                    }

                    //2.2.集合中有效的单位，未来平台中存在该单位，未被权限过滤
                    string orderStr = entityRow.GetAsString(orderFieldDefine);
                    // An entity with no stored order gets a newly generated order string, so it
                    // can still be sorted.
                    if (string.IsNullOrEmpty(orderStr))
                    {
                        orderStr = com.miletra.util.OrderGenerator.NewStringOrder();
                    }
                    string dwlxStr = entityRow.GetAsString(dwOrderField);
                    entitySorted.AddEntitySortedInfo(dwlxStr, orderStr, entityInfo);
                }

                // Only entities handed to EntitySorted reach the result, in the order it returns
                // them.
                _validEntityInfoInServerXml = entitySorted.GetSortedInfo();
                // An empty result is logged but not thrown. TryCheckAllParams then sees the empty
                // list and returns false.
                if (_validEntityInfoInServerXml.Count == 0)
                {
                    LogFilterAllEntitys(CaltaFen.Nep.Context.GetRolContext(context).UserID);
                }


                // The public EntityKeys list is rebuilt from the sorted result, so it matches the
                // package order.
                _validEntityKeys = new List<string>(_validEntityInfoInServerXml.Count);
                foreach (ServerEntityInfo item in _validEntityInfoInServerXml)
                {
                    _validEntityKeys.Add(item.DWZDM);
                }
            }
        }

        /// <summary>
        /// 对客户端xml中的entityInfo集合进行处理
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <param name="entityInfoInXml"></param>
        /// <param name="context"></param>
        /// <remarks>
        /// 库列表管理，需要处理客户端传输xml中单位为空的情况
        /// </remarks>
        protected virtual List<ClientEntityInfo> CheckEntitys(List<string> entityKeys, 
            List<ClientEntityInfo> entityInfoInXml, IContext context)
        {
            // The base version requires at least one key and throws otherwise. It discards
            // entityInfoInXml and builds a fresh info per key, so keys "001" and "002" give two
            // entries in that order.
            if ((entityKeys == null) || (entityKeys.Count == 0))
            {
                throw new ArgumentException("没有任何需要传输的单位。");
            }
            else//单位代码集合不为空
            {
                entityInfoInXml = new List<ClientEntityInfo>(entityKeys.Count);
                foreach (string key in entityKeys)
                {
                    ClientEntityInfo clientEntityInfo = new ClientEntityInfo(key);
                    entityInfoInXml.Add(clientEntityInfo);
                }
                return entityInfoInXml;
            }
        }

        /// <summary>
        /// 按实体进行权限过滤
        /// </summary>
        protected virtual bool FilterEntityByAuthority(ServerEntityInfo list, string entityTitle, 
            EntityViewDefine entityView, IContext context)
        {
            // The base implementation filters nothing. Returning true removes the entity from the
            // package.
            return false;
        }

        protected virtual void DealNotExistEntitys(EntitySorted sorted, ServerEntityInfo list, IContext context)
        {
            // The base implementation rejects every entity that is missing from the entity view.
            throw new NotSupportedException();
        }


        #region 记录日志

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="userId"></param>
        private void LogAllNbFormsNotInRo(int userId)
        {
            // Shown in the UI and written to the database, and raised when every client form was
            // dropped.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Bal, ResFilterReason.FilterForm,
                    ResFilterReason.FilterAllNbForm, _moduleName, userId);
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = true;
            Log(this, logInfo);
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="clientFormInfo"></param>
        /// <param name="userId"></param>
        private void LogNbFormNoInRo(ClientFormInfo clientFormInfo, int userId)
        {
            // Names the client form code that has no matching available task form.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Bal, ResFilterReason.FilterForm,
                    ResFilterReason.FilterNbFormWhenNotInRo.FormatWith(clientFormInfo.Code), _moduleName, userId);
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = true;
            Log(this, logInfo);
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="userId"></param>
        protected virtual void LogAllFormIsNotInNb(int userId)
        {
            // Virtual, so subclasses can change the message written when no task form is found in
            // the client XML.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Bal, ResFilterReason.FilterForm,
                    ResFilterReason.FilterAllFormWhenNoFormInNb, _moduleName, userId);
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = true;
            Log(this, logInfo);
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="formDefine"></param>
        /// <param name="userId"></param>
        protected virtual void LogFormIsNotInNb(FormDefine formDefine, int userId)
        {
            // Includes the code and title of the task form that is missing from the client XML.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Bal, ResFilterReason.FilterForm,
                     ResFilterReason.FilterFormWhenNotExistInNb.FormatWith(formDefine.Code, formDefine.Title),
                            _moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;

            Log(this, logInfo);
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="fieldInfo"></param>
        /// <param name="userId"></param>
        private void LogFilterClientField(ClientFieldInfoImpl fieldInfo, int userId)
        {
            // Field filter entries go to the database only and are not shown in the UI, unlike the
            // form and entity entries.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Bal, ResFilterReason.FilterField,
                    fieldInfo.FilterReason, _moduleName, userId);
            logInfo.IsShowInUi = false;
            logInfo.IsLogToDb = true;
            Log(this, logInfo);
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="userId"></param>
        private void LogFilterAllEntitys(int userId)
        {
            // Raised when sorting leaves no entity. It is shown in the UI and stored.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Bal, ResFilterReason.FilterEntity,
                    ResFilterReason.FilterEntityWithNoValidEntity, _moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            Log(this, logInfo);
        }

        private void LogCheckNbParamFinished(TimeSpan timeSpan, int userId)
        {
            // The elapsed time from TryCheckAllParams is formatted by
            // LogInfoForShow.GetTimeSpanStr.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Bal, ResFilterReason.CheckParam,
                    ResFilterReason.CheckParamFinished.FormatWith(LogInfoForShow.GetTimeSpanStr(timeSpan)), _moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            Log(this, logInfo);
        }

        #endregion 记录日志

        #region 表单处理

        /// <summary>
        /// 进行表单处理的类
        /// </summary>
        private class FormDeal
        {
            /// <summary>
            /// The form definitions this object was built with, stored as received or as resolved.
            /// </summary>
            private readonly ICollection<FormDefine> _formDefines;

            /// <summary>
            /// 表单定义
            /// </summary>
            public IEnumerable<FormDefine> FormDefines
            {
                get
                {
                    return _formDefines;
                }
            }

            /// <summary>
            /// 视图控制器
            /// </summary>
            private readonly IRunTimeViewController _controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            /// <summary>
            /// Resolves each id in list order. Any id the controller cannot find throws, so a
            /// partly resolved set is never stored.
            /// </summary>
            public FormDeal(List<int> formIds)
            {
                if (formIds == null)
                {
                    throw new ArgumentNullException("formIds");
                }

                this._formDefines = new List<FormDefine>(formIds.Count);

                foreach (int formId in formIds)
                {
                    FormDefine define = _controller.QueryFormById(formId);
                    if (define == null)
                    {
                        throw new ArgumentException(string.Format("表单【{0}】不存在。", formId));
                    }
                    this._formDefines.Add(define);
                }
            }

            public FormDeal(List<FormDefine> formDefines)
            {
                // Stored as given with no lookup. A null list is accepted here, because only the
                // callers check for null.
                _formDefines = formDefines;
            }

            public FormDeal(int taskId)
            {
                // Every form definition of the task, taken straight from the view controller.
                _formDefines = _controller.QueryAllFormDefinesByTask(taskId);
            }
        }

        #endregion 表单处理
    }
}
