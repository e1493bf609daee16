namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 填报参数表字段常量
    /// </summary>
    public class ParamTableFieldConst
    {
        //系统级常量 
        /// <summary>
        /// 系统级表或者存储过程、触发器等对象前级：SYS_
        /// </summary>
        public const string PRE_SYS_TABLE = "SYS_";
        /// <summary>
        /// 数据表主键前缀 PK_
        /// </summary>
        public const string PRE_PK_FIELD = "PK_";
        /// <summary>
        /// 数据表索引键前缀 IDX_
        /// </summary>
        public const string PRE_IDX_FIELD = "IDX_";
        /// <summary>
        /// 数据表触发器前缀 T_
        /// </summary>
        public const string PRE_TRIGGER = "T_";
        /// <summary>
        /// 数据表过程缀 P_
        /// </summary>
        public const string PRE_PROC = "P_";
        /// <summary>
        /// 数据表函数前缀 F_
        /// </summary>
        public const string PRE_FUNC = "F_";
        /// <summary>
        /// 设计时的对象前缀 DES_
        /// </summary>
        public const string PRE_DESIGN_TIME = "DES_";
        /// <summary>
        /// 序列前缀 SEQ_
        /// </summary>
        public const string PRE_SEQUENCE = "SEQ_";
        /// <summary>
        /// 序列系统标志 nextval
        /// </summary>
        public const string Seq_Sys_NextVal = "nextval";
        /// <summary>
        /// 序列系统标志 currval
        /// </summary>
        public const string Seq_Sys_CurrVal = "currval";
        /// <summary>
        /// 序列系统标志 dual
        /// </summary>
        public const string Seq_Sys_Dual = "dual";
        /// <summary>
        /// 字段定义序列 SEQ_FIELDDEFINE
        /// </summary>
        public const string Seq_FieldDefine = "SEQ_FIELDDEFINE";
        /// <summary>
        /// 字段分类序列 SEQ_FIELDGROUP
        /// </summary>
        public const string Seq_FieldGroup = "SEQ_FIELDGROUP";
        /// <summary>
        /// 表格定义序列 SEQ_TABLEDEFINE
        /// </summary>
        public const string Seq_TableDefine = "SEQ_TABLEDEFINE";
        /// <summary>
        /// 钻取视图定义序列 SEQ_ENTITYVIEW
        /// </summary>
        public const string Seq_EntityView = "SEQ_ENTITYVIEW";
        /// <summary>
        /// 打印模板定义序列 SEQ_PRINT
        /// </summary>
        public const string Seq_PrintTemplet = "SEQ_PRINT";
        /// <summary>
        /// 打印模板分组序列 SEQ_PRINTGRP
        /// </summary>
        public const string Seq_PrintTempletGroup = "SEQ_PRINTGRP";
        /// <summary>
        /// 公式定义序列 SEQ_FORMULADEFINE
        /// </summary>
        public const string SEQ_FORMULA_DEFINE = "SEQ_FORMULADEFINE";
        /// <summary>
        /// 公式方案定义序列 SEQ_FORMULASCHEMEDEFINE
        /// </summary>
        public const string SEQ_FORMULA_SCHEME_DEFINE = "SEQ_FORMULASCHEMEDEFINE";
        /// <summary>
        /// 任务定义序列 SEQ_TASKDEFINE
        /// </summary>
        public const string SEQ_TASK_DEFINE = "SEQ_TASKDEFINE";
        /// <summary>
        /// 数据区域定义序列 SEQ_DATAAREADEFINE
        /// </summary>
        public const string SEQ_DATAAREA_DEFINE = "SEQ_DATAAREADEFINE";
        /// <summary>
        /// 数据映射定义 SEQ_DATALINKDEFINE
        /// </summary>
        public const string SEQ_DATALINK_DEFINE = "SEQ_DATALINKDEFINE";
        /// <summary>
        /// 数据区域定义序列 SEQ_DATAREGION
        /// </summary>
        public const string SEQ_DATAREGION_DEFINE = "SEQ_DATAREGION";
        /// <summary>
        /// 录入表单定义 SEQ_FORMDEFINE
        /// </summary>
        public const string SEQ_FORM_DEFINE = "SEQ_FORMDEFINE";
        /// <summary>
        /// 录入表单分组定义 SEQ_FORMGROUPDEFINE
        /// </summary>
        public const string SEQ_FORMGROUP_DEFINE = "SEQ_FORMGROUPDEFINE";
        /// <summary>
        /// 表格授权定义 SEQ_TABLE_AUTH
        /// </summary>
        public const string SEQ_TABLE_AUTH = "SEQ_TABLE_AUTH";
        /// <summary>
        /// 汇总模板 SEQ_GATHER_TEMPLET
        /// </summary>
        public const string SEQ_GATHER_TEMPLET = "SEQ_GATHER_TEMPLET";
        /// <summary>
        /// 任务分组 SEQ_TASKGROUPDEFINE
        /// </summary>
        public const string SEQ_TASKGROUP_DEFINE = "SEQ_TASKGROUPDEFINE";
        /// <summary>
        /// 计划任务 SEQ_PLANTASKDEFINE
        /// </summary>
        public const string SEQ_PLANTASK_DEFINE = "SEQ_PLANTASKDEFINE";
        /// <summary>
        /// 任务类型 SEQ_TASKTYPEDEFINE
        /// </summary>
        public const string SEQ_TASKTYPE_DEFINE = "SEQ_TASKTYPEDEFINE";
        /// <summary>
        /// 任务状态 SEQ_TASKSTATEDEFINE
        /// </summary>
        public const string SEQ_TASKSTATE_DEFINE = "SEQ_TASKSTATEDEFINE";
        /// <summary>
        /// 参数标识
        /// </summary>
        public const string SQL_PARAM_MARK = ":";


        ///<summary>
        ///SYS_FIELDDEFINE表T_SYS_FIELDDEFINE
        ///</summary>
        public const string TABLE_NAME_FieldDefine = "FieldDefine";
        ///定义排序序号FD_ORDER
        public const string FD_ORDER = "FD_ORDER";
        ///定义ID FD_ID
        public const string FD_ID = "FD_ID";
        ///定义题头FD_TITLE
        public const string FD_Title = "FD_TITLE";
        ///定义编码FD_CODE
        public const string FD_Code = "FD_CODE";
        ///定义描述FD_DESC
        public const string FD_Description = "FD_DESC";
        ///定义类型FD_TYPE
        public const string FD_Type = "FD_TYPE";
        ///定义大小FD_SIZE
        public const string FD_Size = "FD_SIZE";
        ///定义封装属性FD_PACK_PROS
        public const string FD_PackedProperties = "FD_PACK_PROS";
        ///空与非空FD_NULLABLE
        public const string FD_Nullable = "FD_NULLABLE";
        ///定义定宽/变宽FD_FIXEDSIZE
        public const string FD_FixedSize = "FD_FIXEDSIZE";
        ///定义全局唯一FD_GLBUNIQUE
        public const string FD_GlobalUnique = "FD_GLBUNIQUE";
        ///定义临时列FD_TEMP
        public const string FD_Temporary = "FD_TEMP";
        ///定义是否款项量度FD_ISMONEY
        public const string FD_IsMoneyMeasure = "FD_ISMONEY";
        ///定义是否需要转储FD_NEEDSYNC
        public const string FD_NeedSynchronize = "FD_NEEDSYNC";
        ///定义小数位数FD_DIGITS
        public const string FD_FractionDigits = "FD_DIGITS";
        ///定义输入类型
        public const string FD_ValueType = "FD_VALUETYPE";
        ///定义汇总方式
        public const string FD_GatherType = "FD_GATHERTYPE";
        ///定义是否允许未定义的编码
        public const string FD_AllowUndDeineCode = "FD_ALLOWTMPCODE";
        ///定义是否允许多选
        public const string FD_AllowMultSelect = "FD_ALLOWMULTSEL";
        ///定义是否允许非叶节点引用
        public const string FD_AllowNotLeafNodeRefer = "FD_LEAFONLY";
        ///定义输入格式
        public const string FD_ShowFormat = "FD_SHOWFORMAT";
        ///定义默认值
        public const string FD_DefaultValue = "FD_DEF_VALUE";
        ///定义录入验证
        public const string FD_Verification = "FD_VERTITY";
        ///定义计算
        public const string FD_Calculation = "FD_CALC";
        ///定义所属表ID
        public const string FD_OwnerTableID = "FD_OWN_TABLEID";
        ///定义引用字段ID
        public const string FD_ReferField = "FD_REF_Field";
        ///定义存储表名
        public const string FD_TableName = "FD_TABLE_NAME";
        ///定义存储列名
        public const string FD_FieldName = "FD_FIELD_NAME";
        ///同步日期

        public const string FD_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string FD_SERVERCODE = "SERVERCODE";

        /// <summary>
        /// 表名：LZYL_PARAM.SYS_FIELDGROUPLINK
        ///</summary>
        public const string TABLE_NAME_FieldGroupLink = "FieldGroupLink";

        /// <summary>
        /// 表名：LZYL_PARAM.SYS_FIELDGROUP
        /// </summary>
        public const string TABLE_NAME_FieldGroup = "FieldGroup";
        /// <summary>
        /// 任务
        /// </summary>
        public const string FG_TaskId = "FG_TaskId";
        ///字段分类ID FG_ID
        public const string FG_ID = "FG_ID";
        ///分类父ID FG_PID
        public const string FG_ParentID = "FG_PID";
        ///排序序号 FG_ORDER
        public const string FG_ORDER = "FG_ORDER";
        ///分类题头 FG_TITLE
        public const string FG_TITLE = "FG_TITLE";
        ///分类描述 FG_DESC
        public const string FG_DESC = "FG_DESC";
        ///同步日期

        public const string FG_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string FG_SERVERCODE = "SERVERCODE";

        ///<summary>
        /// 表名：LZYL_PARAM.T_SYS_TABLEDEFINE
        ///</summary>
        public const string TABLE_NAME_TableDefine = "TableDefine";
        /// <summary>
        /// 任务
        /// </summary>
        public const string TD_TaskId = "TD_TaskId";
        ///表格ID TD_ID
        public const string TD_ID = "TD_ID";
        ///表格题头 TD_TITLE
        public const string TD_Title = "TD_TITLE";
        ///排序序号TD_ORDER
        public const string TD_Order = "TD_ORDER";
        ///表格编码 TD_CODE
        public const string TD_Code = "TD_Code";
        ///表格描述 TD_DESC
        public const string TD_Description = "TD_DESC";
        ///存储表名(已包含前缀) TD_TABLE_NAME
        public const string TD_TableName = "TD_TABLE_NAME";
        ///表格种类 TD_TABLE_KIND
        public const string TD_TableKind = "TD_TABLE_KIND";
        ///是否展开数据区域 TD_USE_DATAAREAS
        public const string TD_UseDataAreas = "TD_USE_DATAAREAS";
        ///是否允许进行差额汇总 TD_Allow_Balance
        public const string TD_AllowBalanceGather = "TD_Allow_Balance";
        ///是否为海量记录
        public const string TD_HugeRecord = "TD_HUGEREC";
        ///隶属表格分类ID TD_OWN_GRPID
        public const string TD_OwnerGroupID = "TD_OWN_GRPID";
        ///表格记录的汇总方式 TD_GATHER_TYPE
        public const string TD_TableGatherType = "TD_GATHER_TYPE";
        ///行ID 列定义 TD_ROWID
        public const string TD_RowIDFieldID = "TD_ROWID";
        ///期间 列定义 TD_PERIODID
        public const string TD_PeriodFieldID = "TD_PERIODID";
        ///业务主键 列定义 TD_BIZKEY_FDS
        public const string TD_BizKeyFieldsID = "TD_BIZKEY_FDS";
        ///版本标志 TD_VERSION
        public const string TD_VersionFlag = "TD_VERSION";
        ///是否需要同步 TD_NEED_SYNC
        public const string TD_NeedSynchronize = "TD_NEED_SYNC";
        ///DictStruct类型(1按父层树标识;2按有序码值范围)
        public const string TD_DictStruct = "TD_DictStruct";
        /// <summary>
        ///是否支持多版本(0-不支持;1-每年的每日期均支持(即整个记录都进入多版本序列);
        ///2-仅普通年度期间数据支持(长年-长年数据只保留最新版本都长年))
        /// </summary>
        public const string TD_SupportDatedVersion = "TD_SupportDataVer";
        /// <summary>
        ///维度序列名称
        /// </summary>
        public const string TD_DimensionName = "TD_DIMENSION_NAME";
        /// <summary>
        ///原维度序列
        /// </summary>
        public const string TD_DimensionList = "TD_DIMENSION_LIST";

        ///同步日期

        public const string TD_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string TD_SERVERCODE = "SERVERCODE";
        /// <summary>
        /// 表名：T_SYS_TABLEAUTHDEFINE
        ///</summary>
        public const string TABLE_NAME_TableAuthDeine = "TableAuth";
        ///当前表格ID TA_TABLEID
        public const string TA_TableID = "TA_TABLEID";
        ///现行授权方式 TA_AUTH_MODE
        public const string TA_AuthMode = "TA_AUTH_MODE";
        //        ///权限判定列定义ID集 TA_DRIVE_FDS
        public const string TA_AuthDriveFieldIDs = "TA_DRIVE_FDS";


        ///同步日期

        public const string TA_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string TA_SERVERCODE = "SERVERCODE";

        ///<summary>
        /// 表名：LZYL_PARAM.SYS_DATAAREADEFINE
        ///</summary>
        public const string TABLE_NAME_DataAreaDefine = "DataArea";
        ///排序序号DA_ORDER
        public const string DA_ORDER = "DA_ORDER";
        ///数据区域ID DA_ID
        public const string DA_ID = "DA_ID";
        ///数据区域编码 DA_CODE
        public const string DA_Code = "DA_CODE";
        ///数据区域题头 DA_TITLE
        public const string DA_Title = "DA_TITLE";
        ///数据区域描述 DA_DESC
        public const string DA_Description = "DA_DESC";
        ///是否被激活 DA_ACTIVE
        public const string DA_Active = "DA_ACTIVE";
        ///是否暂无存储 DA_ISTEMP
        public const string DA_IsTemporary = "DA_ISTEMP";
        ///数据区域类型 DA_AREATYPE
        public const string DA_AreaType = "DA_AREATYPE";
        /// DA_KEEP_SYNC
        public const string DA_KeepSynchronized = "DA_KEEP_SYNC";
        ///数据区域表空间 DA_TABLESPACE
        public const string DA_TableSpace = "DA_TABLESPACE";


        ///同步日期

        public const string DA_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string DA_SERVERCODE = "SERVERCODE";

        /// <summary>
        /// 表名：T_SYS_DATAAREAGROUPLINK
        ///</summary>
        public const string TABLE_NAME_DataAreaGroupLink = "DataAreaGroupLink";

        /// <summary>
        /// 表名：T_SYS_DATAAREAGROUP
        /// </summary>
        public const string TABLE_NAME_DataAreaGroup = "DataAreaGroup";
        ///数据区域分类ID DG_ID
        public const string DG_ID = "DG_ID";
        ///分类父ID DG_PID
        public const string DG_ParentID = "DG_PID";
        ///排序序号 DG_ORDER
        public const string DG_ORDER = "DG_ORDER";
        ///分类题头 DG_TITLE
        public const string DG_TITLE = "DG_TITLE";
        ///分类描述 DG_DESC
        public const string DG_DESC = "DG_DESC";


        ///同步日期

        public const string DG_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string DG_SERVERCODE = "SERVERCODE";
        /// <summary>
        ///表名：T_SYS_ENTITYVIEWDEFINE
        /// </summary>
        public const string TABLE_NAME_ENTITYVIEW = "EntityView";
        /// EV_ID
        public const string EV_ID = "EV_ID";
        /// EV_TITLE
        public const string EV_Title = "EV_TITLE";
        /// EV_ORDER
        public const string EV_Order = "EV_ORDER";
        /// EV_TABLEID
        public const string EV_TableID = "EV_TABLEID";
        /// EV_ISDEF
        public const string EV_IsDefault = "EV_ISDEF";
        //      EV_IconId
        public const string EV_IconId = "EV_IconId";

        /// EV_CAP_FDS
        public const string EV_CaptionFieldsID = "EV_CAP_FDS";
        /// EV_P_POINTER
        public const string EV_ParentPointerFieldID = "EV_P_POINTER";
        /// EV_P_PRECODE
        public const string EV_ParentPrefixCodeFieldID = "EV_P_PRECODE";
        /// EV_SORT_FDS
        public const string EV_SortFieldsList = "EV_SORT_FDS";
        /// EV_ROW_FILTER
        public const string EV_RowFilterExpr = "EV_ROW_FILTER";
        /// EV_CACHE_MODE
        public const string EV_CacheMode = "EV_CACHE_MODE";
        /// EV_ALLOW_SIGN
        public const string EV_AllowUserSigns = "EV_ALLOW_SIGN";
        /// EV_EnumItemMappingExp
        public const string EV_EnumItemMappingExp = "EV_EnumItemMappingExp";
        /// 是否根据权限过滤数据 EV_FilterRowByAuth
        public const string EV_FilterRowByAuthority = "EV_FilterRowByAuth";
        /// 是否從分類中獲得 EV_InheritAuth
        public const string EV_InheritAuthority = "EV_InheritAuth";



        ///同步日期

        public const string EV_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string EV_SERVERCODE = "SERVERCODE";

        /// <summary>
        /// 是否显示编码
        /// </summary>
        public const string EV_ShowCode = "EV_ShowCode";

        /// <summary>
        /// 表名：T_SYS_FORMDEFINE
        ///</summary>
        public const string TABLE_NAME_FORMDEFINE = "FormDefine";
        /// <summary>
        /// 任务
        /// </summary>
        public const string FM_TaskId = "FM_TaskId";
        ///表单排序序号FM_ORDER
        public const string FM_ORDER = "fm_order";
        ///表单定义ID FM_ID
        public const string FM_ID = "fm_id";
        ///表单标题 FM_Title
        public const string FM_TITLE = "fm_title";
        ///表单编码 FM_Code
        public const string FM_CODE = "fm_code";
        ///表单题头 FM_SubTitle
        public const string FM_SUBTITLE = "fm_subtitle";
        ///表单描述 FM_Desc
        public const string FM_DESC = "fm_desc";
        ///流水号 FM_SerialNumber
        public const string FM_SERIALNUMBER = "fm_serialnumber";
        ///单位名称 FM_Unit
        public const string FM_UNIT = "fm_unit";
        ///条件约束表达式 FM_Condition
        public const string FM_CONDITION = "fm_condition";
        ///表单填报权 FM_FillGuid
        public const string FM_FILLGUID = "fm_fillguid";
        ///表单的语法树数据、对象信息 FM_TextData
        public const string FM_TEXTDATA = "fm_textdata";
        ///二进制数据 FM_BinaryData
        public const string FM_BINARYDATA = "fm_binarydata";
        ///表单的XlsDATA FM_XlsData
        public const string FM_XLSDATA = "fm_xlsdata";
        ///文件的GUID FM_VersionFlag
        public const string FM_VERSIONFLAG = "fm_versionflag";
        ///表单类型;1.表格表单 FM_FormType
        public const string FM_FORMTYPE = "fm_formtype";
        ///同步日期

        public const string FM_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string FM_SERVERCODE = "SERVERCODE";
        ///表单取数条件 FM_FETCHCONDITION
        public const string FM_FETCHCONDITION = "fm_fetchcondition";
        ///公式数据分析模式 FM_ANALDATA
        public const string FM_ANALDATA = "fm_analdata";
        /// <summary>
        ///公式是否共享
        /// </summary>
        public const string FM_FORMULASHARE = "fm_formulashare";

        /// <summary>
        /// 大数据字段是否修改 id:{220784B1-8EB0-449C-A12D-A541D9ED955D}
        /// </summary>
        public const string FM_BIG_DATA_CHANGED = "FM_BIG_DATA_CHANGED";

        ///<summary>
        /// 表名：T_SYS_FORMGROUPDEFINE
        ///</summary>
        public const string TABLE_NAME_FORMGROUP = "FormGroup";
        /// <summary>
        /// 任务
        /// </summary>
        public const string FMGP_TaskId = "FMGP_TaskId";
        ///排序序号FMGP_ORDER
        public const string FMGP_ORDER = "fmgp_order";
        ///分组定义ID FMGP_ID
        public const string FMGP_ID = "fmgp_id";
        ///分组标题 FMGP_TITLE
        public const string FMGP_TITLE = "fmgp_title";
        ///父分组ID FMGP_PARENTID
        public const string FMGP_PARENTID = "fmgp_parentid";
        ///分组编码 FMGP_CODE
        public const string FMGP_CODE = "fmgp_code";
        ///分组描述 FMGP_DESC
        public const string FMGP_DESC = "fmgp_desc";
        ///同步日期

        public const string FMGP_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string FMGP_SERVERCODE = "SERVERCODE";
        ///分组取数条件 FMGP_FETCHCONDITION
        public const string FMGP_FETCHCONDITION = "fmgp_fetchcondition";

        ///<summary>
        ///表名：T_SYS_FORMGROUPLINK
        ///</summary>
        public const string TABLE_NAME_FORMGROUPLINK = "FormGroupLink";
        ///分组ID GL_GROUPID
        public const string GL_GROUPID = "gl_groupId";
        ///表单ID GL_FORMID
        public const string GL_FORMID = "gl_formId";
        ///同步日期

        public const string GL_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string GL_SERVERCODE = "SERVERCODE";

        /// <summary>
        /// 表名:DataRegionDefine
        ///</summary>
        public const string TABLE_NAME_DATAREGIONDEFINE = "DataRegionDefine";
        ///区域定义排序序号dr_order
        public const string DR_ORDER = "dr_order";
        ///区域定义ID dr_id
        public const string DR_ID = "dr_id";
        ///区域定义题头dr_title
        public const string DR_TITLE = "dr_title";
        ///隶属表单ID dr_formId
        public const string DR_FORMID = "dr_formId";
        ///区域类型 dr_regionKind
        public const string DR_REGIONKIND = "dr_regionKind";
        ///单记录表ID dr_singleTableID
        public const string DR_SINGLETABLEID = "dr_singleTableID";
        ///按表单删除数据 dr_fullDeleteByForm
        public const string DR_FULLDELETEBYFORM = "dr_fullDeleteByForm";
        ///表单具备数据证明 dr_formHasDataProof
        public const string DR_FORMHASDATAPROOF = "dr_formHasDataProof";
        ///列表区域单页最大行数 dr_listPageSize
        public const string DR_LISTPAGESIZE = "dr_listPageSize";
        ///区域定义左边界序号dr_regionLeft
        public const string DR_REGIONLEFT = "dr_regionLeft";
        ///区域定义上边界序号dr_regionTop
        public const string DR_REGIONTOP = "dr_regionTop";
        ///区域定义右边界序号dr_regionRight
        public const string DR_REGIONRIGHT = "dr_regionRight";
        ///区域定义下边界序号dr_regionBottom
        public const string DR_REGIONBOTTOM = "dr_regionBottom";
        ///表达式绑定信息dr_bindingExpression
        public const string DR_BINDINGEXPRESSION = "dr_bindingExpression";
        ///ABL过滤条件 dr_filterCondition
        public const string DR_FILTERCONDITION = "dr_filterCondition";
        ///输入排序 列定义 dr_inputOrderFieldId
        public const string DR_INPUTORDERFIELDID = "dr_inputOrderFieldId";
        ///排序配置 dr_sortFieldsList
        public const string DR_SORTFIELDSLIST = "dr_sortFieldsList";


        ///同步日期

        public const string DR_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string DR_SERVERCODE = "SERVERCODE";
        /// <summary>
        /// 浮动行选择
        /// </summary>
        public const string DR_RowsInFloatRegion = "dr_RowsInFloatRegion";

        /// <summary>
        /// 汇总字段
        /// </summary>
        public const string DR_GatherFields = "dr_GatherFields";
        /// <summary>
        /// 汇总条件
        /// </summary>
        public const string DR_GetherSetting = "dr_GetherSetting";
        /// <summary>
        /// 录入表单
        /// </summary>
        public const string DR_CARDINPUTFORMID = "DR_CARDINPUTFORMID";


        /// <summary>
        /// LZYL_PARAM.T_SYS_DATALINKDEFINE
        ///</summary>
        public const string TABLE_NAME_DATALINKDEFINE = "DataLinkDefine";
        ///数据映射定义排序序号dl_order
        public const string DL_ORDER = "dl_order";
        ///数据映射定义ID dl_id
        public const string DL_ID = "dl_id";
        ///数据映射定义题头dl_title
        public const string DL_TITLE = "dl_title";
        ///隶属区域ID dl_dataRegionId
        public const string DL_DATAREGIONID = "dl_dataRegionId";
        ///位置表达式 dl_linkExpression
        public const string DL_LINKEXPRESSION = "dl_linkExpression";
        ///绑定属性字符串（资源类型是表格时、表示使用的行列、资源类型是字段时,表示使用的单位字符串节点  dl_bindingExpression
        public const string DL_BINDINGEXPRESSION = "dl_bindingExpression";
        ///位置X
        public const string DL_POSX = "dl_posX";
        ///位置Y
        public const string DL_POSY = "dl_posY";
        ///占位列数
        public const string DL_COLNUM = "dl_colNum";
        ///占位行数
        public const string DL_ROWNUM = "dl_rowNum";
        ///枚举浏览器 QY_DYNAMICDICT_D.DD_ID
        public const string DL_SELECTORVIEWID = "dl_selectorViewId";
        ///编辑模式
        public const string DL_EDITMODE = "dl_editMode";
        //        ///输入样式 0自定义/默认 1仅键入编码及枚举 2显示名称
        public const string DL_ENUMSTYLE = "dl_enumStyle";
        /// <summary>
        /// 表单中的数据映射定义是否生成
        /// </summary>
        public const string DL_FORMMAKED = "dl_formMaked";
        /// <summary>
        /// 行筛选时是否显示查询窗口
        /// </summary>
        public const string DL_USEROWCOND = "dl_userowcond";
        /// <summary>
        /// 列筛选时是否显示查询窗口
        /// </summary>
        public const string DL_USECOLCOND = "dl_usecolcond";
        /// <summary>
        /// 根据权限过滤枚举
        /// </summary>
        public const string DL_FILTERENUMBYAUTH = "DL_FILTERENUMBYAUTH";
        /// <summary>
        /// 枚举显示筛选项来源 基准为SYS_DATALINKDEFINE GUID
        /// </summary>
        public const string DL_EnumItemFilterSrcLink = "DL_EnumItemFilterSrcLink";
        ///同步日期

        public const string DL_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string DL_SERVERCODE = "SERVERCODE";
        /// <summary>
        ///表打印定义 LZYL_PARAM.T_SYS_TABLEPRINT
        /// </summary>
        public const string TABLE_NAME_PrintTemplet = "PRINTT";
        /// <summary>
        /// 前缀
        /// </summary>
        public const string PT_Prefix = "PT_";
        /// <summary>
        ///打印定义ID PT_ID
        /// </summary>
        public const string PT_Id = "PT_ID";
        /// <summary>
        ///分类排序 PT_ORDER
        /// </summary>
        public const string PT_Order = "PT_ORDER";
        /// <summary>
        ///分组ID PT_GROUP_ID
        /// </summary>
        public const string PT_GroupId = "PT_GROUP_ID";
        /// <summary>
        ///打印定义题头 PT_TITLE
        /// </summary>
        public const string PT_Title = "PT_TITLE";
        /// <summary>
        ///表单ID PT_FORM_ID
        /// </summary>
        public const string PT_FormId = "PT_FORM_ID";
        /// <summary>
        ///打印数据 PT_PRINT_DATA
        /// </summary>
        public const string PT_PrintData = "PT_PRINT_DATA";
        /// <summary>
        ///打印代码 PT_PPRINT_LABELS
        /// </summary>
        public const string PT_PrintLabels = "PT_PPRINT_LABELS";
        ///同步日期  
        public const string PT_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string PT_SERVERCODE = "SERVERCODE";

        /// <summary>
        /// 大数据字段是否发生变化 id:{7C7EC6EB-F838-4cb4-9215-A021CBD73414}
        /// </summary>
        public const string PT_BIG_DATA_CHANGED = "PT_BIG_DATA_CHANGED";


        /// <summary>
        /// Column names for the per-user profile table. This table name already carries the "SYS_"
        /// text held in PRE_SYS_TABLE, unlike the TABLE_NAME_ values such as "FieldDefine", so
        /// prepending that prefix again would give "SYS_SYS_PROFILE".
        /// </summary>
        public const string PROFILE = "SYS_PROFILE";
        /// <summary>
        /// The same "USERID" text is also used as a column name in other tables, so a rename here
        /// does not carry over to them.
        /// </summary>
        public const string PROFILE_USERID = "USERID";
        public const string PROFILE_SECTION = "SECTION";
        /// <summary>
        /// This flag and the next two are separate columns that describe how CONTENT is stored.
        /// They belong together when a profile row is read or written.
        /// </summary>
        public const string PROFILE_ISSERIALIZE = "ISSERIALIZE";
        public const string PROFILE_ISBASE64 = "ISBASE64";
        public const string PROFILE_SERIALIZEMODE = "SERIALIZEMODE";
        /// <summary>
        /// Holds the stored profile value. Its encoding is described by the ISSERIALIZE, ISBASE64
        /// and SERIALIZEMODE columns of the same row.
        /// </summary>
        public const string PROFILE_CONTENT = "CONTENT";

        /// <summary>
        ///打印分组定义 LZYL_PARAM.T_SYS_TABLEPRINTGRP
        /// </summary>
        public const string TABLE_NAME_PrintTempletGroup = "PRINTGRP";
        /// <summary>
        /// 前缀
        /// </summary>
        public const string PG_Prefix = "PG_";
        /// <summary>
        ///分类排序 PG_ORDER
        /// </summary>
        public const string PG_Order = "PG_ORDER";
        /// <summary>
        ///打印分组定义ID PG_ID
        /// </summary>
        public const string PG_Id = "PG_ID";
        /// <summary>
        ///父ID PG_PID
        /// </summary>
        public const string PG_ParentId = "PG_PID";
        /// <summary>
        ///打印分组定义题头 PG_TITLE
        /// </summary>
        public const string PG_Title = "PG_TITLE";
        /// <summary>
        ///是否当前分组 PG_CURGROUP
        /// </summary>
        public const string PG_CurGroup = "PG_CURGROUP";
        /// <summary>
        ///描述 PT_DESCRIPTION
        /// </summary>
        public const string PG_Description = "PT_DESCRIPTION";
        /// <summary>
        ///版本 PT_VERSION
        /// </summary>
        public const string PG_Version = "PT_VERSION";
        ///同步日期  
        public const string PG_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string PG_SERVERCODE = "SERVERCODE";
        /// <summary>
        ///标签内容 PG_PrintData
        /// </summary>
        public const string PG_PrintData = "PG_PrintData";
        /// <summary>
        /// 启用条件 PG_ActiveCondition
        /// </summary>
        public const string PG_ActiveCondition = "PG_ActiveCondition";

        /// <summary>
        /// 大数据字段是否发生变化 id:{8B44C681-8433-4bc2-BAB4-2F6C4560E71E}
        /// </summary>
        public const string PG_BIG_DATA_CHANGED = "PG_BIG_DATA_CHANGED";

        /// <summary>
        /// 工作汇总意见 id{xx}
        /// </summary>
        public const string PG_GATHERCOVER_DATA = "PG_GATHERCOVER_DATA";
        /// <summary>
        /// 任务id id:{020f6cbd-ee5b-466e-998c-6b4152db0dc3}
        /// </summary>
        public const string PG_TaskId = "PG_TASKID";




        //系统级常量 系统级表或者存储过程、触发器对象前级
        /// <summary>
        /// LZYL_PARAM SYS_前缀常量
        /// </summary>
        public const string SYSTEM_TABLE_PREFIX = "SYS_";

        /// <summary>
        /// LZYL_PARAM 索引表对象前级常量
        /// </summary>
        public const string INDEX_PREFIX = "IDX_";

        /// <summary>
        /// LZYL_PARAM 触发器对象前级常量
        /// </summary>
        public const string TRIGGER_PREFIX = "T_";

        /// <summary>
        /// LZYL_PARAM 存储过程对象前级常量
        /// </summary>
        public const string PROCEDURE_PREFIX = "P_";

        /// <summary>
        /// LZYL_PARAM 存储过程返回值对象前级常量
        /// </summary>
        public const string FUNCTION_PREFIX = "F_";

        /// <summary>
        /// LZYL_PARAM 主键前级常量
        /// </summary>
        public const string PRIMARYKEY_PREFIX = "PK_";

        /// <summary>
        /// LZYL_PARAM  设计时间数据表前级常量
        /// </summary>
        public const string DESIGNING_TABLE_PREFIX = "DES_";

        /// <summary>
        /// lzyl_data  临时表前缀变量
        /// </summary>
        public const string PRE_TEMP_TIME1 = "TMP1_";

        /// <summary>
        /// lzyl_data  临时表前缀变量
        /// </summary>
        public const string PRE_TEMP_TIME2 = "TMP2_";


        //公式表
        /// <summary>
        /// 公式定义表 SYS_FORMULA
        /// </summary>
        public const string TABLE_NAME_FORMULA = "Formula";
        /// <summary>
        /// ID
        /// </summary>
        public const string FORMULA_ID = "FML_ID";
        /// <summary>
        /// 排序号
        /// </summary>
        public const string FORMULA_ORDER = "FML_Order";
        /// <summary>
        /// 题头
        /// </summary>
        public const string FORMULA_TITLE = "FML_Title";
        /// <summary>
        /// 所属方案ID
        /// </summary>
        public const string FORMULA_INCLUDED_SCHEME_ID = "FML_SchemeID";
        /// <summary>
        /// 表单ID
        /// </summary>
        public const string FORMULA_FORM_ID = "FML_FormID";
        /// <summary>
        /// 编码
        /// </summary>
        public const string FORMULA_CODE = "FML_Code";
        /// <summary>
        /// 公式内容
        /// </summary>
        public const string FORMULA_EXPRESSION = "FML_Expression";
        /// <summary>
        /// 描述
        /// </summary>
        public const string FORMULA_DESCRIPTION = "FML_Descripton";
        /// <summary>
        /// 数据项
        /// </summary>
        public const string FORMULA_DATAITEMS = "FML_DataItems";
        /// <summary>
        /// 调整项
        /// </summary>
        public const string FORMULA_ADJUST_ITEMS = "FML_AdjustItems";
        /// <summary>
        /// 自动执行
        /// </summary>
        public const string FORMULA_AUTO_EXECUTE = "FML_AutoExecute";
        /// <summary>
        /// 用于计算
        /// </summary>
        public const string FORMULA_USE_CALCULATE = "FML_UseCalculate";
        /// <summary>
        /// 表级审核类型 7-不审核 1-客户端审核 2-服务端审核
        /// </summary>
        public const string FORMULA_CHECK_TYPE = "FML_CheckType";
        /// <summary>
        /// 用于差额验证方案
        /// </summary>
        public const string FORMULA_USE_BALANCE = "FML_UseBalance";
        /// <summary>
        /// 功能控制标识
        /// </summary>
        public const string FORMULA_FUNC_FLAGS = "FML_FuncFlags";

        ///同步日期

        public const string FML_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string FML_SERVERCODE = "SERVERCODE";
        /// <summary>
        /// 公式级别号
        /// </summary>
        public const string FML_FORMULALEVELCODE = "FML_FORMULALEVELCODE";
        /// <summary>
        /// 提交检查策略
        /// </summary>
        public const string FML_SubmitCheckStrategy = "FML_SUBMITCHECKSTRATEGY";

        /// <summary>
        ///公式变量定义表 SYS_FORMULAVAR
        /// </summary>
        public const string TABLE_NAME_FORMULA_VAR = "formulaVar";

        /// <summary>
        /// ID
        /// </summary>
        public const string FORMULA_VAR_ID = "var_id";

        /// <summary>
        ///任务Id
        /// </summary>
        public const string FORMULA_VAR_TASKID = "var_taskid";

        /// <summary>
        ///  编码
        /// </summary>
        public const string FORMULA_VAR_CODE = "var_code";

        /// <summary>
        /// 题头
        /// </summary>
        public const string FORMULA_VAR_TITLE = "var_title";

        /// <summary>
        /// 类型
        /// </summary>
        public const string FORMULA_VAR_TYPE = "var_type";

        /// <summary>
        /// 长度
        /// </summary>
        public const string FORMULA_VAR_LEN = "var_len";

        /// <summary>
        /// 初始值类型
        /// </summary>
        public const string FORMULA_VAR_INITTYPE = "var_inittype";

        /// <summary>
        /// 初始值
        /// </summary>
        public const string FORMULA_VAR_INITVAL = "var_initval";

        /// <summary>
        /// 引用数据字典ID
        /// </summary>
        public const string FORMULA_VAR_ENUMID = "var_enumid";

        /// <summary>
        /// 排序号
        /// </summary>
        public const string FORMULA_VAR_ORDER = "var_order";

        /// <summary>
        /// 保留小数位数
        /// </summary>
        public const string FORMULA_VAR_FRACTION = "var_fraction";

        /// <summary>
        /// 变量定义表是由于上级数据区域数据同步而带来的记录更新时间
        /// </summary>
        public const string FORMULA_VAR_UPDATETIME = "updateTime";

        /// <summary>
        /// 变量定义表是由于上级数据区域数据同步而带来的记录源服务器编码
        /// </summary>
        public const string FORMULA_VAR_SERVERCODE = "serverCode";

        ///<summary>
        ///公式方案定义表
        ///</summary>
        public const string TABLE_NAME_FORMULA_SCHEME = "FormulaScheme";
        /// <summary>
        /// 表名：LZYL_PARAM.SYS_FORMULASCHEME
        /// </summary>
        public const string FORMULA_SCHEME_ID = "FS_ID";
        /// <summary>
        /// 排序号
        /// </summary>
        public const string FORMULA_SCHEME_ORDER = "FS_Order";
        /// <summary>
        /// 题头
        /// </summary>
        public const string FORMULA_SCHEME_TITLE = "FS_Title";
        /// <summary>
        /// 描述
        /// </summary>
        public const string FORMULA_SCHEME_DESCRIPTION = "FS_Description";
        /// <summary>
        /// 指定数据提取任务
        /// </summary>
        public const string FORMULA_SCHEME_TASK_ID = "FS_TaskID";
        /// <summary>
        /// 提交时执行
        /// </summary>
        public const string FORMULA_SCHEME_AUTOEXECUTE = "FS_AutoExecute";
        /// <summary>
        /// 用于计算
        /// </summary>
        public const string FORMULA_SCHEME_USE_CALCULATE = "FS_UseCalculate";
        /// <summary>
        /// 用于审核
        /// </summary>
        public const string FORMULA_SCHEME_USE_CHECK = "FS_UseCheck";
        /// <summary>
        /// 用于差额验证
        /// </summary>
        public const string FORMULA_SCHEME_USE_BALANCE = "FS_UseBalance";
        /// <summary>
        /// 用于财务数据提取
        /// </summary>
        public const string FORMULA_SCHEME_USE_FINACIAL_EXTRACTE = "FS_UseFinacial";
        /// <summary>
        /// 方案是否显示到菜单中
        /// </summary>
        public const string FORMULA_SCHEME_LIST_IN_MENU = "FS_ListInMenu";
        /// <summary>
        /// 功能控制标识
        /// </summary>
        public const string FORMULA_SCHEME_FUNC_FLAGS = "FS_FuncFlags";

        ///同步日期

        public const string FS_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string FS_SERVERCODE = "SERVERCODE";
        /// <summary>
        ///表名：LZYL_PARAM.T_SYS_TASK
        ///</summary>
        public const string TABLE_NAME_TASK = "Task";
        /// <summary>
        /// 任务ID TSK_ID
        /// </summary>
        public const string TASK_ID = "TSK_ID";
        /// <summary>
        /// 排序号TSK_Order
        /// </summary>
        public const string TASK_ORDER = "TSK_Order";
        /// <summary>
        ///题头TSK_Title
        /// </summary>
        public const string TASK_TITLE = "TSK_Title";
        /// <summary>
        ///描述 TSK_Description
        /// </summary>
        public const string TASK_DESCRIPTION = "TSK_Description";
        /// <summary>
        ///主体实体表ID TSK_MasterEntitiesID 
        /// </summary>
        public const string TASK_MASTER_ENTITIES_ID = "TSK_MasterEntitiesID";
        /// <summary>
        ///起始期间 TSK_FromPeriod
        /// </summary>
        public const string TASK_FROM_PERIOD = "TSK_FromPeriod";
        /// <summary>
        ///截止期间 TSK_ToPeriod
        /// </summary>
        public const string TASK_TO_PERIOD = "TSK_ToPeriod";
        /// <summary>
        ///任务的运行选项集合 TSK_RunOptions
        /// </summary>
        public const string TASK_RUN_OPTIONS = "TSK_RunOptions";
        /// <summary>
        ///任务备注、工作指南、工作说明 TSK_WorkingGuide
        /// </summary>
        public const string TASK_WORKING_GUIDE = "TSK_WorkingGuide";
        /// <summary>
        ///任务标识 TSK_TaskSign
        /// </summary>
        public const string TASK_TASK_SIGN = "TSK_TaskSign";
        /// <summary>
        /// 任务分组名称,增加此字段主要是为了便利开发,简化操作
        /// </summary>
        public const string TASK_GROUP_NAME = "TSK_GROUP_NAME";
        /// <summary>
        /// 任务扩展属性 
        /// </summary>
        public const string TASK_EXTENSIONPROPERTY = "TSK_EXTENSIONPROPERTY";
        /// <summary>
        /// 大数据字段是否发生变化 id:{C802B9DA-646E-4abd-83FA-E6219F411450}
        /// </summary>
        public const string TASK_BIGDATACHANGED = "TSK_BIGDATACHANGED";
        /// <summary>
        /// 任务提交策略
        /// </summary>
        public const string TASK_SUBMIT_CHECKLEVEL = "TSK_SUBMITCHECKLV";
        /// <summary>
        /// 期间偏离
        /// </summary>
        public const string TASK_PERIOD_OFFSET = "TSK_PERIODOFFSET";
        /// <summary>
        /// 任务文件尾缀
        /// </summary>
        public const string TASK_FILEFIX = "TSK_FILEFIX";
        ///同步日期

        public const string TSK_UpdateTime = "UPDATETIME";
        ///服务器编码

        public const string TSK_SERVERCODE = "SERVERCODE";
        /// <summary>
        /// 是否启用分析工程
        /// </summary>
        public const string TSK_USEANAL = "TSK_UseAnal";
        /// <summary>
        /// 分析工程ID
        /// </summary>
        public const string TSK_ANALSOURCETASKID = "TSK_AnalSoureTaskId";
        /// <summary>
        /// 任务的扩展属性
        /// </summary>
        public const string TASK_EXTENSION_PROPERTY = "TSK_EXTENSION_PROP";
        /// <summary>
        /// 大数据变化
        /// </summary>
        public const string TASK_BIG_DATA_CHANGED = "TSK_BIG_DATA_CHANGED";

        /// <summary>
        /// 表名：T$_AREASETTING
        /// </summary>
        public const string AREASETTING = "T$_AREASETTING";
        /// <summary>
        /// 地区编码
        /// </summary>
        public const string AREASETTING_AS_CODE = "AS_CODE";
        /// <summary>
        /// 地区数据库帐号
        /// </summary>
        public const string AREASETTING_AS_USER = "AS_USER";
        /// <summary>
        /// 地区表空间
        /// </summary>
        public const string AREASETTING_AS_TABLESPACE = "AS_TABLESPACE";

        /// <summary>
        /// 表名：T_SYS_USERS
        /// </summary>
        public const string USERS = "SYS_USERs";
        /// <summary>
        /// 主键ID
        /// </summary>
        public const string USERS_KEY = "UKEY";
        /// <summary>
        /// 编码
        /// </summary>
        public const string USERS_CODE = "UCODE";
        /// <summary>
        /// 标题
        /// </summary>
        public const string USERS_TITLE = "UTITLE";
        /// <summary>
        /// 口令
        /// </summary>
        public const string USERS_PASSWORD = "UPASSWORD";
        /// <summary>
        /// 排序
        /// </summary>
        public const string USERS_ORDER = "UORDER";
        /// <summary>
        /// 启用日期
        /// </summary>
        public const string USERS_ACTIVESTARTTIME = "UACTIVESTARTTIME";
        /// <summary>
        /// 停用日期
        /// </summary>
        public const string USERS_ACTIVESTOPTIME = "UACTIVESTOPTIME";
        /// <summary>
        /// 密码锁
        /// </summary>
        public const string USERS_ISLOCKED = "UISLOCKED";
        /// <summary>
        /// 登录锁
        /// </summary>
        public const string USERS_LOGINLOCKED = "ULOGINLOCKED";
        /// <summary>
        /// 员工成员关系
        /// </summary>
        public const string USERS_MEMBERLINK = "UMEMBERLINK";
        /// <summary>
        /// 绑定终端
        /// </summary>
        public const string USERS_BINDCLIENT = "UBINDCLIENT";
        /// <summary>
        /// 锁定时间
        /// </summary>
        public const string USERS_LOCKTIME = "ULOCKTIME";
        /// <summary>
        /// 登录失败次数
        /// </summary>
        public const string USERS_LOGINERRORTIMES = "ULOGINERRORTIMES";
        /// <summary>
        /// 是否允许修改密码
        /// </summary>
        public const string USERS_ALLOWCHANGEPWD = "UALLOWCHANGEPWD";
        /// <summary>
        /// 小编码
        /// </summary>
        public const string USERS_UCODE_SMALL = "UCODE_SMALL";

        /// <summary>
        /// 手机
        /// </summary>
        public const string USERS_MOBILEPHONE = "UMOBILPHONE";

        /// <summary>
        /// email
        /// </summary>
        public const string USERS_EMAIL = "UEMAIL";

        /// <summary>
        /// 用户类型 0-普通用户admin 1-固定超级管理员
        /// </summary>
        public const string USERS_TYPE = "UTYPE";
        /// <summary>
        /// USERS_SERVERCODE 服务器编码
        /// </summary>
        public const string USERS_SERVERCODE = "SERVERCODE";
        /// <summary>
        /// USERS_UPDATETIME 同步日期
        /// </summary>
        public const string USERS_UPDATETIME = "UPDATETIME";
        /// <summary>
        ///表名：T_SYS_ROLES
        /// </summary>
        public const string ROLES = "SYS_ROLES";
        /// <summary>
        ///主键ID 
        /// </summary>
        public const string ROLES_KEY = "RKEY";
        /// <summary>
        ///编码
        /// </summary>
        public const string ROLES_CODE = "RCODE";
        /// <summary>
        ///标题
        /// </summary>
        public const string ROLES_TITLE = "RTITLE";
        /// <summary>
        ///排序号
        /// </summary>
        public const string ROLES_ORDER = "RORDER";
        /// <summary>
        ///描述
        /// </summary>
        public const string ROLES_DESCRIPTION = "RDESCRIPTION";
        /// <summary>
        ///职责类型
        /// </summary>
        public const string ROLES_ISRESPONSIBILITY = "RISRESPONSIBILITY";
        /// <summary>
        ///是否当作工作流员工进行处理
        /// </summary>
        public const string ROLES_USERINWORKFLOW = "RUSERINWORKFLOW";

        /// <summary>
        ///同步日期
        /// </summary>
        public const string ROLES_UPDATETIME = "UPDATETIME";

        /// <summary>
        ///表名：T_SYS_ORGANIZATIONS
        /// </summary>
        public const string ORGANIZATIONS = "SYS_ORGANIZATIONS";
        /// <summary>
        ///主键ID
        /// </summary>
        public const string ORGANIZATIONS_KEY = "OKEY";
        /// <summary>
        ///编码
        /// </summary>
        public const string ORGANIZATIONS_CODE = "OCODE";
        /// <summary>
        ///标题
        /// </summary>
        public const string ORGANIZATIONS_TITLE = "OTITLE";
        ///排序号
        public const string ORGANIZATIONS_ORDER = "OORDER";
        ///描述
        public const string ORGANIZATIONS_DESCRIPTION = "ODESCRIPTION";
        ///父节点ID
        public const string ORGANIZATIONS_PARENTKEY = "OPARENTKEY";

        /// <summary>
        /// 表名：T_SYS_USERSLINK
        /// </summary>
        public const string USERSLINK = "SYS_USERSLINK";
        /// <summary>
        /// 用户ID
        /// </summary>
        public const string USERSLINK_UKEY = "ULUKEY";
        /// <summary>
        /// 角色ID
        /// </summary>
        public const string USERSLINK_RKEY = "ULRKEY";
        /// <summary>
        /// 排序号
        /// </summary>
        public const string USERSLINK_ORDER = "ULORDER";
        /// <summary>
        /// 时间戳
        /// </summary>
        public const string USERSLINK_TIMESTAMP = "UPDATETIME";

        /// <summary>
        /// 表名
        /// </summary>
        public const string USERENTITYLINK = "SYS_USERENTITYLINK";
        /// <summary>
        /// 员工KEY
        /// </summary>
        public const string USERENTITYLINK_UKEY = "UELUKEY";
        /// <summary>
        /// 单位KEY
        /// </summary>
        public const string USERENTITYLINK_EKEY = "UELEKEY";
        /// <summary>
        /// 排序ID
        /// </summary>
        public const string USERENTITYLINK_ORDER = "UELORDER";
        /// <summary>
        /// 时间戳
        /// </summary>
        public const string USERENTITYLINK_TIMESTAMP = "UPDATETIME";

        /// <summary>
        /// 表名：T_SYS_CONTROLDATA_I ID柜子
        /// </summary>
        public const string CONTROLDATA_I = "SYS_CONTROLDATA_I";
        /// <summary>
        /// 表名：T_SYS_CONTROLDATA_S 串柜子
        /// </summary>
        public const string CONTROLDATA_S = "SYS_CONTROLDATA_S";

        /// <summary>
        /// ACTORKEY
        /// </summary>
        public const string CONTROLDATA_ACTORKEY = "ACTORKEY";
        /// <summary>
        /// RESOURCEKEY
        /// </summary>
        public const string CONTROLDATA_RESOURCEKEY = "RESOURCEKEY";
        /// <summary>
        /// RESOURCETYPEKEY
        /// </summary>
        public const string CONTROLDATA_RESOURCETYPEKEY = "RESOURCETYPEKEY";
        /// <summary>
        /// CONTROLSTRING
        /// </summary>
        public const string CONTROLDATA_CONTROLSTRING = "CONTROLSTRING";
        /// <summary>
        /// UPDATETIME
        /// </summary>
        public const string CONTROLDATA_UPDATETIME = "UPDATETIME";

        /// <summary>
        /// 单位人员统计比对表
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD = "SYS_ENTITYCOUNTCHECKRECORD";
        /// <summary>
        /// ID
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_ID = "ENTITYCOUNTCHECKID";
        /// <summary>
        /// CREATETIME
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_CREATETIME = "CREATETIME";
        /// <summary>
        /// TASKID
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_TASKID = "TASKID";
        /// <summary>
        /// USERID
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_USERID = "USERID";
        /// <summary>
        /// TABLENAME
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_TABLENAME = "TABLENAME";
        /// <summary>
        /// LASTYEARCODEFEILD
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_LASTYEARCODEFEILD = "LASTYEARCODEFEILD";
        /// <summary>
        /// XBYSFEILD
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_XBYSFEILD = "XBYSFEILD";
        /// <summary>
        /// ANATHERTABLENAME
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_ANATHERTABLENAME = "ANATHERTABLENAME";
        /// <summary>
        /// XBYSTABLENAME
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_XBYSTABLENAME = "XBYSTABLENAME";
        /// <summary>
        /// JSYYTABLENAME
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_JSYYTABLENAME = "JSYYTABLENAME";
        /// <summary>
        /// PERIOD
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_PERIOD = "PERIOD";
        /// <summary>
        /// ENTITYCODE
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_ENTITYCODE = "ENTITYCODE";
        /// <summary>
        /// ENTITYCOUNT
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_ENTITYCOUNT = "ENTITYCOUNT";
        /// <summary>
        /// COMPARETOENTITYCOUNT
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_COMPARETOENTITYCOUNT = "COMPARETOENTITYCOUNT";
        /// <summary>
        /// NORMALENTITYCOUNT
        /// </summary>
        public const string ENTITYCOUNTCHECKRECORD_NORMALENTITYCOUNT = "NORMALENTITYCOUNT";

        /// <summary>
        /// 检查结果表
        /// </summary>
        public const string ENTITYCOUNTCHECKRESULT = "SYS_ENTITYCOUNTCHECKRESULT";
        /// <summary>
        /// ID
        /// </summary>
        public const string ENTITYCOUNTCHECKRESULT_ID = "ENTITYCOUNTCHECKID";
        /// <summary>
        /// COMPANYCODE
        /// </summary>
        public const string ENTITYCOUNTCHECKRESULT_COMPANYCODE = "COMPANYCODE";
        /// <summary>
        /// COMPANYTITLE
        /// </summary>
        public const string ENTITYCOUNTCHECKRESULT_COMPANYTITLE = "COMPANYTITLE";
        /// <summary>
        /// RESULTTYPE
        /// </summary>
        public const string ENTITYCOUNTCHECKRESULT_RESULTTYPE = "RESULTTYPE";
        /// <summary>
        /// REASONID
        /// </summary>
        public const string ENTITYCOUNTCHECKRESULT_REASONID = "REASONID";
        /// <summary>
        /// LASTYEARCODE
        /// </summary>
        public const string ENTITYCOUNTCHECKRESULT_LASTYEARCODE = "LASTYEARCODE";
        /// <summary>
        /// ERRORREASONID
        /// </summary>
        public const string ENTITYCOUNTCHECKRESULT_ERRORREASONID = "ERRORREASONID";

        /// <summary>
        /// 系统选项 SYS_OPTION
        /// </summary>
        public const string OPTION = "SYS_OPTION";
        /// <summary>
        /// S_ID
        /// </summary>
        public const string OPTION_ID = "S_ID";
        /// <summary>
        /// S_GROUP
        /// </summary>
        public const string OPTION_GROUP = "S_GROUP";
        /// <summary>
        /// S_CODE
        /// </summary>
        public const string OPTION_CODE = "S_CODE";
        /// <summary>
        /// S_TITLE
        /// </summary>
        public const string OPTION_TITLE = "S_TITLE";
        /// <summary>
        ///系统选项取值
        /// </summary>
        public const string OPTION_VALUE = "S_VALUE";
        /// <summary>
        ///最大值
        /// </summary>
        public const string OPTION_MAXVALUE = "S_MAX";
        /// <summary>
        ///最小值
        /// </summary>
        public const string OPTION_MINVALUE = "S_MIN";
        /// <summary>
        ///排序
        /// </summary>
        public const string OPTION_ORDER = "S_ORDER";
        /// <summary>
        /// S_CONTROLLABLE
        /// </summary>
        public const string OPTION_USER_CONTROLLABLE = "S_CONTROLLABLE";

        /// <summary>
        /// 表名：LZYL_PARAM.SYS_DATAUPLOAD
        ///</summary>
        public const string DATAUPLOAD = "SYS_DATAUPLOAD";
        ///DA_ID
        public const string DATAUPLOAD_ID = "DA_ID";
        ///DA_USERID
        public const string DATAUPLOAD_USERID = "DA_USERID";
        ///DA_TASKID
        public const string DATAUPLOAD_TASKID = "DA_TASKID";
        ///DA_FORMID
        public const string DATAUPLOAD_FORMID = "DA_FORMID";
        ///DA_PERIOD
        public const string DATAUPLOAD_PERIOD = "DA_PERIOD";
        ///DA_DATAKEYINFO
        public const string DATAUPLOAD_DATAKEYINFO = "DA_DATAKEYINFO";
        ///DA_DATASTATE
        public const string DATAUPLOAD_STATE = "DA_DATASTATE";
        ///DA_COMMENT
        public const string DATAUPLOAD_COMMENT = "DA_COMMENT";
        ///DA_OPERATETIME
        public const string DATAUPLOAD_OPERATETIME = "DA_OPERATETIME";
        ///DA_CHECKSTATE
        public const string DATAUPLOAD_CHECKSTATE = "DA_CHECKSTATE";
        /// <summary>
        /// 数据区域
        /// </summary>
        public const string DATAUPLOAD_DATAAREA = "DA_DATAAREA";
        /// <summary>
        /// 分组组名
        /// </summary>
        public const string DATAUPLOAD_GROUP = "DA_GROUP";

        /// <summary>
        /// 序列：SEQ_DATAUPLOAD
        ///</summary>
        public const string SEQ_DATAUPLOAD = "SEQ_DATAUPLOAD";

        /// <summary>
        /// 表名：LZYL_PARAM.PORTALTABS
        ///</summary>
        public const string PORTALTABS = "SYS_TABS";
        ///TCODE
        public const string PORTALTABS_CODE = "TCODE";
        ///TTITLE
        public const string PORTALTABS_TITLE = "TTITLE";
        ///TPARENTTAB
        public const string PORTALTABS_PARENTTAB = "TPARENTTAB";
        ///TLAYOUT
        public const string PORTALTABS_LAYOUT = "TLAYOUT";
        ///TISPUBLIC
        public const string PORTALTABS_ISPUBLIC = "TISPUBLIC";
        ///TORDER
        public const string PORTALTABS_ORDER = "TORDER";
        ///TNEWWINDOWOPEN
        public const string PORTALTABS_NEWWINDOWOPEN = "TNEWWINDOWOPEN";

        /// <summary>
        /// 表名：LZYL_PARAM.PORTALMODULES
        ///</summary>
        public const string PORTALMODULES = "SYS_MODULES";
        ///MCODE
        public const string PORTALMODULES_CODE = "MCODE";
        ///MTITLE
        public const string PORTALMODULES_TITLE = "MTITLE";
        ///MOWNERTAB
        public const string PORTALMODULES_OWNERTAB = "MOWNERTAB";
        ///MTYPE
        public const string PORTALMODULES_TYPE = "MTYPE";
        ///MCELL
        public const string PORTALMODULES_CELL = "MCELL";
        ///MCONTAINER
        public const string PORTALMODULES_CONTAINER = "MCONTAINER";
        ///MCONFIGINFORMATION
        public const string PORTALMODULES_CONFIGINFORMATION = "MCONFIGINFORMATION";
        ///MNEEDADMIN
        public const string PORTALMODULES_NEEDADMIN = "MNEEDADMIN";
        ///MENABLE
        public const string PORTALMODULES_ENABLE = "MENABLE";
        ///MORDER
        public const string PORTALMODULES_ORDER = "MORDER";


        /// <summary>
        /// 员工密码历史表：LZYL_SYS.SYS_PWDHISTORY
        ///</summary>
        public const string PWDHISTORY = "SYS_PWDHISTORY";
        ///PW_USERKEY
        public const string PWDHISTORY_USERkEY = "PW_USERKEY";
        ///PW_VERSON
        public const string PWDHISTORY_VERSON = "PW_VERSON";
        ///PW_DATA
        public const string PWDHISTORY_DATA = "PW_DATA";
        ///PW_SALT
        public const string PWDHISTORY_SALT = "PW_SALT";
        ///PW_FLAG
        public const string PWDHISTORY_FLAG = "PW_FLAG";
        ///PW_DATE
        public const string PWDHISTORY_DATE = "PW_DATE";
        ///UPDATETIME
        public const string PWDHISTORY_UPDATETIME = "UPDATETIME";

        //检查批次
        /// <summary>
        /// 表明：lzyl_data.SYS_CHECK
        /// </summary>
        public const string TABLE_NAME_SYSCHECK = "SYS_CHECK";
        /// <summary>
        /// 检查批次  CHECK_GUID
        /// </summary>
        public const string SYSCHECK_GUID = "CHECK_GUID";
        /// <summary>
        /// 检查批次ID  CHECK_ID
        /// </summary>
        public const string SYSCHECK_Check_Id = "CHECK_ID";
        /// <summary>
        /// 检查批次时间  CHECK_TIME
        /// </summary>
        public const string SYSCHECK_Check_Time = "CHECK_TIME";
        /// <summary>
        /// 任务流ID CHECK_TASKID
        /// </summary>
        public const string SYSCHECK_Check_TaskId = "CHECK_TASKID";
        /// <summary>
        /// 检查批次描述 CHECK_DESC
        /// </summary>
        public const string SYSCHECK_Check_Desc = "CHECK_DESC";
        /// <summary>
        /// 公式方案ID  FML_SCHEMEID
        /// </summary>
        public const string SYSCHECK_Fml_SchemeId = "FML_SCHEMEID";
        /// <summary>
        /// 公式方案ID集 解方案否时同时检查多个方案
        /// </summary>
        public const string SYSCHECK_Fml_SchemeIds = "FML_SCHEMEIDS";
        /// <summary>
        /// 公式方案题头 FML_SCHEMETITLE
        /// </summary>
        public const string SYSCHECK_Fml_SchemeTitle = "FML_SCHEMETITLE";
        /// <summary>
        /// 此次检查实体 ENTITY_STATIC
        /// </summary>
        public const string SYSCHECK_EntityStatic = "ENTITY_STATIC";
        /// <summary>
        /// 此次检查表格  FORM_STATIC
        /// </summary>
        public const string SYSCHECK_FormStatic = "FORM_STATIC";
        /// <summary>
        /// 期间  CHECK_PERIOD
        /// </summary>
        public const string SYSCHECK_Period = "CHECK_PERIOD";

        /// <summary>
        /// Column of the SYS_CHECK batch table. Its name starts with "CHECK_", unlike the FML_
        /// columns next to it in the same table.
        /// </summary>
        public const string SYSCHECK_FmlType = "CHECK_FMLTYPE";
        /// <summary>
        /// 公式方案版本
        /// </summary>
        public const string SYSCHECK_Fml_Version = "FML_VERSION";
        /// <summary>
        /// 检查阶段人员
        /// </summary>
        public const string SYSCHECK_UserId = "CHECK_USERID";

        /// <summary>
        /// 数据区域
        /// </summary>
        public const string SYSCHECK_DataArea = "CHECK_DATAAREACODE";
        //检查实体主题
        /// <summary>
        /// 数据表LZYL_SYS.SYS_CHECK_ENTITY
        /// </summary>
        public const string TABLE_NAME_SYSCHECKENTITY = "SYS_CHECK_ENTITY";
        /// <summary>
        /// 检查批次ID CHECK_ID
        /// </summary>
        public const string CHECKENTITY_Check_Id = "CHECK_ID";
        /// <summary>
        /// 实体代码 ENTITY_KEY
        /// </summary>
        public const string CHECKENTITY_Entity_Key = "ENTITY_KEY";
        /// <summary>
        /// 实体题头 ENTITY_TITLE
        /// </summary>
        public const string CHECKENTITY_Entity_Title = "ENTITY_TITLE";
        /// <summary>
        /// 数据版本：保存实体此时此次的汇总数据同步命令或审核数据同步命令集
        /// </summary>
        public const string CHECKENTITY_Data_Version = "DATA_VERSION";
        /// <summary>
        /// ERRORCOUNT 该实体此次检查中的将导致错误的数量
        /// </summary>
        public const string CHECKENTITY_Error_Count = "ERRORCOUNT";
        /// <summary>
        /// WARNNINGCOUNT 该实体此次检查中的会引起警告的检查结果数量
        /// </summary>
        public const string CHECKENTITY_Warning_Count = "WARNNINGCOUNT";
        /// <summary>
        /// PROMPTCOUNT 该实体此次检查中将提示的检查结果数量
        /// </summary>
        public const string CHECKENTITY_Prompt_Count = "PROMPTCOUNT";

        //本次检查得到的错误信息表
        /// <summary>
        /// 错误信息表LZYL_SYS.SYS_CHECK_ERRORINFO
        /// </summary>
        public const string TABLE_NAME_Check_ErrorInfo = "SYS_CHECK_ERRORINFO";
        /// <summary>
        /// 检查批次 CHECK_ID
        /// </summary>
        public const string CHECKERRORINFO_Check_Id = "CHECK_ID";
        /// <summary>
        /// 行标识信息 DATAKEYINFO
        /// </summary>
        public const string CHECKERRORINFO_DataKeyInfo = "DATAKEYINFO";
        /// <summary>
        /// 公式ID  FML_ID
        /// </summary>
        public const string CHECKERRORINFO_Fml_Id = "FML_ID";
        /// <summary>
        /// 找到的通配符序号信息  WILDCARDNUMINFO
        /// </summary>
        public const string CHECKERRORINFO_WILDCARDNUMINFO = "WILDCARDNUMINFO";
        /// <summary>
        /// 错误序号 ERROR_ORDER
        /// </summary>
        public const string CHECKERRORINFO_Error_Order = "ERROR_ORDER";
        /// <summary>
        /// 错误数据项  ERROR_DATA
        /// </summary>
        public const string CHECKERRORINFO_Error_Data = "ERROR_DATA";
        /// <summary>
        /// 错误信息ID ERRORINFO_ID
        /// </summary>
        public const string CHECKERRORINFO_ErrorInfo_Id = "ERRORINFO_ID";
        /// <summary>
        /// 错误GUID
        /// </summary>
        public const string CHECKERRORINFO_ERRORINFO_GUID = "ERROR_GUID";
        /// <summary>
        /// 错误表达式  ERROR_EXPR
        /// </summary>
        public const string CHECKERRORINFO_Error_Expr = "ERROR_EXPR";
        /// <summary>
        /// 实体代码 ENTITY_KEY
        /// </summary>
        public const string CHECKERRORINFO_Entity_Key = "ENTITY_KEY";
        /// <summary>
        /// 解释说明
        /// </summary>
        public const string CHECKERRORINFO_Fml_Explain = "FML_EXPLAIN";

        //本次检查涉及的审核公式
        /// <summary>
        /// 数据表 LZYL_SYS.SYS_CHECK_FORMULA
        /// </summary>
        public const string TABLE_NAME_Check_Formula = "SYS_CHECK_FORMULA";
        /// <summary>
        /// 检查批次ID CHECK_ID
        /// </summary>
        public const string CHECKFORMULA_Check_Id = "CHECK_ID";
        /// <summary>
        /// 公式ID      FML_ID
        /// </summary>
        public const string CHECKFORMULA_Fml_Id = "FML_ID";
        /// <summary>
        /// 隶属表格ID  FML_FORMID
        /// </summary>
        public const string CHECKFORMULA_Fml_FormId = "FML_FORMID";
        /// <summary>
        /// 隶属表格题头 FML_FORMTITLE
        /// </summary>
        public const string CHECKFORMULA_Fml_FormTitle = "FML_FORMTITLE";
        /// <summary>
        /// 公式种类    FML_KIND
        /// </summary>
        public const string CHECKFORMULA_Fml_Kind = "FML_KIND";
        /// <summary>
        /// 公式描述    FML_DESC
        /// </summary>
        public const string CHECKFORMULA_Fml_Desc = "FML_DESC";

        //本次检查得到的解释说明
        /// <summary>
        /// 数据表 LZYL_SYS.SYS_CHECK_ERROREXPLAIN
        /// </summary>
        public const string TABLE_NAME_Check_ErrorExplain = "SYS_CHECK_ERROREXPLAIN";
        /// <summary>
        /// 行标识信息 DATAKEYINFO
        /// </summary>
        public const string CHECKERROREXP_DataKeyInfo = "DATAKEYINFO";
        /// <summary>
        /// 公式ID  FML_ID
        /// </summary>
        public const string CHECKERROREXP_Fml_Id = "FML_ID";
        /// <summary>
        /// 解释说明
        /// </summary>
        public const string CHECKERROREXP_Error_Desc = "ERROR_DESC";
        /// <summary>
        /// 通配符序号
        /// </summary>
        public const string CHECKERROREXP_WildCardInfo = "WILDCARDNUMINFO";
        /// <summary>
        /// 员工  UCODE
        /// </summary>
        public const string CHECKERROREXP_UCode = "UCODE";
        /// <summary>
        /// 加入时间  ADDTIME
        /// </summary>
        public const string CHECKERROREXP_AddTime = "ADDTIME";
        /// <summary>更新时间</summary>
        public const string CHECKERRORUPDATETIME = "UPDATETIME";
        /// <summary>
        /// 实体代码 ENTITY_KEY
        /// </summary>
        public const string CHECKERROREXP_Entity_Key = "ENTITY_KEY";

        /// <summary>
        /// 审核批次序列SEQ_CHECKID
        /// </summary>
        public const string SEQCHECKID = "SEQ_CHECKID";

        /// <summary>
        /// 审核错误信息ID SEQ_ERRORID
        /// </summary>
        public const string SEQERRORID = "SEQ_ERRORID";

        /// <summary>
        /// SYS_JIOCONFIG 表名称
        /// </summary>
        public const string TABLE_NAME_SYSJIOCONFIG = "SYS_JIOCONFIG";
        /// <summary>
        /// JIOUPLOADOUTTIME
        /// </summary>
        public const string SYSJIOCONFIG_JIOUPLOADOUTTIME = "JIOUPLOADOUTTIME";
        /// <summary>
        /// JIODOWNLOADOUTTIME
        /// </summary>
        public const string SYSJIOCONFIG_JIODOWNLOADOUTTIME = "JIODOWNLOADOUTTIME";
        /// <summary>
        /// JIOREPLACEINVALIDSTRBYEMPTY
        /// </summary>
        public const string SYSJIOCONFIG_JIOREPLACEINVALIDSTRBYEMPTY = "JIOREPLACEINVALIDSTRBYEMPTY";
        /// <summary>
        /// JIOCANUPDATAWHENUPLOAD
        /// </summary>
        public const string SYSJIOCONFIG_JIOCANUPDATAWHENUPLOAD = "JIOCANUPDATAWHENUPLOAD";
        /// <summary>
        /// JIOISFIELDRELATION
        /// </summary>
        public const string SYSJIOCONFIG_JIOISFIELDRELATION = "JIOISFIELDRELATION";
        /// <summary>
        /// JIOENUMSHOWSTYLE
        /// </summary>
        public const string SYSJIOCONFIG_JIOENUMSHOWSTYLE = "JIOENUMSHOWSTYLE";
        /// <summary>
        /// UPDATEENTITYMODE
        /// </summary>
        public const string SYSJIOCONFIG_UPDATEENTITYMODE = "UPDATEENTITYMODE";
        /// <summary>
        /// JIOISUPLOAD
        /// </summary>
        public const string SYSJIOCONFIG_JIOISUPLOAD = "JIOISUPLOAD";
        /// <summary>
        /// JIOONLYHASMAPENTITY
        /// </summary>
        public const string SYSJIOCONFIG_JIOONLYHASMAPENTITY = "JIOONLYHASMAPENTITY";
        /// <summary>
        /// JIOENUMSHOWCODETITLE
        /// </summary>
        public const string SYSJIOCONFIG_JIOENUMSHOWCODETITLE = "JIOENUMSHOWCODETITLE";
        /// <summary>
        /// SYSJIOCONFIG_JIOSCHEMETITLE
        /// </summary>
        public const string SYSJIOCONFIG_JIOSCHEMETITLE = "JIOSCHEMETITLE";
        /// <summary>
        /// JIOEXTENDCONFIG
        /// </summary>
        public const string SYSJIOCONFIG_JIOEXTENDCONFIG = "JIOEXTENDCONFIG";
        /// <summary>
        /// SYSJIOCONFIG_JIOFMDMTABLECODE
        /// </summary>
        public const string SYSJIOCONFIG_JIOFMDMTABLECODE = "JIOFMDMTABLECODE";

        /// <summary>
        /// SYS_JIOTRANSFERSCHEME
        /// </summary>
        public const string TABLE_NAME_SYSJIOTRANSFERSCHEME = "SYS_TRANSFERSCHEME";
        /// <summary>
        /// SCHEMETITLE
        /// </summary>
        public const string SYSJIOSCHEME_SCHEMETITLE = "SCHEMETITLE";
        /// <summary>
        /// ROTASKFLAG
        /// </summary>
        public const string SYSJIOSCHEME_ROTASKFLAG = "ROTASKFLAG";
        /// <summary>
        /// ROTASKTITLE
        /// </summary>
        public const string SYSJIOSCHEME_ROTASKTITLE = "ROTASKTITLE";
        /// <summary>
        /// NBTASKFLAG
        /// </summary>
        public const string SYSJIOSCHEME_NBTASKFLAG = "NBTASKFLAG";
        /// <summary>
        /// TRANSTASKFLAG
        /// </summary>
        public const string SYSJIOSCHEME_TRANSTASKFLAG = "TRANSTASKFLAG";
        /// <summary>
        /// TRANSSCRIPT
        /// </summary>
        public const string SYSJIOSCHEME_TRANSSCRIPT = "TRANSSCRIPT";
        /// <summary>
        /// UPLOADDEADTIME
        /// </summary>
        public const string SYSJIOSCHEME_UPLOADDEADTIME = "UPLOADDEADTIME";
        /// <summary>
        /// SCHEMEFORMULA
        /// </summary>
        public const string SYSJIOSCHEME_SCHEMEFORMULA = "SCHEMEFORMULA";
        /// <summary>
        /// ENTITYMAP
        /// </summary>
        public const string SYSJIOSCHEME_ENTITYMAP = "ENTITYMAP";
        /// <summary>
        /// FORMMAP
        /// </summary>
        public const string SYSJIOSCHEME_FORMMAP = "FORMMAP";
        /// <summary>
        /// FIELDMAP
        /// </summary>
        public const string SYSJIOSCHEME_FIELDMAP = "FIELDMAP";
        /// <summary>
        /// FORMULAMAP
        /// </summary>
        public const string SYSJIOSCHEME_FORMULAMAP = "FORMULAMAP";

        /// <summary>
        /// SYS_TRANSFERTASKCONFIG
        /// </summary>
        public const string TABLE_NAME_SYSJIOTRANSFERTASKCONFIG = "SYS_TRANSFERTASKCONFIG";
        /// <summary>
        /// TASKTITLE
        /// </summary>
        public const string SYSJIONBTASK_TASKTITLE = "TASKTITLE";
        /// <summary>
        /// TASKFLAG
        /// </summary>
        public const string SYSJIONBTASK_TASKFLAG = "TASKFLAG";
        /// <summary>
        /// TASKZIP
        /// </summary>
        public const string SYSJIONBTASK_TASKZIP = "TASKZIP";
        /// <summary>
        /// PATH
        /// </summary>
        public const string SYSJIONBTASK_PATH = "PATH";
        /// <summary>
        /// TASKYEAR
        /// </summary>
        public const string SYSJIONBTASK_TASKYEAR = "TASKYEAR";
        /// <summary>
        /// FILEFLAG
        /// </summary>
        public const string SYSJIONBTASK_FILEFLAG = "FILEFLAG";
        /// <summary>
        /// FIELDROLSETMAP
        /// </summary>
        public const string SYSJIONBTASK_FIELDROLSETMAP = "FIELDROLSETMAP";
        /// <summary>
        /// PERIODFORMAT
        /// </summary>
        public const string SYSJIONBTASK_PERIODFORMAT = "PERIODFORMAT";


        /// <summary>
        /// 系统方案中的更新标识,控制策略为:若发生过记录传递,则若同步标识不一致，则不让同步，若一致，则同步(如果请求即时更新,则只让即时更新的记录才被同步)
        /// </summary>
        public const string UPDATETIME = "UPDATETIME";

        /// <summary>
        /// 更新时间集
        /// </summary>
        public const string MSDUpdateField = "UPDATETIME";
        /// <summary>
        /// 服务器编码集
        /// </summary>
        public const string MSDServerCode = "SERVERCODE";

        /// <summary>
        /// 数据转储系统　服务器表
        /// </summary>
        public const string SYS_SERVER = "SYS_SERVER";

        /// <summary>
        /// 服务器主键
        /// </summary>
        public const string SERVER_ID = "SID";

        /// <summary>
        /// 服务器标识
        /// </summary>
        public const string SERVER_CODE = "CODE";

        /// <summary>
        /// 服务器名称
        /// </summary>
        public const string SERVER_TITLE = "TITLE";

        /// <summary>
        /// 服务器用户帐户
        /// </summary>
        public const string SERVER_USERCODE = "USERCODE";

        /// <summary>
        /// 服务器用户口令
        /// </summary>
        public const string SERVER_USERPWD = "USERPWD";

        /// <summary>
        /// 服务器描述
        /// </summary>
        public const string SERVER_DESCRIPTION = "SDESCRIPTION";

        /// <summary>
        /// 服务器显示标识
        /// </summary>
        public const string SERVER_ORDER = "SORDER";

        /// <summary>
        /// 服务器管理的单位起始值
        /// </summary>
        public const string SERVER_KEYSTART = "KEYSTART";

        /// <summary>
        /// 服务器管理的单位结束值
        /// </summary>
        public const string SERVER_KEYEND = "KEYEND";

        /// <summary>
        /// 服务器IP
        /// </summary>
        public const string SERVER_IP = "IP";

        /// <summary>
        /// 服务器Webserver路径
        /// </summary>
        public const string SERVER_SERVERURL = "SERVERURL";

        /// <summary>
        /// 是否已启用
        /// </summary>
        public const string SERVER_ISUSED = "ISUSED";

        /// <summary>
        /// 同一时间只能有一个服务器被打开
        /// </summary>
        public const string SERVER_ISOPEN = "SISOPEN";

        /// <summary>
        /// 标识当前服务器是否是本机
        /// </summary>
        public const string SERVER_ISLOCAL = "ISLOCAL";

        /// <summary> 其对应的单位编码应有的前缀 </summary>
        public const string SERVER_ENTITYCODEPREFIX = "ENTITYCODEPREFIX";
        /// <summary>
        /// 备份服务器URL
        /// </summary>
        public const string BACKUP_SERVER_SERVERURL = "BACKUP_SERVERURL";
        #region SYS_SERVERTASKCONFIG

        /// <summary>
        /// 服务器任务信息表
        /// </summary>
        public const string SERVERTASKCONFIG = "SYS_SERVERTASKCONFIG";

        /// <summary>
        /// 服务器标识
        /// </summary>
        public const string SERVERTASKCONFIG_SERVERCODE = "SERVERCODE";

        /// <summary>
        /// 任务ID
        /// </summary>
        public const string SERVERTASKCONFIG_TASKID = "TASKID";

        /// <summary>
        /// 年度
        /// </summary>
        public const string SERVERTASKCONFIG_PERIOD = "PERIOD";

        /// <summary>
        /// 上级给下级开锁方式
        /// </summary>
        public const string SERVERTASKCONFIG_SYNCHOUTLOCK = "SYNCHOUTLOCK";

        /// <summary>
        /// 下级给上级开锁方式
        /// </summary>
        public const string SERVERTASKCONFIG_SYNCHINLOCK = "SYNCHINLOCK";

        /// <summary>
        /// 取下级数据的方式
        /// </summary>
        public const string SERVERTASKCONFIG_SYNCHOUTUPLOAD = "SYNCHOUTUPLOAD";

        /// <summary>
        /// 上级上传的方式
        /// </summary>
        public const string SERVERTASKCONFIG_SYNCHINUPLOAD = "SYNCHINUPLOAD";

        #endregion
        #region  分布式数据同步方案
        /// <summary>
        /// 分布式数据同步方案　序列
        /// </summary>
        public const string SEQSYNCHRONIZATION = "SEQ_SYNCHRONIZATION";

        /// <summary>
        /// 分布式数据同步方案表
        /// </summary>
        public const string SYS_SYNCHRONIZATION = "SYS_SYNCHRONIZATION";

        /// <summary>
        /// 方案ID
        /// </summary>
        public const string SYS_SYNCHRONIZATION_ID = "SID";

        /// <summary>
        /// 方案代码
        /// </summary>
        public const string SYS_SYNCHRONIZATION_CODE = "CODE";

        /// <summary>
        /// 方案题头
        /// </summary>
        public const string SYS_SYNCHRONIZATION_TITLE = "TITLE";

        /// <summary>
        /// 方案类型
        /// </summary>
        public const string SYS_SYNCHRONIZATION_SYNCHRONIZETYPE = "SYNCHRONIZETYPE";

        /// <summary>
        /// 传递模式：0-单项传递 1-双向传递
        /// </summary>
        public const string SYS_SYNCHRONIZATION_SYNCHMODE = "SYNCHMODE";

        /// <summary>
        /// 是否增量
        /// </summary>
        public const string SYS_SYNCHRONIZATION_ISINCREMENT = "ISINCREMENT";

        /// <summary>
        /// 是否调度任务
        /// </summary>
        public const string SYS_SYNCHRONIZATION_ISSCHEDULTASK = "ISSCHEDULTASK";

        /// <summary>
        /// 方案分组代码
        /// </summary>
        public const string SYS_SYNCHRONIZATION_GROUPID = "GROUPID";

        /// <summary>
        /// 显示标识
        /// </summary>
        public const string SYS_SYNCHRONIZATION_ORDER = "SORDER";

        /// <summary>
        /// 员工
        /// </summary>
        public const string SYS_SYNCHRONIZATION_USERID = "USERID";

        /// <summary>
        /// 原服务器地区
        /// </summary>
        public const string SYS_SYNCHRONIZATION_SOURCEAREACODE = "SOURCEAREACODE";

        /// <summary>
        /// 转储服务器地区
        /// </summary>
        public const string SYS_SYNCHRONIZATION_TARGETAREACODE = "TARGETAREACODE";

        /// <summary>
        /// 分布式数据同步方案分组表
        /// </summary>
        public const string SYS_SYNCHRONIZATIONGROUP = "SYS_SYNCHRONIZATIONGROUP";

        /// <summary>
        /// 分组主键
        /// </summary>
        public const string SYS_SYNCHRONIZATIONGROUP_ID = "SID";

        /// <summary>
        /// 方案代码
        /// </summary>
        public const string SYS_SYNCHRONIZATIONGROUP_CODE = "CODE";

        /// <summary>
        /// 分组题头
        /// </summary>
        public const string SYS_SYNCHRONIZATIONGROUP_TITLE = "TITLE";

        /// <summary>
        /// 调度任务
        /// </summary>
        public const string SYS_SYNCHRONIZATIONGROUP_ISSCHEDULTASK = "ISSCHEDULTASK";

        /// <summary>
        /// 父分组
        /// </summary>
        public const string SYS_SYNCHRONIZATIONGROUP_PARENTGROUPID = "PARENTGROUPID";

        /// <summary>
        /// 显示标识
        /// </summary>
        public const string SYS_SYNCHRONIZATIONGROUP_ORDER = "SORDER";

        /// <summary>
        /// 方案-方案分组一对多关系表
        /// </summary>
        public const string SYS_SYNCHRONIZATIONLINK = "SYS_SYNCHRONIZATIONLINK";

        /// <summary>
        /// 同步方案ID
        /// </summary>
        public const string SYS_SYNCHRONIZATIONLINK_SYNCHRONIZATIONID = "SYNCHRONIZATIONID";

        /// <summary>
        /// 同步方案组ID
        /// </summary>
        public const string SYS_SYNCHRONIZATIONLINK_SYNCHRONIZATIONGROUPID = "SYNCHRONIZATIONGROUPID";

        /// <summary>
        /// 显示标识
        /// </summary>
        public const string SYS_SYNCHRONIZATIONLINK_ORDER = "SORDER";
        #endregion
        #region 同步计划

        /// <summary>
        /// 服务器任务同步计划　序列
        /// </summary>
        public const string SEQSYNCHRONIZERECORD = "SEQ_SYNCHRONIZERECORD";

        /// <summary>
        /// 服务器任务同步计划
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD = "SYS_SYNCHRONIZERECORD";

        /// <summary>
        /// 标识
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_ID = "SID";

        /// <summary>
        /// 题头
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_TITLE = "TITLE";

        /// <summary>
        /// 数据转储类型(通过该类型来确定具体转储什么样的数据)
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_SYNCHRONIZETYPE = "SYNCHRONIZETYPE";

        /// <summary>
        /// 是否增量
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_ISINCREMENT = "ISINCREMENT";

        /// <summary>
        /// 是否只传递已上报数据
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_ONLYUPLOADEDDATA = "ONLYUPLOADEDDATA";

        /// <summary>
        /// 选择单位范围
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_ENTITYSELECT = "ENTITYSELECT";

        /// <summary>
        /// 转储服务器
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_TARGETSERVER = "TARGETSERVER";

        /// <summary>
        /// 开始时间
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_STARTTIME = "STARTTIME";

        /// <summary>
        /// 结束时间
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_ENDTIME = "ENDTIME";

        /// <summary>
        /// 状态
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_SYNCHRONIZERECORDSTATE = "SYNCHRONIZERECORDSTATE";

        /// <summary>
        /// 操作人员
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_USERID = "USERID";

        /// <summary>
        /// 转储成功后是否允许转储的一方做保存前的检查和公式
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_ALLOWREACT = "ALLOWREACT";

        /// <summary>
        /// 同步记录的结果信息
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_SYNCHRONIZERECORDRESULT = "SYNCHRONIZERECORDRESULT";

        /// <summary>
        /// 方案与计划一对多关系)
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_SYNCHRONIZEIDS = "SYNCHRONIZEIDS";

        /// <summary>
        /// 传递模式：0-单项传递 1-双向传递
        /// </summary>
        public const string SYS_SYNCHRONIZERECORD_SYNCHMODE = "SYNCHMODE";
        #endregion
        #region  数据删除历史表

        /// <summary>
        /// 参数删除历史表
        /// </summary>
        public const string SYS_PARAMDELETEHISTORY = "SYS_PARAMDELETEHISTORY";

        /// <summary>
        /// 表名
        /// </summary>
        public const string SYS_PD_TABLENAME = "PD_TABLENAME";

        /// <summary>
        /// KEY值
        /// </summary>
        public const string SYS_PD_KEYVALUE = "PD_KEYVALUE";

        /// <summary>
        /// 参数性质类型
        /// </summary>
        public const string SYS_PD_PARATYPE = "PD_PARATYPE";

        /// <summary>
        /// 时间戳
        /// </summary>
        public const string SYS_PD_TIMESTAMP = "PD_TIMESTAMP";

        #endregion
        #region   服务器与根单位一对一关系表

        /// <summary>
        /// 服务器与根单位一对一关系表
        /// </summary>
        public const string SYS_SERVERROOTENTITYKEY = "SYS_SERVERROOTENTITYKEY";

        /// <summary>
        /// 服务器ID
        /// </summary>
        public const string SYS_SERVERID = "SERVERID";

        /// <summary>
        /// 根单位KEY
        /// </summary>
        public const string SYS_ENTITYKEY = "ENTITYKEY";

        #endregion
        #region  同步记录服务器

        /// <summary>
        /// 同一时间段哪个服务器进行哪些需要同步的数据集
        /// </summary>
        public const string SYS_SYNCHRONIZESERVER = "SYS_SYNCHRONIZESERVER";

        /// <summary>
        /// 任务ID
        /// </summary>
        public const string SYS_SYNCHRONIZEID = "SYNCHRONIZEID";

        /// <summary>
        /// 服务器代码
        /// </summary>
        public const string SYS_SERVERCODE = "SERVERCODE";

        /// <summary>
        /// 服务器同步临时表
        /// </summary>
        public const string SYS_TEMPSYNCHRONIZEID = "SYS_TEMPSYNCHRONIZEID";

        #endregion
        #region 同步记录

        /// <summary>
        /// 服务器任务同步中间表 id
        /// </summary>
        public const string SYS_SYNCHRONIZERECORDID = "SYNCHRONIZERECORDID";

        /// <summary>
        /// 同步方案ID集
        /// </summary>
        public const string SYS_SYNCHRONIZATIONIDS = "SYNCHRONIZATIONIDS";
        #endregion
        #region  数据同步日志
        /// <summary>
        /// 数据同步日志表序列
        /// </summary>
        public const string SEQ_SYNCHLOG = "SEQ_SYNCHLOG";
        /// <summary>
        /// 数据同步日志表
        /// </summary>
        public const string SYS_SYNCHLOG = "SYS_SYNCHLOG";
        /// <summary>
        /// 所属数据同步任务
        /// </summary>
        public const string SYNCHLOG_SYNCHID = "SL_SYNCHID";
        /// <summary>
        /// 生成日志时间
        /// </summary>
        public const string SYNCHLOG_TIME = "SL_TIME";
        /// <summary>
        /// 日志信息
        /// </summary>
        public const string SYNCHLOG_INFO = "SL_INFO";
        /// <summary>
        /// 日志生成服务器
        /// </summary>
        public const string SYNCHLOG_OPERATESERVERCODE = "SL_SERVERCODE";
        /// <summary>
        /// 以同步文件生成的记录否
        /// </summary>
        public const string SYNCHLOG_ISIMPORTLOG = "SL_ISIMPORTLOG";
        /// <summary>
        /// 是否为错误日志
        /// </summary>
        public const string SYNCHLOG_ISERROR = "SL_ISERROR";
        #endregion

        #region 跨上下级传递数据同步结果表
        /// <summary>
        /// 同步结果表
        /// </summary>
        public const string SYS_SYNINCRECORD = "SYS_SYNINCRECORD";
        /// <summary>
        /// 跨上下级传递数据同步结果表　序列
        /// </summary>
        public const string SEQ_SYS_SYNINCRECORD = "SEQ_SYS_SYNINCRECORD";
        /// <summary>
        /// id
        /// </summary>
        public const string SYS_SYNINCRECORD_ID = "RID";
        /// <summary>
        /// 任务ID
        /// </summary>
        public const string SYS_SYNINCRECORD_TASKID = "TASKID";
        /// <summary>
        /// 同步记录ID
        /// </summary>
        public const string SYS_SYNINCRECORD_RecordID = "RECORDID";
        /// <summary>
        /// 传递方向 0-上到下,1-下到上
        /// </summary>
        public const string SYS_SYNINCRECORD_SYNDIRECTION = "SYNDIRECTION";
        /// <summary>
        /// 结果描述
        /// </summary>
        public const string SYS_SYNINCRECORD_SYNRESULT = "SYNRESULT";
        /// <summary>
        /// 转储服务器
        /// </summary>
        public const string SYS_SYNINCRECORD_TARGETSERVER = "TARGETSERVER";
        /// <summary>
        /// 服务器代码
        /// </summary>
        public const string SYS_SYNINCRECORD_SERVERCODE = "SERVERCODE";
        /// <summary>
        /// 传递时间
        /// </summary>
        public const string SYS_SYNINCRECORD_SYNTIME = "SYNTIME";
        /// <summary>
        /// 增量模式 0全量 1增量
        /// </summary>
        public const string SYS_SYNINCRECORD_INCREMENT = "ISINCREMENT";
        /// <summary>
        /// 传递类型(通过该类型来确定具体转储什么样的数据)
        /// </summary>
        public const string SYS_SYNINCRECORD_SYNCHTYPE = "SYNCHTYPE";
        /// <summary>
        /// (终端)传递时的年度
        /// </summary>
        public const string SYS_SYNINCRECORD_PERIOD = "PERIOD";
        /// <summary>
        /// (终端)传递时的本方服务器时间
        /// </summary>
        public const string SYS_SYNINCRECORD_UPDATETIME = "UPDATETIME";
        /// <summary>
        /// (终端)传递时的任务范围
        /// </summary>
        public const string SYS_SYNINCRECORD_ENTITYKEYS = "ENTITYKEYS";
        #endregion
        #region  服务器数据同步互斥表
        /// <summary>
        /// 服务器数据同步互斥表
        /// </summary>
        public const string SERVERMUTEX = "SYS_SERVERMUTEX";
        /// <summary>
        /// 服务器数据同步互斥表序列
        /// </summary>
        public const string SEQ_SERVERMUTEX = "SEQ_SERVERMUTEX";
        /// <summary>
        /// 标识
        /// </summary>
        public const string SERVERMUTEX_ID = "SID";
        /// <summary>
        /// 服务器代码
        /// </summary>
        public const string SERVERMUTEX_SERVER = "SERVER";
        /// <summary>
        /// 操作员代码
        /// </summary>
        public const string SERVERMUTEX_USERID = "USERID";
        /// <summary>
        /// 创建时间
        /// </summary>
        public const string SERVERMUTEX_MADETIME = "MADETIME";
        /// <summary>
        /// 更新时间
        /// </summary>
        public const string SERVERMUTEX_UPDATETIME = "UPDATETIME";
        /// <summary>
        /// 当前请求是否解锁
        /// </summary>
        public const string SERVERMUTEX_DISABLED = "DISABLED";

        #endregion
        #region   发布历史表

        /// <summary>
        /// 参数发布历史表
        /// </summary>
        public const string SYS_PUBLISHHISTORY = "SYS_PUBLISHHISTORY";

        /// <summary>
        /// 参数发布历史表序列
        /// </summary>
        public const string SEQ_SYS_PUBLISHHISTORY = "SEQ_SYS_PUBLISHHISTORY";

        /// <summary>
        /// id
        /// </summary>
        public const string PH_ID = "PH_ID";

        /// <summary>
        /// 参数版本
        /// </summary>
        public const string PH_PARAMVERSION = "PH_PARAMVERSION";

        /// <summary>
        /// 标题
        /// </summary>
        public const string PH_TITLE = "PH_TITLE";

        /// <summary>
        /// 触发时间戳
        /// </summary>
        public const string PH_TIMESTAMP = "PH_TIMESTAMP";

        /// <summary>
        /// 操作人
        /// </summary>
        public const string PH_USERID = "PH_USERID";

        /// <summary>
        /// 是否支持即时通
        /// </summary>
        public const string PH_TALTALIX = "PH_TALTALIX";

        /// <summary>
        /// 发布参数的上级服务器代码
        /// </summary>
        public const string PH_SERVERCODE = "PH_SERVERCODE";

        /// <summary>
        /// 描述
        /// </summary>
        public const string PH_DESCRIPTION = "PH_DESCRIPTION";

        /// <summary>
        /// 数据包文件名
        /// </summary>
        public const string PH_SYNCHDATAPATH = "PH_SYNCHDATAPATH";

        #endregion

        #region  授权历史表
        /// <summary>
        /// 授权历史表
        /// </summary>
        public const string SYS_AUTHORITYDELHISTORY = "SYS_AUTHORITYDELHISTORY";
        /// <summary>
        /// 表名
        /// </summary>
        public const string SYS_AD_TABLENAME = "AD_TABLENAME";
        /// <summary>
        /// KEY值
        /// </summary>
        public const string SYS_AD_KEYVALUE = "AD_KEYVALUE";
        /// <summary>
        /// 时间戳
        /// </summary>
        public const string SYS_AD_UPDATETIME = "UPDATETIME";
        #endregion

        #region  全局用户表
        /// <summary>
        /// 全局用户表
        /// </summary>
        public const string SYS_GLOBALUSERS = "SYS_GLOBALUSERS";
        /// <summary>
        /// 全局用户表 Seq
        /// </summary>
        public const string SYS_SEQ_GUID = "SEQ_SYS_GLOBALUSERS";
        /// <summary>
        /// 数据id
        /// </summary>
        public const string SYS_GLOBALUSERS_UID = "U_ID";
        /// <summary>
        /// 用户标识
        /// </summary>
        public const string SYS_GLOBALUSERS_UKEY = "UKEY";
        /// <summary>
        /// 用户编码
        /// </summary>
        public const string SYS_GLOBALUSERS_UCODE = "UCODE";
        /// <summary>
        /// 服务器编码
        /// </summary>
        public const string SYS_GLOBALUSERS_SERVERCODE = "SERVERCODE";
        /// <summary>
        /// 时间戳
        /// </summary>
        public const string SYS_GLOBALUSERS_UPDATETIME = "UPDATETIME";

        #endregion
        #region 女员排序历史表
        /// <summary>
        /// 中间表
        /// </summary>
        public const string SYS_ENUMOPERATIONHISTORY = "SYS_ENUMOPERATIONHISTORY";
        /// <summary>
        /// sequence
        /// </summary>
        public const string SEQ_SSYS_ENUMOPERATIONHISTORY = "SEQ_SYS_ENUMOPERATIONHISTORY";
        /// <summary>
        /// 主键
        /// </summary>
        public const string SYS_ENUMOPERATIONHISTORY_RID = "RID";
        /// <summary>
        /// 表名
        /// </summary>
        public const string SYS_ENUMOPERATIONHISTORY_TABLENAME = "TABLENAME";
        /// <summary>
        /// 值
        /// </summary>
        public const string SYS_ENUMOPERATIONHISTORY_KEYVALUE = "KEYVALUE";
        /// <summary>
        /// 操作类型
        /// </summary>
        public const string SYS_ENUMOPERATIONHISTORY_OPTYPE = "OPTYPE";
        /// <summary>
        /// 时间
        /// </summary>
        public const string SYS_ENUMOPERATIONHISTORY_UPDATETIME = "UPDATETIME";
        #endregion
        #region  关键业务表删除日志
        /// <summary>
        /// 关键业务表删除日志
        /// </summary>
        public const string SYS_CFSBUSDELOG = "SYS_CFSBUSDELOG";
        /// <summary>
        /// 表名
        /// </summary>
        public const string CFS_TABLENAME = "CFS_TABLENAME";
        /// <summary>
        /// 主键
        /// </summary>
        public const string CFS_KEYVALUE = "CFS_KEYVALUE";

        #endregion

        #region 序列

        /// <summary>
        /// 操作员主键ID
        /// </summary>
        public const string SEQACTOR = "SEQ_ACTORKEY";

        /// <summary>
        /// 单位人员统计比对表序列
        /// </summary>
        public const string SEQENTITYCOUNTCHECK = "SEQ_ENTITYCOUNTCHECKID";

        /// <summary>
        /// 序列：SEQ_PORTAL
        /// </summary>
        public const string SEQPORTAL = "SEQ_PORTAL";

        /// <summary>
        /// 汇总模板
        /// </summary>
        public const string TABLE_NAME_GATHER_TEMPLET = "GatherTemplet";
        /// <summary>
        /// ID
        /// </summary>
        public const string GATHER_TEMPLET_ID = "GT_ID";
        /// <summary>
        /// 任务Id
        /// </summary>
        public const string GATHER_TEMPLET_TASKID = "GT_TaskId";
        /// <summary>
        /// 排序
        /// </summary>
        public const string GATHER_TEMPLET_ORDER = "GT_Order";
        /// <summary>
        /// 标题
        /// </summary>
        public const string GATHER_TEMPLET_NAME = "GT_Name";
        /// <summary>
        /// 定义XML
        /// </summary>
        public const string GATHER_TEMPLET_XML = "GT_XML";
        /// <summary>
        /// 描述
        /// </summary>
        public const string GATHER_TEMPLET_DESCRIPTION = "GT_Description";
        /// <summary>
        /// 用户
        /// </summary>
        public const string GATHER_TEMPLET_USER = "GT_User";
        /// <summary>
        /// 是否是默认控件
        /// </summary>
        public const string GATHER_TEMPLET_IS_DEFAULT = "GT_IsDefault";

        /// <summary>
        /// 公式定义表序列
        /// </summary>
        public const string FORMULA_SEQUENCE = "SEQ_FORMULA";

        /// <summary>
        /// 公式变量定义表序列
        /// </summary>
        public const string SEQ_FORMULA_VAR = "SEQ_FORMULAVAR";

        /// <summary>
        /// 公式方案定义表序列
        /// </summary>
        public const string FORMULA_SCHEME_SEQUENCE = "SEQ_FORMULASCHEME";

        /// <summary>
        /// 任务定义表序列
        /// </summary>
        public const string TASK_SEQUENCE = "SEQ_TASK";

        /// <summary>
        /// 系统事件表序列
        /// </summary>
        public const string SEQ_SysEvent = "SEQ_SYS_EVENT";
        #endregion
        /// <summary>
        /// 系统事件表(二级表，数据放在镜像库)
        /// </summary>
        public const string TABLE_NAME_SystemLogManage = "EVENT";
        /// <summary>
        /// 字段标识
        /// </summary>
        public const string EVT_ID = "evt_id";
        /// <summary>
        /// 字段类型
        /// </summary>
        public const string EVT_TYPE = "evt_type";
        /// <summary>
        /// 字段时间
        /// </summary>
        public const string EVT_TIME = "EVT_TIME";
        /// <summary>
        /// 字段运行模块
        /// </summary>
        public const string EVT_MODULE = "evt_module";
        /// <summary>
        /// 字段操作员
        /// </summary>
        public const string EVT_USER = "evt_user";
        /// <summary>
        /// UTITLE 操作人员名称
        /// </summary>
        public const string UTITLE = "UTITLE";
        /// <summary>
        /// 字段机器名
        /// </summary>
        public const string EVT_HOST = "evt_host";
        /// <summary>
        /// 字段描述
        /// </summary>
        public const string EVT_DESC = "evt_desc";
        /// <summary>
        /// 字段附加信息
        /// </summary>
        public const string EVT_INFO = "evt_info";
        /// <summary>
        /// 过滤标识 EVT_FILTERTAG
        /// </summary>
        public const string EVT_FILTERTAG = "EVT_FILTERTAG";
        /// <summary>
        /// 任务名称 EVT_TASK
        /// </summary>
        public const string EVT_TASK = "EVT_TASK";
        /// <summary>
        /// 填报区域代码
        /// </summary>
        public const string EVT_DATAAREA = "EVT_DATAAREA";

        #region 删除数据日志表
        /// <summary>
        /// 删除数据日志表
        /// </summary>
        public const string TableName_DeletedDataLog = "DeletedDataLog";
        /// <summary>
        /// 表名列
        /// </summary>
        public const string DD_ColTableName = "dd_tablename";
        /// <summary>
        /// 行标识列
        /// </summary>
        public const string DD_ColRowIdInfo = "dd_rowidinfo";
        /// <summary>
        /// 版本起期
        /// </summary>
        public const string DD_ColVerBeginDate = "dd_verbegindate";
        /// <summary>
        /// 删除时间
        /// </summary>
        public const string DD_ColDeletedTime = "dd_deletedtime";
        #endregion

        #region 计划任务分类常量

        /// <summary>
        /// 表名：T_SYS_TASKGROUP
        /// </summary>
        public const string TABLE_NAME_TaskGroup = "TaskGroup";
        /// <summary>
        /// 主键
        /// </summary>
        public const string TG_TaskGroupId = "TG_TaskGroupId";
        /// <summary>
        /// 编码
        /// </summary>
        public const string TG_Code = "TG_Code";
        /// <summary>
        /// 题头
        /// </summary>
        public const string TG_Title = "TG_Title";
        /// <summary>
        /// 描述
        /// </summary>
        public const string TG_Description = "TG_Description";
        /// <summary>
        /// 父节点
        /// </summary>
        public const string TG_ParentId = "TG_ParentId";
        /// <summary>
        /// 分组任务执行顺序
        /// </summary>
        public const string TG_RunOrder = "TG_RunOrder";
        /// <summary>
        /// 排序
        /// </summary>
        public const string TG_Order = "TG_Order";

        #endregion 计划任务分类常量

        #region 计划任务常量

        /// <summary>
        /// 表名： T_SYS_PLANTASK
        ///</summary>
        public const string TABLE_NAME_PlanTask = "PlanTask";
        /// <summary>
        /// 主键
        /// </summary>
        public const string PT_PlanTaskId = "PT_PlanTaskId";
        /// <summary>
        /// 编码
        /// </summary>
        public const string PT_TaskCode = "PT_TaskCode";
        /// <summary>
        /// 题头
        /// </summary>
        public const string PT_TaskTitle = "PT_TaskTitle";
        /// <summary>
        /// 描述
        /// </summary>
        public const string PT_Description = "PT_Description";
        /// <summary>
        /// 计划任务所属任务分组
        /// </summary>
        public const string PT_TaskGroupId = "PT_TaskGroupId";
        /// <summary>
        /// 计划任务对应的任务类型
        /// </summary>
        public const string PT_TaskTypeId = "PT_TaskTypeId";
        /// <summary>
        /// 任务类型配置信息
        /// </summary>
        public const string PT_TaskTypeSetInfo = "PT_TaskTypeSetInfo";
        /// <summary>
        /// 任务排序
        /// </summary>
        public const string PT_TaskOrder = "PT_TaskOrder";
        /// <summary>
        /// 开始时间
        /// </summary>
        public const string PT_StartTime = "PT_StartTime";
        /// <summary>
        /// 结束时间
        /// </summary>
        public const string PT_StopTime = "PT_StopTime";
        /// <summary>
        /// 运行账号
        /// </summary>
        public const string PT_Account = "PT_Account";
        /// <summary>
        /// 运行密码
        /// </summary>
        public const string PT_Password = "PT_Password";
        /// <summary>
        /// 周期类型
        /// </summary>
        public const string PT_CycleType = "PT_CycleType";
        /// <summary>
        /// 周期类型设置
        /// </summary>
        public const string PT_CycleTypeSetInfo = "PT_CycleTypeSetInfo";
        /// <summary>
        /// 是否启用
        /// </summary>
        public const string PT_IsUse = "PT_IsUse";
        /// <summary>
        /// 启用失败重试
        /// </summary>
        public const string PT_IsRetry = "PT_IsRetry";
        /// <summary>
        /// 重试次数
        /// </summary>
        public const string PT_RetryCount = "PT_RetryCount";
        /// <summary>
        /// 执行体
        /// </summary>
        public const string PT_Executor = "PT_Executor";
        /// <summary>
        /// 限制运行时间
        /// </summary>
        public const string PT_IsDelayAbort = "PT_IsDelayAbort";
        /// <summary>
        /// 运行时间限制
        /// </summary>
        public const string PT_DelayTime = "PT_DelayTime";
        /// <summary>
        /// 重试间隔
        /// </summary>
        public const string PT_RetryTime = "PT_RetryTime";

        #endregion 计划任务常量

        #region 任务类型常量

        /// <summary>
        /// 表名  ：T_SYS_TASKTYPE
        /// </summary>
        public const string TABLE_NAME_TaskType = "TaskType";
        /// <summary>
        /// 主键
        /// </summary>
        public const string TT_TaskTypeId = "TT_TaskTypeId";
        /// <summary>
        /// 编码
        /// </summary>
        public const string TT_Code = "TT_Code";
        /// <summary>
        /// 题头
        /// </summary>
        public const string TT_Title = "TT_Title";
        /// <summary>
        /// 描述
        /// </summary>
        public const string TT_Description = "TT_Description";
        /// <summary>
        /// 参数设置页面地址
        /// </summary>
        public const string TT_ParamSettingPageId = "TT_ParamSettingPageId";
        /// <summary>
        /// 动态任务类型dll资源ID
        /// </summary>
        public const string TT_DllId = "TT_DllId";

        #endregion 任务类型常量

        #region 任务状态常量

        /// <summary>
        /// 表名  ：T_SYS_TASKSTATE
        /// </summary>
        public const string TABLE_NAME_TaskState = "TaskState";
        /// <summary>
        /// 主键
        /// </summary>
        public const string TS_TaskStateId = "TS_TaskStateId";
        /// <summary>
        /// 任务信息
        /// </summary>
        public const string TS_PlanTaskId = "TS_PlanTaskId";
        /// <summary>
        /// 状态
        /// </summary>
        public const string TS_State = "TS_State";
        /// <summary>
        /// 开始时间
        /// </summary>
        public const string TS_BeginTime = "TS_BeginTime";
        /// <summary>
        /// 结束时间
        /// </summary>
        public const string TS_EndTime = "TS_EndTime";
        /// <summary>
        /// 状态描述
        /// </summary>
        public const string TS_Detail = "TS_Detail";

        #endregion 任务状态常量

        #region 单点登录序列

        /// <summary>
        /// 单点登录主键
        /// </summary>
        public const string SEQ_SingPointLogin = "emp_splsequence";

        #endregion

        #region 单点登录表

        /// <summary>
        /// 单点登录表
        /// </summary>
        public const string TABLE_NAME_SinglePointLogin = "sys_singlepointlogin";

        /// <summary>
        /// 主键ID
        /// </summary>
        public const string SP_ID = "ID";

        /// <summary>
        /// 员工编码
        /// </summary>
        public const string SP_YH_ID = "YH_ID";

        /// <summary>
        /// 员工名称
        /// </summary>
        public const string SP_YH_NAME = "YH_NAME";

        /// <summary>
        /// 员工主键ID
        /// </summary>
        public const string SP_YHGL_ID = "YHGL_ID";

        #endregion

        #region 单点登录Token表

        /// <summary>
        /// 单点登录Token表
        /// </summary>
        public const string TABLE_NAME_Token = "sys_savetoken";

        /// <summary>
        /// Token
        /// </summary>
        public const string ST_Token = "Token_Value";

        /// <summary>
        /// 员工编码
        /// </summary>
        public const string ST_YH_ID = "YH_ID";

        /// <summary>
        /// 登录时间
        /// </summary>
        public const string ST_Time = "DL_Time";

        #endregion

        #region 申请状态 表

        /// <summary>
        /// Table of apply states. The name is lower case and already includes the "sys_" text. C#
        /// compares strings case-sensitively, so any code that matches this name against the
        /// upper-case "SYS_" constants must ignore case.
        /// </summary>
        public const string TABLE_NAME_ApplyState = "sys_applystate";

        /// <summary>
        /// 主键
        /// </summary>
        public const string AS_ID = "ID";

        /// <summary>
        /// 单位编码
        /// </summary>
        public const string AS_CODE = "CODE";

        /// <summary>
        /// 申请类型
        /// </summary>
        public const string AS_APPLYKIND = "APPLYKIND";

        /// <summary>
        /// 任务ID
        /// </summary>
        public const string AS_TASKID = "TASKID";

        /// <summary>
        /// 期间
        /// </summary>
        public const string AS_PERIOD = "PERIOD";

        /// <summary>
        /// 是否应用
        /// </summary>
        public const string AS_ISAPPLIED = "ISAPPLIED";

        #endregion

        #region 主体流关联表
        /// <summary>
        /// Table that links subject flows. The name already includes the "SYS_" text. Its
        /// DATALINKID column holds a data-link id from the DataLinkDefine table.
        /// </summary>
        public const string TABLE_NAME_SubjectInfo = "SYS_SUBJECTINFO";
        /// <summary>
        /// DATALINKID
        /// </summary>
        public const string SI_DATALINKID = "DATALINKID";
        /// <summary>
        /// LINKFIELDS
        /// </summary>
        public const string SI_LINKFIELDS = "LINKFIELDS";
        #endregion

        /// <summary>
        /// 任务级联
        /// </summary>
        public const string Seq_TaskDepend = "SEQ_SYS_TASKDEPENDENCE";
        /// <summary>
        ///表名
        /// </summary>
        public const string TABLE_NAME_TaskDepend = "TASKDEPENDENCE";
        /// <summary>
        ///任务
        /// </summary>
        public const string DTS_TASK = "DTS_TASK";
        /// <summary>
        ///功能类型
        /// </summary>
        public const string DTS_FUNTYPE = "DTS_FUNTYPE";
        /// <summary>
        ///数据
        /// </summary>
        public const string DTS_DATA = "DTS_DATA";

        ///<summary>
        ///判断重复记录提示按钮配置
        ///</summary>
        /// <summary>
        /// 表名称
        /// </summary>
        public const string TABLE_NAME_ButtonConfig = "ButtonConfig";
        /// <summary>
        ///CaltaFen.ROL.DefinitionImpl.MD_TaskDepend
        /// </summary>
        public const string BC_MODULE = "BC_MODULE";
        /// <summary>
        /// Column of the ButtonConfig table, stored next to BC_MODULE.
        /// </summary>
        public const string BC_BUTTONNAME = "BC_BUTTONNAME";
        /// <summary>
        /// Column of the ButtonConfig table. It holds the keys for the button named in
        /// BC_BUTTONNAME.
        /// </summary>
        public const string BC_KEYS = "BC_KEYS";

        #region SYS_TASKLINK
        /// <summary>
        /// 任务联动
        /// </summary>
        public const string Seq_TaskLink = "SEQ_SYS_TaskLink";
        /// <summary>
        /// 任务联动
        /// </summary>
        public const string TABLE_NAME_TaskLink = "TaskLink";
        /// <summary>
        /// 主键
        /// </summary>
        public const string TR_ID = "TR_ID";
        /// <summary>
        /// 编码
        /// </summary>
        public const string TR_CODE = "TR_CODE";
        /// <summary>
        /// 源任务ID	 
        /// </summary>
        public const string TR_STASKID = "TR_STASKID";
        /// <summary>
        /// 目标任务ID
        /// </summary>
        public const string TR_TTASKID = "TR_TTASKID";
        /// <summary>
        /// 源数据区域
        /// </summary>
        public const string TR_SDACODE = "TR_SDACODE";
        /// <summary>
        /// 目标数据区域
        /// </summary>
        public const string TR_TDACODE = "TR_TDACODE";
        /// <summary>
        /// 期间偏移量
        /// </summary>
        public const string TR_PRRIODOFFISET = "TR_PRRIODOFFISET";
        /// <summary>
        /// 源条件
        /// </summary>
        public const string TR_CFORMULA = "TR_CFORMULA";
        /// <summary>
        /// 目标条件
        /// </summary>
        public const string TR_TFORMULA = "TR_TFORMULA";
        /// <summary>
        /// 服务器编码
        /// </summary>
        public const string TR_ServerCode = "ServerCode";
        /// <summary>
        /// 同步时间
        /// </summary>
        public const string TR_UpdateTime = "UpdateTime";
        /// <summary>
        /// 联动方向
        /// </summary>
        public const string TR_LINKPERIOD = "TR_LINKPERIOD";
        /// <summary>
        /// 注释
        /// </summary>
        public const string TR_DESC = "TR_DESC";
        /// <summary>
        /// 邮箱服务器
        /// </summary>
        public const string TABLE_NAME_MailServers = "MAILSERVERS";
        /// <summary>
        /// 主键
        /// </summary>
        public const string MS_ID = "ID";
        /// <summary>
        /// 服务器名称
        /// </summary>
        public const string MS_SERVERNAME = "SERVERNAME";
        /// <summary>
        /// 服务器端口
        /// </summary>
        public const string MS_SERVERPORT = "SERVERPORT";
        /// <summary>
        /// 发件人姓名
        /// </summary>
        public const string MS_NAME = "NAME";
        /// <summary>
        /// 发件人口令
        /// </summary>
        public const string MS_PASSWORD = "PASSWORD";
        /// <summary>
        /// 发件人邮箱
        /// </summary>
        public const string MS_MAILTITLE = "MAILADDRESS";
        /// <summary>
        /// 启用
        /// </summary>
        public const string MS_TEMPLATE = "TEMPLATE";
        #endregion
        #region SYS_RETRIEVEPWS

        /// <summary>
        ///找回密码 Seq
        /// </summary>
        public const string Seq_Retrievepws = "SEQ_SYS_RETRIEVEPWS";
        /// <summary>
        /// 找回密码
        /// </summary>
        public const string TABLE_NAME_Retrievepws = "RETRIEVEPWS";
        /// <summary>
        /// 主键
        /// </summary>
        public const string RPW_ID = "RETRIEVEID";
        /// <summary>
        /// 验证码
        /// </summary>
        public const string RPW_CODE = "RETRIEVEVALIDCODE";
        /// <summary>
        /// 用户名
        /// </summary>
        public const string RPW_NAME = "RETRIEVEUSERNAME";
        /// <summary>
        /// 生成时间
        /// </summary>
        public const string RPW_TIME = "RETRIEVEPOSTTIME";
        #endregion SYS_RETRIEVEPWS

        //任务拆分方案 Table_Name_SplitScheme,Seq_SplitScheme,SSE_ID,SSE_TITLE,SSE_OPTIONS,SSE_TASK
        #region  任务拆分方案
        public const string Table_Name_SplitScheme = "SplitScheme";//任务拆分方案表
        //        T_SYS_SplitScheme 
        //任务拆分方案 序列
        public const string Seq_SplitScheme = "SEQ_SYS_SplitScheme";

        /// <summary>
        /// 任务拆分方案
        /// </summary>
        public const string SSE_ID = "SSE_ID";//任务拆分方案 主键

        /// <summary>
        /// 任务拆分方案
        /// </summary>
        public const string SSE_TITLE = "SSE_TITLE";//任务拆分方案 题头

        /// <summary>
        /// 任务拆分方案
        /// </summary>
        public const string SSE_OPTIONS = "SSE_OPTIONS";//任务拆分方案 配置选项

        /// <summary>
        /// 任务拆分方案
        /// </summary>
        public const string SSE_TASK = "SSE_TASK";//任务拆分方案 拆分的任务

        #endregion

        #region 登录页模板设置

        /// <summary>
        /// Login page template table. The name has no "SYS_" text, while its sequence,
        /// Seq_LoginTemplate, does. Any code that builds one name from the other has to allow for
        /// this difference.
        /// </summary>
        public const string Table_Name_LoginTemplate = "LoginTemplate";//登录页模板设置表

        /// <summary>
        /// 登录页模板 序列
        /// </summary>
        public const string Seq_LoginTemplate = "SEQ_SYS_LoginTemplate";

        /// <summary>
        /// 登录页模板
        /// </summary>
        public const string SLT_ID = "SLT_ID";//登录页模板 主键

        /// <summary>
        /// 登录页模板
        /// </summary>
        public const string SLT_NAME = "SLT_NAME";//登录页模板 名称

        /// <summary>
        /// 登录页模板
        /// </summary>
        public const string SLT_DATA = "SLT_DATA";//登录页模板 数据

        /// <summary>
        /// 登录页模板
        /// </summary>
        public const string SLT_TYPE = "SLT_TYPE";//登录页模板 类型

        /// <summary>
        /// 登录页模板
        /// </summary>
        public const string SLT_VERSION = "SLT_VERSION";//登录页模板 版本

        /// <summary>
        /// 登录页模板
        /// </summary>
        public const string SLT_ISCURRENT = "SLT_ISCURRENT";//登录页模板 是否为当前

        /// <summary>
        /// 登录页模板
        /// </summary>
        public const string SLT_ISDEFAULT = "SLT_ISDEFAULT";//登录页模板 是否为默认模版

        /// <summary>
        /// 登录页模板
        /// </summary>
        public const string SLT_DIRECTORY = "SLT_DIRECTORY";//登录页模板 模板根目录
        #endregion

        #region 数据多版本常量

        /// <summary>
        /// 数据多版本触发器名称
        /// </summary>
        public const string DATA_MULTI_VER_TRI_NAME = "TRIG_SYS_DATAVERSION";

        /// <summary>
        /// 数据版本表名称(LZYL_DATA)
        /// </summary>
        public const string Table_Name_Dataversion = "SYS_DATAVERSION";

        /// <summary>
        /// 数据多版本Seq
        /// </summary>
        public const string Seq_DATA_MULTI_VER = "SEQ_DATAMULTIVERSION";

        /// <summary>
        /// 版本Id
        /// </summary>
        public const string Version_Id = "VERSION_ID";

        /// <summary>
        /// 任务Id
        /// </summary>
        public const string Task_Id = "TASK_ID";

        /// <summary>
        /// 数据区域代码
        /// </summary>
        public const string DataArea_Code = "DATA_AREA_CODE";

        /// <summary>
        /// 主体实体主键值清单
        /// </summary>
        public const string Master_Keys = "MASTET_KEYS";

        /// <summary>
        /// 主体实体期间
        /// </summary>
        public const string Version_Index = "VERSION_INDEX";

        /// <summary>
        /// 版本时间
        /// </summary>
        public const string Version_Time = "VERSION_TIME";

        /// <summary>
        /// 版本题头
        /// </summary>
        public const string Version_Title = "VERSION_TITLE";


        /// <summary>
        /// 序里化数据版本表记录时间
        /// </summary>
        public const string Update_Time = "UPDATETIME";

        /// <summary>
        /// 保存数据版本表记录时出错提示
        /// </summary>
        public const string Error_On_Saving_Data_Version_Data = "保存数据版本表记录时出错，\r\n出错信息为：";

        #endregion

        #region 固定表行级定期增量数据
        /// <summary>
        /// 固定表行增量触发器名称
        /// </summary>
        public const string FIXED_DATA_TRI_NAME = "TRIG_SYS_FIXEDDATAINCREMENT";

        /// <summary>
        /// 固定表行多版本增量表（lzyl_param)
        /// </summary>
        public const string Table_Name_FIXED_DATA_INCREMENT = "SYS_FIXEDDATAINCREMENT";

        /// <summary>
        /// 隶属表单ID
        /// </summary>
        public const string Form_Id = "FORM_ID";

        /// <summary>
        /// 数据映射ID
        /// </summary>
        public const string Data_Link_Id = "DATALINK_ID";

        /// <summary>
        /// 维度值
        /// </summary>
        public const string Dimension_Data = "DIMENSION_DATA";

        /// <summary>
        /// 原始内容
        /// </summary>
        public const string Original_Data = "ORIGINAL_DATA";

        /// <summary>
        /// 描述
        /// </summary>
        public const string Desc_Data = "DESC_DATA";

        /// <summary>
        /// 产生数据的版本ID
        /// </summary>
        public const string Data_From_VerId = "DATA_FROM_VERID";

        /// <summary>
        /// 固定表保存行级数据版本记录时出错
        /// </summary>
        public const string Error_On_Saving_Fixed_Table_Increment_Data = "保存固定表增量记录时出错，\r\n出错信息为：";

        #endregion

        #region 浮动表增量类常量
        /// <summary>
        /// 浮动行增量记录触发器名称
        /// </summary>
        public const string FLOAT_DATA_TRI_NAME = "TRIG_SYS_FLOATDATAINCREMENT";

        /// <summary>
        /// 浮动行增量记录表 （lzyl_param)
        /// </summary>
        public const string Table_Name_FLOAT_DATA_INCREMENT = "SYS_FLOATDATAINCREMENT";

        /// <summary>
        /// 数据区域定义ID
        /// </summary>
        public const string Data_Region_Id = "DATAREGION_ID";

        /// <summary>
        /// 行主键
        /// </summary>
        public const string Row_Keys = "ROW_KEYS";

        /// <summary>
        /// 操作类型
        /// </summary>
        public const string Operate_Type = "OPERATE_TYPE";

        /// <summary>
        /// 浮动表保存行级数据版本记录时出错
        /// </summary>
        public const string Error_On_Saving_Float_Data_Increment_Data = "保存浮动表增量记录时出错，\r\n出错信息为：";

        #endregion

        #region FieldMapping表常量
        /// <summary>
        /// FieldMapping序列名
        /// </summary>
        public const string FieldMapping_SEQ_Name = "SEQ_FIELDMAPPING";

        /// <summary>
        /// FieldMappingGroup序列名
        /// </summary>
        public const string FieldMappingGroup_SEQ_Name = "SEQ_FIELDMAPPINGGROUP";

        /// <summary>
        /// FieldMapping表名
        /// </summary>
        public const string TableName_FieldMapping = "FieldMapping";

        /// <summary>
        /// FieldMapping字段ID
        /// </summary>
        public const string FMP_ID = "ID";

        /// <summary>
        /// 当前任务 Code
        /// </summary>
        public const string FMP_CurTaskCode = "FMP_CURTASKCODE";

        /// <summary>
        /// 当前类型 Code
        /// </summary>
        public const string FMP_CurTableCode = "FMP_CURTABLECODE";

        /// <summary>
        /// 当前字段 Code
        /// </summary>
        public const string FMP_CurFieldCode = "FMP_CURFIELDCODE";

        /// <summary>
        /// 隶属表ID Code
        /// </summary>
        public const string FMP_CurFormCode = "FMP_CURFORMCODE";

        /// <summary>
        /// 出口任务 Code
        /// </summary>
        public const string FMP_TarTaskCode = "FMP_TARTASKCODE";

        /// <summary>
        /// 目的类型 Code
        /// </summary>
        public const string FMP_TarTableCode = "FMP_TARTABLECODE";

        /// <summary>
        /// 目的字段 Code
        /// </summary>
        public const string FMP_TarFieldCode = "FMP_TARFIELDCODE";

        /// <summary>
        /// 目的ID Code
        /// </summary>
        public const string FMP_TarFormCode = "FMP_TARFORMCODE";

        /// <summary>
        /// 映射策略
        /// </summary>
        public const string FMP_MapStrategy = "FMP_MAPSTRATEGY";

        /// <summary>
        /// 分组编码标识
        /// </summary>
        public const string FMP_LinkGroupID = "FMP_LINKGROUPID";

        #endregion

        #region HistoryDWMapping表常量

        /// <summary>
        /// 历史单位对应关系表TableName
        /// </summary>
        public const string TableName_HistoryDWMapping = "HistoryDWMapping";

        /// <summary>
        /// 历史单位对应关系表Sequence
        /// </summary>
        public const string HistoryDWMapping_SEQ_Name = "SEQ_HISTORYDWMAPPING";

        /// <summary>
        /// ID
        /// </summary>
        public const string HDW_ID = "ID";

        /// <summary>
        /// 当前任务Code
        /// </summary>
        public const string HDW_CurTaskCode = "HDW_CURTASKCODE";

        /// <summary>
        /// 当前单位
        /// </summary>
        public const string HDW_CurDW = "HDW_CURDW";

        /// <summary>
        /// 转储任务
        /// </summary>
        public const string HDW_TarTaskCode = "HDW_TARTASKCODE";

        /// <summary>
        /// 转储单位
        /// </summary>
        public const string HDW_TarDW = "HDW_TARDW";
        #endregion

        #region 各年特定期间可写期间段常量

        /// <summary>
        /// 表名
        /// </summary>
        public const string Table_Name_TASKPERIODDURATION = "TASKPERIODDURATION";

        /// <summary>
        /// 任务Id
        /// </summary>
        public const string TPD_Task_Id = "TASK_ID";

        /// <summary>
        /// 期间代码
        /// </summary>
        public const string TPD_Period_Code = "PERIOD_CODE";

        /// <summary>
        /// 起期时间
        /// </summary>
        public const string TPD_Start_Date = "START_DATE";

        /// <summary>
        /// 止结期
        /// </summary>
        public const string TPD_End_Date = "END_DATE";

        /// <summary>
        /// 可写类型
        /// </summary>
        public const string TPD_Write_Type = "WRITE_TYPE";

        /// <summary>
        /// 可写起期日期
        /// </summary>
        public const string TPD_Write_Start_Date = "WRITE_START_DATE";

        /// <summary>
        /// 可写止结日期
        /// </summary>
        public const string TPD_Write_End_Date = "WRITE_END_DATE";

        /// <summary>
        /// 服务器编码
        /// </summary>
        public const string TPD_SERVER_CODE = "SERVERCODE";

        /// <summary>
        /// 更新事件
        /// </summary>
        public const string TPD_UPDATE_TIME = "UPDATETIME";

        #endregion

        #region task表扩展属性表常量
        /// <summary>
        /// 任务扩展属性表
        /// </summary>
        public const string Table_Name_TASKEXPANDDEFINE = "TASKEXPANDDEFINE";

        /// <summary>
        /// 任务Id
        /// </summary>
        public const string TED_Task_Id = "TED_TASKID";

        /// <summary>
        /// 文件后缀
        /// </summary>
        public const string TED_Task_FileFix = "TED_TASKFILEFIX";

        /// <summary>
        /// 文件方案编码
        /// </summary>
        public const string TED_Task_Sign = "TED_TASKSIGN";

        /// <summary>
        /// 参数版本
        /// </summary>
        public const string TED_PARA_Version = "TED_PARAVERSION";

        /// <summary>
        /// 任务分割份数
        /// </summary>
        public const string TED_Split_Count = "TED_SPLITCOUNT";

        /// <summary>
        /// 工具版本
        /// </summary>
        public const string TED_ToolVerion = "TED_TOOLVERSION";

        /// <summary>
        /// 期间数据结构说明
        /// </summary>
        public const string TED_Period_Struct = "TED_PERIODSTRUCT";

        /// <summary>
        /// 可操作期间范围类型
        /// </summary>
        public const string TED_Period_Type = "TED_PERIODTYPE";

        /// <summary>
        /// 即时通数据
        /// </summary>
        public const string TED_TaltalixData = "TED_JIODATA";

        /// <summary>
        /// 扩展属性数据
        /// </summary>
        public const string TED_Data = "TED_DATA";

        /// <summary>
        /// 服务器编码
        /// </summary>
        public const string TED_ServerCode = "SERVERCODE";

        /// <summary>
        /// 更新时间
        /// </summary>
        public const string TED_UpdateTime = "UPDATETIME";

        /// <summary>
        /// 公式脚本表
        /// </summary>
        public const string Table_Name_FORMULASCRIPTDEFINE = "FORMULASCRIPTDEFINE";

        /// <summary>
        /// 任务ID
        /// </summary>
        public const string FSD_Task_Id = "FSD_TASKID";

        /// <summary>
        /// 脚本数据
        /// </summary>
        public const string FSD_Script = "FSD_SCRIPT";
        #endregion

        #region SYS_LISTGROUP表 列表分组
        /// <summary>
        /// 列表分组表
        /// </summary>
        public const string TableName_SYS_ENTITYGROUP = "SYS_ENTITYGROUP";

        /// <summary>
        /// 列表分组主键
        /// </summary>
        public const string SYS_ENTITYGROUP_GID = "GID";

        /// <summary>
        /// 列表分组名称
        /// </summary>
        public const string SYS_ENTITYGROUP_GNAME = "GNAME";

        /// <summary>
        /// 说明
        /// </summary>
        public const string SYS_ENTITYGROUP_GDESCRIPTION = "GDESCRIPTION";

        /// <summary>
        /// 父分类
        /// </summary>
        public const string SYS_ENTITYGROUP_PARENTID = "PARENTID";

        /// <summary>
        /// 是否自动生成
        /// </summary>
        public const string SYS_ENTITYGROUP_ISAUTO = "ISAUTO";

        /// <summary>
        /// 过滤表达式 仅对自动生成有效
        /// </summary>
        public const string SYS_ENTITYGROUP_FILTEREXP = "FILTEREXP";

        /// <summary>
        /// 单位列表表名 名称以_ViewData结尾
        /// </summary>
        public const string SYS_ENTITYGROUP_ENTITYTABLE = "ENTITYTABLE";

        /// <summary>
        /// 单位浏览器
        /// </summary>
        public const string SYS_ENTITYGROUP_ENTITYVIEW = "ENTITYVIEW";

        /// <summary>
        /// 列表分组所属服务器Code
        /// </summary>
        public const string SYS_ENTITYGROUP_SERVERCODE = "SERVERCODE";

        /// <summary>
        /// 列表分组同步时间
        /// </summary>
        public const string SYS_ENTITYGROUP_UPDATETIME = "UPDATETIME";

        /// <summary>
        /// 列表分组排序
        /// </summary>
        public const string SYS_ENTITYGROUP_GORDER = "GORDER";

        /// <summary>
        /// 列表分组单位关系表
        /// </summary>
        public const string TableName_SYS_ENTITYGROUPLINK = "SYS_ENTITYGROUPLINK";

        /// <summary>
        /// 列表分组编码
        /// </summary>
        public const string SYS_ENTITYGROUPLINK_GROUPID = "GROUPID";

        /// <summary>
        /// 列表分组关系表主键
        /// </summary>
        public const string SYS_ENTITYGROUPLINK_ENTITYKEY = "ENTITYKEY";

        /// <summary>
        /// 列表分组关系表同步时间
        /// </summary>
        public const string SYS_ENTITYGROUPLINK_UPDATETIME = "UPDATETIME";

        /// <summary>
        /// 列表分组序列
        /// </summary>
        public const string SEQ_SYS_ENTITYGROUP = "SEQ_SYS_ENTITYGROUP";

        #endregion
        #region  DW单位表表常量
        /// <summary>
        /// 单位表表名
        /// </summary>
        public const string Table_Name_DW = "DW";

        /// <summary>
        /// 主键，一个单位的主键
        /// </summary>
        public const string DW_DWZDM = "DWZDM";

        /// <summary>
        /// 单位代码
        /// </summary>
        public const string DW_DWDM = "DWDM";

        /// <summary>
        /// 单位类型
        /// </summary>
        public const string DW_DWLX = "DWLX";

        /// <summary>
        /// 单位名称
        /// </summary>
        public const string DW_DWMC = "DWMC";

        /// <summary>
        /// 上级单位，自引用，外键
        /// </summary>
        public const string DW_SJDW = "SJDW";

        /// <summary>
        /// 使用状况,M9
        /// </summary>
        public const string DW_SYYW = "SYYW";

        /// <summary>
        /// 排序序号
        /// </summary>
        public const string DW_DWSX = "DWSX";

        #endregion
        #region DICT_SYNC_STATUS表常量
        /// <summary>
        /// 表名，DICT_SYNC_STATUS
        /// </summary>
        public const string Table_Name_Dict_Sync_Status = "DICT_SYNC_STATUS";

        /// <summary>
        /// ID
        /// </summary>
        public const string DSS_ID = "DSS_ID";

        /// <summary>
        /// FORM_ID
        /// </summary>
        public const string DSS_TABLE_CODE = "DSS_TABLE_CODE";

        /// <summary>
        /// DSS_SYNCED
        /// </summary>
        public const string DSS_SYNCED = "DSS_SYNCED";

        /// <summary>
        /// 伪表名，代表所有同步表
        /// </summary>
        public const string CONST_SYNC_ALL = "PUBLISH_SYNC_ALL";

        #endregion

        #region 单位检查方案
        /// <summary>
        /// 单位检查方案表名
        /// </summary>
        public const string TABLE_NAME_EntityCheckUpScheme = "EntityCheckUpScheme";
        /// <summary>
        /// 方案名称
        /// </summary>
        public const string ECS_TITLE = "ECS_TITLE";
        /// <summary>
        /// 数据任务
        /// </summary>
        public const string ECS_TASK = "ECS_TASK";
        /// <summary>
        /// 数据期间
        /// </summary>
        public const string ECS_PERIOD = "ECS_PERIOD";
        /// <summary>
        /// 该任务对应上年的单位检查结果表名
        /// </summary>
        public const string ECS_TABLENAME = "ECS_TABLENAME";
        /// <summary>
        /// 检查任务
        /// </summary>
        public const string ECS_CHECKTASK = "ECS_CHECKTASK";
        /// <summary>
        /// 单位检查结果表名
        /// </summary>
        public const string ECS_CHECKTABLENAME = "ECS_CHECKTABLENAME";
        /// <summary>
        /// 隶属年度
        /// </summary>
        public const string ECS_SNDM = "ECS_SNDM";
        /// <summary>
        /// 小编码方案
        /// </summary>
        public const string ECS_XBYS = "ECS_XBYS";
        /// <summary>
        /// 小编码对应表
        /// </summary>
        public const string ECS_XBYSTABLENAME = "ECS_XBYSTABLENAME";
        /// <summary>
        /// 街史沿用表
        /// </summary>
        public const string ECS_JSYYTABLENAME = "ECS_JSYYTABLENAME";
        #endregion
        #region 单位检查公共数据
        /// <summary>
        /// 单位检查公共数据表名
        /// </summary>
        public const string TABLE_NAME_EntityCheckUpPublic = "EntityCheckUpPublic";
        /// <summary>
        /// 任务
        /// </summary>
        public const string ECP_TASK = "ECP_TASK";
        /// <summary>
        /// 检查结果表
        /// </summary>
        public const string ECP_TABLENAME = "ECP_TABLENAME";
        /// <summary>
        /// 隶属年度
        /// </summary>
        public const string ECP_SNDM = "ECP_SNDM";
        /// <summary>
        /// 小编码方案
        /// </summary>
        public const string ECP_XBYS = "ECP_XBYS";
        /// <summary>
        /// 小编码对应表
        /// </summary>
        public const string ECP_XBYSTABLENAME = "ECP_XBYSTABLENAME";
        /// <summary>
        /// 街史沿用对应表
        /// </summary>
        public const string ECP_JSYYTABLENAME = "ECP_JSYYTABLENAME";
        #endregion
        #region 单位检查记录表
        /// <summary>
        /// 单位检查记录表名
        /// </summary>
        public const string TABLE_NAME_EntityCheckUpRecord = "EntityCheckUp";
        /// <summary>
        /// 单位检查的任务ID
        /// </summary>
        public const string ECU_TASK = "ECU_TASKID";
        /// <summary>
        /// 单位检查的任务期间
        /// </summary>
        public const string ECU_PERIOD = "ECU_PERIOD";
        /// <summary>
        /// 单位代码
        /// </summary>
        public const string ECU_DWZDM = "ECU_DWZDM";
        /// <summary>
        /// 单位名称
        /// </summary>
        public const string ECU_DWMC = "ECU_DWMC";
        /// <summary>
        /// 街史沿用
        /// </summary>
        public const string ECU_JSYS = "ECU_JSYS";
        #endregion 单位检查记录表

        #region 业务对象配置表
        /// <summary>
        /// 业务对象配置表
        /// </summary>
        public const string TABLE_NAME_BUSINESS_CONFIG = "BUSINESS_CONFIG";
        /// <summary>
        /// 业务对象配置表-主键-CFG_ID
        /// </summary>
        public const string CFG_ID = "CFG_ID";
        /// <summary>
        /// 业务对象配置表-任务-CFG_TASKID
        /// </summary>
        public const string CFG_TASK_ID = "CFG_TASKID";
        /// <summary>
        /// 业务对象配置表-配置项-CFG_CONFIGKEY
        /// </summary>
        public const string CFG_CONFIGKEY = "CFG_CONFIGKEY";
        /// <summary>
        /// 业务对象配置表-配置项描述-CFG_DESC
        /// </summary>
        public const string CFG_DESC = "CFG_DESC";
        /// <summary>
        /// 业务对象配置表-配置-CFG_CONFIG
        /// </summary>
        public const string CFG_CONFIG = "CFG_CONFIG";
        /// <summary>
        /// 业务对象配置表-配置分类-【工作进度与状态;检查封存;首页-工作任务;导航-填报工作】-CFG_CATEGORY
        /// </summary>
        public const string CFG_CATEGORY = "CFG_CATEGORY";
        /// <summary>
        /// 业务对象配置序列-SEQ_BUSINESS_CONFIG
        /// </summary>
        public const string SEQ_BUSINESS_CONFIG = "SEQ_BUSINESS_CONFIG";
        #endregion

        #region 浮动单元行分组常量
        /// <summary>
        /// 浮动单元行分组-表
        /// </summary>
        public const string TABLE_NAME_FloatRegionGroup = "FloatRegionGroup";
        /// <summary>
        /// 浮动单元行分组-序列
        /// </summary>
        public const string SEQ_FloatRegionGroup = "SEQ_FloatRegionGroup";
        /// <summary>
        /// 浮动单元行分组-列-主键
        /// </summary>
        public const string FRG_ID = "FRG_ID";
        /// <summary>
        /// 浮动单元行分组-列-题头
        /// </summary>
        public const string FRG_Title = "FRG_Title";
        /// <summary>
        /// 浮动单元行分组-列-任务
        /// </summary>
        public const string FRG_TaskId = "FRG_TaskId";
        #endregion

        #region 浮动单元行选择方案常量
        /// <summary>
        /// 浮动单元行选择方案－表
        /// </summary>
        public const string TABLE_NAME_FloatRegionScheme = "FloatRegionScheme";
        /// <summary>
        /// 浮动单元行选择方案-序列
        /// </summary>
        public const string SEQ_FloatRegionScheme = "SEQ_FloatRegionScheme";
        /// <summary>
        /// 浮动单元行选择方案-列-主键
        /// </summary>
        public const string FRS_ID = "FRS_ID";
        /// <summary>
        /// 浮动单元行选择方案-列-题头
        /// </summary>
        public const string FRS_Title = "FRS_Title";
        /// <summary>
        /// 浮动单元行选择方案-列-任务
        /// </summary>
        public const string FRS_TaskId = "FRS_TaskId";
        #endregion
        #region 浮动单元行选择设置常量
        /// <summary>
        /// 浮动单元行选择设置-表
        /// </summary>
        public const string TABLE_NAME_FloatRegionSetting = "FloatRegionSetting";
        /// <summary>
        /// 浮动单元行选择设置-列-主键
        /// </summary>
        public const string FRT_ID = "FRT_ID";
        /// <summary>
        /// 浮动单元行选择设置-列-方案标识
        /// </summary>
        public const string FRT_SchemeID = "FRT_SchemeID";
        /// <summary>
        /// 浮动单元行选择设置-列-汇总字段
        /// </summary>
        public const string FRT_GatherFields = "FRT_GatherFields";
        /// <summary>
        /// 浮动单元行选择设置-列-汇总条件
        /// </summary>
        public const string FRT_GatherSetting = "FRT_GatherSetting";
        /// <summary>
        /// 浮动单元行选择设置-列-行筛选条件
        /// </summary>
        public const string FRT_FilterCondition = "FRT_FilterCondition";
        /// <summary>
        /// 浮动单元行选择设置-列-显示汇总条数
        /// </summary>
        public const string FRT_ShowGatherNumber = "FRT_ShowGatherNumber";
        /// <summary>
        /// 浮动单元行选择设置-列-是否为分组设置
        /// </summary>
        public const string FRT_IsGroupSetting = "FRT_IsGroupSetting";
        #endregion
        #region 浮动单元行选择与表单单元关系
        /// <summary>
        /// 浮动单元行选择与表单单元关系-表
        /// </summary>
        public const string TABLE_NAME_RegionGroupLink = "RegionGroupLink";
        /// <summary>
        /// 浮动单元行选择与表单单元关系-列-单元定义ID
        /// </summary>
        public const string RGL_RegionID = "RGL_RegionID";
        /// <summary>
        /// 浮动单元行选择与表单单元关系-列-浮动单元行选择ID
        /// </summary>
        public const string RGL_GroupID = "RGL_GroupID";
        #endregion

        #region 服务日志
        /// <summary>
        /// 服务日志 SEQ_NAME
        /// </summary>
        public const string SEQ_WebserviceLog = "SEQ_WebsreviceLog";
        #endregion

        #region 检查日志
        /// <summary>
        /// 检查日志 SEQ_NAME
        /// </summary>
        public const string SEQ_CheckLog= "SEQ_CheckLog";
        #endregion

        /// <summary>
        /// 服务器编码
        /// </summary>
        public static readonly string ROLES_SERVERCODE = "SERVERCODE";
    }  
}
