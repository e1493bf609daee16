/*
 * Defines the abstract base for an external data access service, plus a static helper that builds
 * queries over the service's base entity table. The constructor checks its arguments, loads the
 * service's AccessConfig and subscribes to the log collector's saved event. Each passive method
 * first checks the HTTP request against the config, for both requesting party and access mode.
 * Update methods then pass the incoming parameters through a subclass converter, apply the
 * converted objects through AccessStaticService and hand the results back to a subclass formatter.
 * Query methods fetch data from AccessStaticService and format it through the subclass, while log
 * events are forwarded outward only when the service is working and the initiative mode is
 * authorized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.Nep.Log;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.JavaLib.src.authority.actors;
using com.miletra.authority.actors;
using System.Web;

namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    /// <summary>
    /// Subclasses supply every protocol-specific step through the abstract Format methods and
    /// SendLog. The base class fixes the order: authorize, convert, operate, then format.
    /// </summary>
    public abstract class AccessService
	{
		#region " 属性 "

        /// <summary>
        /// The constructor guarantees this is non-empty. WriteLog also uses it to build the log
        /// source label.
        /// </summary>
        private readonly String _name;
        /// <summary>
        /// 数据接入服务名称
        /// </summary>
        public String Name
        {
            get
            {
                return this._name;
            }
        }

        /// <summary>
        /// Not validated, so it may be null or empty.
        /// </summary>
        private readonly String _description;
        /// <summary>
        /// 数据接入服务描述
        /// </summary>
        public String Description
        {
            get
            {
                return this._description;
            }
        }

        /// <summary>
        /// Built once in the constructor with a reference to this service. It decides whether a
        /// request source and an access mode are allowed, and it supplies the base entity table
        /// name used by AccessServiceUtils.
        /// </summary>
        private readonly AccessConfig.AccessConfig _accessConfig;
        /// <summary>
        /// 数据接入配置
        /// </summary>
        public AccessConfig.AccessConfig AccessConfig
        {
            get
            {
                return this._accessConfig;
            }
        }

        /// <summary>
        /// 是否可用，可供外部指定为bool值类型
        /// </summary>
        public Boolean IsEnable { get; set; }

        /// <summary>
        /// 是否可工作状态，仅可读属性
        /// </summary>
        public Boolean IsWorking
        {
            get
            {
                // Both flags must hold. If IsEnable is true but the config is not effective, this
                // is false and SendLogInitiative sends nothing. IsEnable is an auto-property with
                // no initializer, so it starts false until a caller sets it.
                return this.IsEnable && this._accessConfig.IsEffective;
            }
        }

        /// <summary>
        /// 上下文对象
        /// </summary>
        protected IContext ServiceContext
        {
            get
            {
                // Read from AppUtils.CurrentContext on every access rather than cached. The
                // methods below therefore fetch it again each time they use ServiceContext.
                return AppUtils.CurrentContext;
            }
        }

		#endregion

		#region " 构造器 "

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">数据接入服务名称</param>
        /// <param name="description">数据接入服务描述</param>
        /// <param name="configFilePath">数据接入配置文件地址</param>
        /// <exception cref="System.ArgumentNullException">
        /// 数据接入服务名称、数据接入配置文件地址不能为空。
        /// </exception>
        protected AccessService(String name, String description, String configFilePath)
        {
            // Both checks run before any field is set or the event handler is attached. A failed
            // construction therefore leaves no subscription behind.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (String.IsNullOrEmpty(configFilePath))
            {
                throw new ArgumentNullException("configFilePath");
            }
            
            this._name = name;
            this._description = description;
            // _name and _description are assigned first, so they are already set when the config
            // receives this instance.
            this._accessConfig = new AccessConfig.AccessConfig(configFilePath, this);
            // From here on the log collector singleton holds a reference to this instance and may
            // raise log events at any time. Derived constructors run after this line, but IsEnable
            // is still false then, so SendLogInitiative returns before reaching the abstract
            // SendLog.
            LogCollector.Instance.LogSavedEvent += new EventHandler<LogNotifyArgs>(SendLogInitiative);
        }

		#endregion

		#region " 方法 "
        #region " 被动式访问操作 "

        /// <summary>
        /// 被动式更新用户
        /// </summary>
        /// <returns></returns>
        public Object UpdateUserPassively(HttpRequest httpRequest, params Object[] parameters)
        {
            // Authorization comes first, so an unauthorized request throws before the subclass
            // parses any parameters or any data is changed.
            this.CheckPassiveAccessAuthorize(httpRequest, AccessData.User);
            IEnumerable<AccessOperateObject<RolUser>> operateObjects = this.FormatDataToUser(ServiceContext, parameters);
            // Passes this so the static operation can work with this service's configuration. The
            // results then go to the subclass formatter in the caller's expected shape.
            IEnumerable<AccessOperateResult<RolUser>> operateResults = AccessStaticService.OperateUsers(ServiceContext, operateObjects, this);
            return this.FormatUserOperateResult(ServiceContext, operateResults);
        }

        /// <summary>
        /// 被动式更新角色
        /// </summary>
        /// <returns></returns>
        public Object UpdateRolePassively(HttpRequest httpRequest, params Object[] parameters)
        {
            // Same authorize, convert, operate and format sequence as for users, checked against
            // AccessData.Role and operating on MyRole objects.
            this.CheckPassiveAccessAuthorize(httpRequest, AccessData.Role);
            IEnumerable<AccessOperateObject<MyRole>> operateObjects = this.FormatDataToRole(ServiceContext, parameters);
            IEnumerable<AccessOperateResult<MyRole>> operateResults = AccessStaticService.OperateRoles(ServiceContext, operateObjects, this);
            return this.FormatRoleOperateResult(ServiceContext, operateResults);
        }

        /// <summary>
        /// 被动式更新基础实体
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Object UpdateBaseEntityPassively(HttpRequest httpRequest, params Object[] parameters)
        {
            // Base entity rows use the AccessData.BaseEntity permission. The static operation
            // receives this service, which carries the configured base entity table.
            this.CheckPassiveAccessAuthorize(httpRequest, AccessData.BaseEntity);
            IEnumerable<AccessOperateObject<AccessEntityRow>> operateObjects = this.FormatDataToBaseEntity(ServiceContext, parameters);
            IEnumerable<AccessOperateResult<AccessEntityRow>> operateResults = AccessStaticService.OperateBaseEntities(ServiceContext, operateObjects, this);
            return this.FormatBaseEntityOperateResult(ServiceContext, operateResults);
        }

        /// <summary>
        /// 被动式更新用户与角色链接
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Object UpdateUserRoleLinkPassively(HttpRequest httpRequest, params Object[] parameters)
        {
            this.CheckPassiveAccessAuthorize(httpRequest, AccessData.UserRoleLink);
            // User–role links carry an Int32 target, while user–entity links below carry an Object
            // target.
            IEnumerable<AccessOperateObject<UserLink<Int32>>> operateObjects = this.FormatDataToUserRoleLink(ServiceContext, parameters);
            IEnumerable<AccessOperateResult<UserLink<Int32>>> operateResults = AccessStaticService.OperateUserRoleLink(ServiceContext, operateObjects, this);
            return this.FormatUserRoleLinkOperateResult(ServiceContext, operateResults);
        }

        /// <summary>
        /// 被动式更新用户与基础实体链接
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Object UpdateUserEntityLinkPassively(HttpRequest httpRequest, params Object[] parameters)
        {
            this.CheckPassiveAccessAuthorize(httpRequest, AccessData.UserEntityLink);
            IEnumerable<AccessOperateObject<UserLink<Object>>> operateObjects = this.FormatDataToUserEntityLink(ServiceContext, parameters);
            IEnumerable<AccessOperateResult<UserLink<Object>>> operateResults = AccessStaticService.OperateUserEntityLink(ServiceContext, operateObjects, this);
            return this.FormatUserEntityLinkOperateResult(ServiceContext, operateResults);
        }

        /// <summary>
        /// 被动式查询用户
        /// </summary>
        /// <returns></returns>
        public Object QueryUserPassively(HttpRequest httpRequest)
        {
            this.CheckPassiveAccessAuthorize(httpRequest, AccessData.User);
            // The user, role and link queries take no context or service. Only the base entity
            // query below needs this service to locate its table.
            IEnumerable<RolUser> results = AccessStaticService.QueryUser();
            return this.FormatUserToData(this.ServiceContext, results);
        }

        /// <summary>
        /// 被动式查询角色
        /// </summary>
        /// <returns></returns>
        public Object QueryRolePassively(HttpRequest httpRequest)
        {
            this.CheckPassiveAccessAuthorize(httpRequest, AccessData.Role);
            IEnumerable<MyRole> results = AccessStaticService.QueryRole();
            return this.FormatRoleToData(this.ServiceContext, results);
        }

        /// <summary>
        /// 被动式查询基础实体
        /// </summary>
        /// <returns></returns>
        public Object QueryBaseEntityPassively(HttpRequest httpRequest)
        {
            this.CheckPassiveAccessAuthorize(httpRequest, AccessData.BaseEntity);
            // Each row comes back as a sequence of DataAttribute values. The subclass turns this
            // nested sequence into its own output format.
            IEnumerable<IEnumerable<DataAttribute>> results = AccessStaticService.QueryBaseEntity(this.ServiceContext, this);
            return this.FormatBaseEntityToData(this.ServiceContext, results);
        }

        /// <summary>
        /// 被动式查询用户与角色链接
        /// </summary>
        /// <returns></returns>
        public Object QueryUserRoleLinkPassively(HttpRequest httpRequest)
        {
            this.CheckPassiveAccessAuthorize(httpRequest, AccessData.UserRoleLink);
            IEnumerable<UserLink<Int32>> results = AccessStaticService.QueryUserRoleLink();
            return this.FormatUserRoleLinkToData(this.ServiceContext, results);
        }

        /// <summary>
        /// 被动式查询用户与基础实体链接
        /// </summary>
        /// <returns></returns>
        public Object QueryUserEntityLinkPassively(HttpRequest httpRequest)
        {
            this.CheckPassiveAccessAuthorize(httpRequest, AccessData.UserEntityLink);
            IEnumerable<UserLink<Object>> results = AccessStaticService.QueryUserEntityLink();
            return this.FormatUserEntityLinkToData(this.ServiceContext, results);
        }

        #endregion
        #region " 主动式访问操作 "

        /// <summary>
        /// 主动式发送系统日志
        /// </summary>
        public void SendLogInitiative(Object caller, LogNotifyArgs logInfos)
        {
            // A disabled or non-effective service returns silently here, before the authorization
            // check, so it never throws from the log event in that state.
            if (this.IsWorking == false)
            {
                return;
            }
            // Runs inside the event handler. A failed check throws AccessAuthorizeException back
            // to whichever code raised LogSavedEvent.
            this.CheckInitiativeAccessAuthorize(AccessData.Log);
            foreach (CaltaFen.Nep.Log.LogInfo log in logInfos.LogInfos)
            {
                // Only entries that implement ISystemLog are forwarded. In a batch of three
                // entries where one implements it, SendLog is called once.
                ISystemLog systemLogInfo = log as ISystemLog;
                if (systemLogInfo != null)
                {
                    this.SendLog(systemLogInfo);
                }
            }
        }

        /// <summary>
        /// 写系统日志
        /// </summary>
        public void WriteLog(LogKind logKind, String desc, String detail)
        {
            // The source label is the service name plus a fixed suffix, and the user ID comes from
            // the ROL context of the current service context.
            CaltaFen.ROL.Definitions.LogInfo log = LogUtils.NewLogInfo(logKind, desc, detail, CaltaFen.Nep.Context.GetRolContext(this.ServiceContext).UserID, this._name + "数据接入服务");
            // Written through the context's LogInsideTransaction rather than being sent out
            // through SendLog.
            this.ServiceContext.LogInsideTransaction(log);
        }

        #endregion

        /// <summary>
        /// 检查被动式访问的授权
        /// </summary>
        /// <param name="data"></param>
        /// <exception cref="System.ArgumentNullException">
        /// 请求头信息实例不能为空。
        /// </exception>
        /// <exception cref="AccessAuthorizeException">
        /// 接入方式验证失败；
        /// 接入目标验证失败。
        /// </exception>
        private void CheckPassiveAccessAuthorize(HttpRequest httpRequest, AccessData data)
        {
            // QueryPassively and UpdatePassively callers rely on this check. GetRequestorMessage
            // below reads the request without checking for null.
            if (httpRequest == null)
            {
                throw new ArgumentNullException("httpRequest");
            }
            // The requesting party is checked before the access mode. Its rejection message
            // appends the client host name and address to help identify the caller.
            if (this._accessConfig.AccessObjectIsAuthorized(httpRequest) == false)
            {
                throw new AccessAuthorizeException(this, "接入目标验证失败。" + AccessServiceUtils.GetRequestorMessage(httpRequest));
            }
            AccessMode mode = AccessMode.PassiveMode;
            if (this._accessConfig.AccessModeIsAuthorized(data, mode) == false)
            {
                // data and mode are appended through their ToString values with no separator
                // between them.
                throw new AccessAuthorizeException(this, "接入方式验证失败。" + data + mode);
            }
        }

        /// <summary>
        /// 检查主动式访问的授权
        /// </summary>
        /// <param name="data"></param>
        /// <exception cref="AccessAuthorizeException">
        /// 接入方式验证失败。
        /// </exception>
        private void CheckInitiativeAccessAuthorize(AccessData data)
        {
            // No request-source check applies here, because initiative access starts from this
            // side rather than from an incoming HTTP request. Only the mode permission is
            // verified.
            AccessMode mode = AccessMode.InitiativeMode;
            if (this._accessConfig.AccessModeIsAuthorized(data, mode) == false)
            {
                throw new AccessAuthorizeException(this, "接入方式验证失败。" + data + mode);
            }
        }

		#endregion

        #region " 被动式接口数据转换抽象方法 "

        /// <summary>
        /// 将被动式操作的接口上的数据转换为标准格式
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected internal abstract IEnumerable<AccessOperateObject<RolUser>> FormatDataToUser(IContext context, params Object[] parameters);

        /// <summary>
        /// 将被动式操作的接口上的数据转换为标准格式
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected internal abstract IEnumerable<AccessOperateObject<MyRole>> FormatDataToRole(IContext context, params Object[] parameters);

        /// <summary>
        /// 将被动式操作的接口上的数据转换为标准格式
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected internal abstract IEnumerable<AccessOperateObject<AccessEntityRow>> FormatDataToBaseEntity(IContext context, params Object[] parameters);

        /// <summary>
        /// 将被动式操作的接口上的数据转换为标准格式
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected internal abstract IEnumerable<AccessOperateObject<UserLink<Int32>>> FormatDataToUserRoleLink(IContext context, params Object[] parameters);

        /// <summary>
        /// 将被动式操作的接口上的数据转换为标准格式
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected internal abstract IEnumerable<AccessOperateObject<UserLink<Object>>> FormatDataToUserEntityLink(IContext context, params Object[] parameters);

        #endregion

        #region " 被动式接口操作结果转换抽象方法 "

        /// <summary>
        /// 将被动式操作的结果转换到接口标准格式
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        protected internal abstract Object FormatUserOperateResult(IContext context, IEnumerable<AccessOperateResult<RolUser>> results);

        /// <summary>
        /// 将被动式操作的结果转换到接口标准格式
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        protected internal abstract Object FormatRoleOperateResult(IContext context, IEnumerable<AccessOperateResult<MyRole>> results);

        /// <summary>
        /// 将被动式操作的结果转换到接口标准格式
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        protected internal abstract Object FormatBaseEntityOperateResult(IContext context, IEnumerable<AccessOperateResult<AccessEntityRow>> results);

        /// <summary>
        /// 将被动式操作的结果转换到接口标准格式
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        protected internal abstract Object FormatUserRoleLinkOperateResult(IContext context, IEnumerable<AccessOperateResult<UserLink<Int32>>> results);

        /// <summary>
        /// 将被动式操作的结果转换到接口标准格式
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        protected internal abstract Object FormatUserEntityLinkOperateResult(IContext context, IEnumerable<AccessOperateResult<UserLink<Object>>> results);

        #endregion

        #region " 被动式查询接口数据转换抽象方法 "

        /// <summary>
        /// 将用户数据转换到接口标准格式
        /// </summary>
        /// <param name="users"></param>
        /// <returns></returns>
        protected internal abstract Object FormatUserToData(IContext context, IEnumerable<RolUser> users);

        /// <summary>
        /// 将角色数据转换到接口标准格式
        /// </summary>
        /// <param name="roles"></param>
        /// <returns></returns>
        protected internal abstract Object FormatRoleToData(IContext context, IEnumerable<MyRole> roles);

        /// <summary>
        /// 将实体行数据转换到接口标准格式
        /// </summary>
        /// <param name="entityRowDatas"></param>
        /// <returns></returns>
        protected internal abstract Object FormatBaseEntityToData(IContext context, IEnumerable<IEnumerable<DataAttribute>> entityRowDatas);

        /// <summary>
        /// 将角色与用户链接数据转换到接口标准格式
        /// </summary>
        /// <param name="userLinks"></param>
        /// <returns></returns>
        protected internal abstract Object FormatUserRoleLinkToData(IContext context, IEnumerable<UserLink<Int32>> userLinks);

        /// <summary>
        /// 将基础实体与用户链接数据转换到接口标准格式
        /// </summary>
        /// <param name="userLinks"></param>
        /// <returns></returns>
        protected internal abstract Object FormatUserEntityLinkToData(IContext context, IEnumerable<UserLink<Object>> userLinks);

        #endregion

        #region " 扩展功能接口方法 "

        /// <summary>
        /// 发送系统日志
        /// </summary>
        /// <param name="logInfo"></param>
        protected internal abstract void SendLog(ISystemLog logInfo);

        #endregion
    }

	#region " 类,枚举,接口,结构 "

    /// <summary>
    /// 数据接入服务工具类
    /// </summary>
    public static class AccessServiceUtils
	{
        #region " 辅助方法 "
        
        /// <summary>
        /// Expects a non-null request; callers in this file call it only after
        /// CheckPassiveAccessAuthorize has rejected null. The 512 is only an initial capacity, and
        /// the builder grows if the host values are longer.
        /// </summary>
        internal static String GetRequestorMessage(HttpRequest request)
        {
            StringBuilder builder = new StringBuilder(512);
            builder.Append("客户端DNS：")
                .Append(request.UserHostName)
                .Append("，客户端IP：")
                .Append(request.UserHostAddress);
            return builder.ToString();
        }

        #endregion

        #region " 业务基础功能 "

        /// <summary>
        /// 获取与接入服务关联基础实体定义
        /// </summary>
        /// <param name="accessService"></param>
        /// <returns></returns>
        private static TableDefine GetBaseEntityTableDefine(AccessService accessService)
        {
            //异常不要捕获，让调用者捕获刷新服务状态
            TableDefine tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCode(accessService.AccessConfig.BaseEntityTableName);
            return tableDefine;
        }

        /// <summary>
        /// 获取实体查询名称
        /// </summary>
        /// <param name="accessService"></param>
        /// <returns></returns>
        public static CaltaFen.ROL.DataAccess.IEntityQuery GetEntityQuery(IContext context, AccessService accessService)
        {
            // The table is resolved from the configured BaseEntityTableName. Its ID drives both
            // the default entity view lookup and the column list added below.
            Int32 tableId = GetBaseEntityTableDefine(accessService).ID;
            EntityViewDefine entityViewDefine = DataDefinitionsManagerFactory.NewInstance().
                GetEntityViewRuntimeController().GetDefaultEntityViewByTable(tableId);
            CaltaFen.ROL.DataAccess.IEntityQuery entityQuery = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewEntityQuery(context);
            // Starts with an empty master key set, so the query is not narrowed by master keys.
            entityQuery.MasterKeys = new com.miletra.expression.common.NameValueSet();
            // Blob fields are loaded, rows are not filtered by authority, the data area code is
            // empty and the version date covers all versions. Together these configure the query
            // to read the whole table.
            entityQuery.LoadMode = CaltaFen.ROL.DataAccess.EntityLoadMode.IncludingBlobField;
            entityQuery.FilterRowByAuthority = false;
            entityQuery.EntityView = entityViewDefine;
            entityQuery.DataAreaCode = "";
            entityQuery.QueryVersionDate = TableDefine.DateVersionForAll;
            // Columns are added after the view is set, one for each field defined on the table.
            AddAllFieldsToQuery(entityQuery, tableId);
            return entityQuery;
        }

        /// <summary>
        /// 将表的字段添加到实体查询条件中
        /// </summary>
        /// <param name="entityQuery"></param>
        /// <param name="tableId"></param>
        private static void AddAllFieldsToQuery(CaltaFen.ROL.DataAccess.IEntityQuery entityQuery, Int32 tableId)
        {
            // An empty field collection simply adds no columns, and the query is still returned.
            ICollection<FieldDefine> fieldDefines = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(tableId);
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                entityQuery.AddColumn(fieldDefine);
            }
        }

		#endregion
	}

	#endregion
}
