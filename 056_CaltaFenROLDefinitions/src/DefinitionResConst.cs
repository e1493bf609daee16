namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 错误描述常量
    /// 主要包括指标、指标分组、存储表、视图、表单、表单分组、
    /// 数据域、数据链接等的错误描述
    /// </summary>
    public partial class DefinitionResConst
    {
        #region 错误描述常量定义
        /// <summary>
        /// 指标小数位长度必须小于指标长度
        /// 
        /// !!! 对应指标检查
        /// </summary>
        public const string ER_FD_DotLenLessThenSize = "指标小数位长度必须小于指标长度";

        /// <summary>
        /// 默认值不匹配数据类型
        /// 
        /// !!! 对应指标检查
        /// </summary>
        public const string ER_FD_DefValueMatchDataType = "指标的默认值不符合其数据类型";

        /// <summary>
        /// 最大值限定类型的指标，默认值必须小于最大值
        /// 
        /// !!! 对应指标检查
        /// </summary>
        public const string ER_FD_DefValueMinRestrict = "指标的默认值必须小于{0}";


        /// <summary>
        /// 使用的数据类型在当前版本下无法支持
        /// 
        /// !!! 对应指标检查
        /// </summary>
        public const string ER_FD_NotSupportedType = "不支持的数据类型";


        /// <summary>
        /// 指标没有存储表id
        /// 
        /// !!! 对应指标检查
        /// </summary>
        public const string ER_FD_TableIdEmpty = "存储表id不能为空";


        /// <summary>
        /// 指标引用id不存在
        /// 
        /// !!! 对应指标检查
        /// </summary>
        public const string ER_FD_ReferFieldNotExists = "指标引用id不存在";

        /// <summary>
        /// 指标引用id存在但是与当前类型不符合
        /// 
        /// !!! 对应指标检查
        /// </summary>
        public const string ER_FD_ReferFieldNotSameType = "引用的指标数据类型信息与当前指标不符";

        /// <summary>
        /// 要求被引用指标的全局唯一性和引用指标一致
        /// 
        /// !!! 对应指标检查
        /// </summary>
        public const string ER_FD_ReferFieldGlobalUnique = "引用的指标全局唯一";

        /// <summary>
        /// 定义相同编码的指标
        /// 
        /// !!! 对应指标检查
        /// </summary>
        public const string ER_FD_SameCodeExists = "相同编码的指标已经存在";

        /// <summary>
        /// 指标主键
        /// </summary>
        public const string FieldDefineId = "指标id";

        /// <summary>
        /// 指标标题
        /// </summary>
        public const string FieldDefineTitle = "标题";

        /// <summary>
        /// 指标顺序
        /// </summary>
        public const string FieldDefineOrder = "顺序";

        /// <summary>
        /// 指标代码
        /// </summary>
        public const string FieldDefineCode = "指标代码";

        /// <summary>
        /// 指标描述
        /// </summary>
        public const string FieldDefineDescription = "指标描述";

        /// <summary>
        /// 指标数据类型
        /// </summary>
        public const string FieldDefineType = "指标数据类型";

        /// <summary>
        /// 指标长度
        /// </summary>
        public const string FieldDefineLen = "指标长度";

        /// <summary>
        /// 指标精度
        /// </summary>
        public const string FieldDefinePrecision = "指标精度";

        /// <summary>
        /// 是否可以为空
        /// </summary>
        public const string FieldDefineNullable = "是否可以为空";

        /// <summary>
        /// 文字类型是否固定长度
        /// </summary>
        public const string FieldDefineFixedSize = "文字类型是否固定长度";

        /// <summary>
        /// 该列的值是否全表唯一
        /// </summary>
        public const string FieldDefineGlobalUnique = "该列的值是否全表唯一";

        /// <summary>
        /// 是否为临时计算列
        /// </summary>
        public const string FieldDefineIsTemporary = "是否为临时计算列";

        /// <summary>
        /// 是金额数据
        /// </summary>
        public const string FieldDefineIsMoneyMeasure = "是金额数据";

        /// <summary>
        /// 发布以后是否有修改
        /// </summary>
        public const string FieldDefineNeedSynchronize = "发布以后是否有修改";

        /// <summary>
        /// 小数部分位数
        /// </summary>
        public const string FieldDefineDotLen = "小数部分位数";

        /// <summary>
        /// 指标值类型
        /// </summary>
        public const string FieldDefineValueType = "指标值类型";

        /// <summary>
        /// 指标汇总类型
        /// </summary>
        public const string FieldDefineGatherType = "指标汇总类型";

        /// <summary>
        /// 指标显示格式
        /// </summary>
        public const string FieldDefineShowFormat = "指标显示格式";

        /// <summary>
        /// 指标默认值
        /// </summary>
        public const string FieldDefineDefaultValue = "指标默认值";

        /// <summary>
        /// 指标校验表达式
        /// </summary>
        public const string FieldDefineVerification = "指标校验表达式";

        /// <summary>
        /// 指标运算表达式
        /// </summary>
        public const string FieldDefineCalculation = "指标运算表达式";


        /// <summary>
        /// 指标所在存储表
        /// </summary>
        public const string FieldDefineOwnerTableID = "所在存储表";

        /// <summary>
        /// 引用指标
        /// </summary>
        public const string FieldDefineReferField = "引用指标";

        /// <summary>
        /// 所在存储表物理表名
        /// </summary>
        public const string FieldDefineTableName = "上次发布成功的表名";

        /// <summary>
        /// 所在存储表列物理名称
        /// </summary>
        public const string FieldDefineFieldName = "上次发布成功的字段名";

        /// <summary>
        /// 版本号
        /// </summary>
        public const string FieldDefineVersion = "版本号";
        #endregion

        #region 指标分组错误描述信息定义

        /// <summary>
        /// 父分组不能为空
        /// </summary>
        public const string ER_FG_ParentIdEmpty = "父分组不能为空";

        /// <summary>
        /// 指标分组设置形成环
        /// 
        /// !!! 对应指标检查
        /// </summary>
        public const string ER_FG_RoundRefer = "存在环链";

        /// <summary>
        /// 存在子节点时候不允许删除
        /// 
        /// !!! 对应指标检查
        /// </summary>
        public const string ER_FG_CannotDelWhenHasChild = "存在子分组时不允许删除";

        /// <summary>
        /// 指标分组主键
        /// </summary>
        public const string FieldGroupId = "指标分组id";

        /// <summary>
        /// 标题
        /// </summary>
        public const string FieldGroupTitle = "标题";

        /// <summary>
        /// 顺序
        /// </summary>
        public const string FieldGroupOrder = "顺序";

        /// <summary>
        /// 所属上级分组主键
        /// </summary>
        public const string FieldGroupParentID = "上级分组id";

        /// <summary>
        /// 描述信息
        /// </summary>
        public const string FieldGroupDescription = "描述信息";
        #endregion

        #region 表存储错误描述信息定义

        /// <summary>
        /// 指定ID的存储表不存在
        /// 
        /// !!! 对应存储表检查
        /// </summary>
        public const string ER_TD_NotExistsByID = "ID为{0}的存储表不存在";

        /// <summary>
        /// 无指标定义错误
        /// 每个存储表必须包含一个以上的指标
        /// 
        /// !!! 对应存储表检查
        /// </summary>
        public const string ER_TD_NoFieldExists = "ID为{0}的存储表所含任何字段信息为空";

        /// <summary>
        /// 定义相同编码的表
        /// 
        /// !!! 对应存储表检查
        /// </summary>
        public const string ER_TD_SameCodeExists = "相同编码的存储表已经存在";

        /// <summary>
        /// 业务主键指标为空
        /// 
        /// !!! 对应存储表检查
        /// </summary>
        public const string ER_TD_BizKeyFieldsIdEmpty = "业务主键不能为空";

        /// <summary>
        /// 存储表主键
        /// </summary>
        public const string TableDefineId = "存储表id";

        /// <summary>
        /// 存储表标题
        /// </summary>
        public const string TableDefineTitle = "标题";

        /// <summary>
        /// 存储表顺序
        /// </summary>
        public const string TableDefineOrder = "顺序";

        /// <summary>
        /// 存储表代码
        /// </summary>
        public const string TableDefineCode = "存储表代码";

        /// <summary>
        /// 存储表描述
        /// </summary>
        public const string TableDefineDescription = "描述信息";

        /// <summary>
        /// 存储表物理名称
        /// </summary>
        public const string TableDefineTableName = "上次发布后的表名";

        /// <summary>
        /// 存储表表内数据种类
        /// </summary>
        public const string TableDefineKind = "表内数据种类";

        /// <summary>
        /// 存储表是否分区存储
        /// </summary>
        public const string TableDefineUseDataAreas = "是否分区存储";

        /// <summary>
        /// 存储表所属的上级分组主键
        /// </summary>
        public const string TableDefineOwnerGroupID = "上级指标分组ID";

        /// <summary>
        /// 存储表汇总方式
        /// </summary>
        public const string TableDefineGatherType = "记录汇总方式";


        /// <summary>
        /// 存储表的子记录字段主键
        /// </summary>
        public const string TableDefineRowIDFieldID = "行标识字段";


        /// <summary>
        /// 存储表的期间值字段主键
        /// </summary>
        public const string TableDefinePeriodFieldID = "时期值字段";

        /// <summary>
        /// 存储表的业务主键字段主键
        /// </summary>
        public const string TableDefineBizKeyFieldsID = "业务主键字段";

         /// <summary>
        /// 存储表版本标记
        /// </summary>
        public const string TableDefineVersionFlag = "版本标记";

        /// <summary>
        /// 存储表发布后是否修改
        /// </summary>
        public const string TableDefineNeedSynchronize = "发布后是否已经修改";

        /// <summary>
        /// 存储表所属的上级指标分组主键不存在
        /// 
        /// !!! 对应存储表检查
        /// </summary>
        public const string ER_TD_OwnerGroupIDNotExists = "上级指标分组id不存在";

        /// <summary>
        /// 业务主键字段主键不存在
        /// 
        /// !!! 对应存储表检查
        /// </summary>
        public const string ER_TD_BizKeyFieldsIDNotExists = "业务主键字段id不存在";

        /// <summary>
        /// 业务主键规则不唯一
        /// 
        /// !!! 对应存储表检查
        /// </summary>
        public const string ER_TD_BizKeyFieldsNotGlobalUnique = "业务主键构成规则不唯一";

        /// <summary>
        /// 分区标识
        /// </summary>
        public const string DataAreaCode = "分区标识";

        /// <summary>
        /// 分区标题
        /// </summary>
        public const string DataAreaTitle = "标题";

        /// <summary>
        /// 分区描述
        /// </summary>
        public const string DataAreaDescription = "描述";

        /// <summary>
        /// 分区是否激活
        /// </summary>
        public const string DataAreaActive = "是否激活";

        /// <summary>
        /// 分区是否为临时表
        /// </summary>
        public const string DataAreaIsTemporary = "是否为临时空间";

        /// <summary>
        /// 分区是否需要保持表结构最新
        /// </summary>
        public const string DataAreaKeepSynchronized = "是否需要保持表结构最新";

        #endregion

        #region 实体视图错误描述信息定义

        /// <summary>
        /// 视图关联的存储表主键为空
        /// 
        /// !!! 对应视图检查
        /// </summary>
        public const string ER_EV_TableIdEmpty = "所对应存储表id不能为空";

        /// <summary>
        /// 视图关联的存储表不存在
        /// 
        /// !!! 对应视图检查
        /// </summary>
        public const string ER_EV_TableIdNotExists = "所对应存储表不存在";

        /// <summary>
        /// 标题字段主键不存在
        /// 
        /// !!! 对应视图检查
        /// </summary>
        public const string ER_EV_CaptionIdNotExists = "标题字段id不存在";

        /// <summary>
        /// 父指针字段主键不存在
        /// 
        /// !!! 对应视图检查
        /// </summary>
        public const string ER_EV_ParentPointerNotExists = "父节点指针字段ID不存在";

        /// <summary>
        /// 树形结构的代码字段主键不存在
        /// 
        /// !!! 对应视图检查
        /// </summary>
        public const string ER_EV_ParentPrefixCodeNotExists = "树形结构代码字段ID不存在";

        /// <summary>
        /// 视图主键
        /// </summary>
        public const string EntityViewId = "视图id";

        /// <summary>
        /// 视图标题
        /// </summary>
        public const string EntityViewTitle = "试图标题";

        /// <summary>
        /// 视图顺序
        /// </summary>
        public const string EntityViewOrder = "顺序";

        /// <summary>
        /// 实体视图所属存储表
        /// </summary>
        public const string EntityViewTableID = "实体所属存储表";

        /// <summary>
        /// 实体视图是否为默认实体或字典
        /// </summary>
        public const string EntityViewIsDefault = "实体所属存储表";

        /// <summary>
        /// 实体视图的显示标题字段
        /// </summary>
        public const string EntityViewCaptionFieldsID = "显示标题字段";

        /// <summary>
        /// 实体视图的父指针字段
        /// </summary>
        public const string EntityViewParentPointerFieldID = "父节点指针字段ID";

        /// <summary>
        /// 实体视图的树形结构代码字段
        /// </summary>
        public const string EntityViewParentPrefixCodeFieldID = "树形结构代码字段ID";

        /// <summary>
        /// 实体视图的排序字段列表
        /// </summary>
        public const string EntityViewSortFieldsList = "排序字段列表";

        /// <summary>
        /// 实体视图的默认过滤器
        /// </summary>
        public const string EntityViewRowFilterExpr = "记录过滤条件";

        /// <summary>
        /// 实体视图的缓存模式
        /// </summary>
        public const string EntityViewCacheMode = "缓存模式";

        /// <summary>
        /// 是否允许用户设置选择标记
        /// </summary>
        public const string EntityViewAllowUserSigns = "是否可以设置选择标记";

        #endregion

        #region 表单错误描述信息定义

        /// <summary>
        /// 定义表单编码相同
        /// </summary>
        public const string ER_FM_SameCodeExists = "相同编码的表单已经存在";
        /// <summary>
        /// 定义表单标题相同
        /// </summary>
        public const string ER_FM_SameTitleExists = "相同标题的表单已经存在";
        /// <summary>
        /// 表单不存在
        /// </summary>
        public const string ER_FM_FormNotExit = "表单不存在";

        /// <summary>
        /// 表单主键
        /// </summary>
        public const string FormDefineId = "表单主键";

        /// <summary>
        /// 表单标题
        /// </summary>
        public const string FormDefineTitle = "表单标题";

        /// <summary>
        /// 表单副标题
        /// </summary>
        public const string FormDefineSubTitle = "表单副标题";

        /// <summary>
        /// 表单顺序
        /// </summary>
        public const string FormDefineOrder = "表单顺序";

        /// <summary>
        /// 表单代码
        /// </summary>
        public const string FormDefineCode = "表单代码";

        /// <summary>
        /// 表单描述
        /// </summary>
        public const string FormDefineDescription = "表单描述";

        /// <summary>
        /// 表单编号
        /// </summary>
        public const string FormSerialNumber = "表单编号";

        /// <summary>
        /// 表单计量单位
        /// </summary>
        public const string FormMeasureUnit = "表单计量单位";

        /// <summary>
        /// 表单可用条件
        /// </summary>
        public const string FormActiveCondition = "表单可用条件";

        /// <summary>
        /// 表单填报指南
        /// </summary>
        public const string FormFillingGuide = "表单填报指南";

        /// <summary>
        /// 表单文本信息
        /// </summary>
        public const string FormTextData = "表单文本信息";

        /// <summary>
        /// 表单版本号
        /// </summary>
        public const string FormVersionFlag = "表单版本号";
        #endregion

        #region 表单分组错误描述信息定义
        
        /// <summary>
        /// 表单分组不存在
        /// </summary>
        public const string ER_FMGP_GroupNotExit = "表单分组不存在";

        /// <summary>
        /// 表单分组主键
        /// </summary>
        public const string FormGroupId = "表单分组主键";

        /// <summary>
        /// 表单分组编码
        /// </summary>
        public const string FormGroupCode = "表单分组编码";

        /// <summary>
        /// 表单分组标题
        /// </summary>
        public const string FormGroupTitle = "表单分组标题";

        /// <summary>
        /// 表单分组顺序
        /// </summary>
        public const string FormGroupOrder = "表单分组顺序";

        /// <summary>
        /// 表单分组所属上级分组主键
        /// </summary>
        public const string FormGroupParentID = "上级分组主键";

        /// <summary>
        /// 表单分组描述信息
        /// </summary>
        public const string FormGroupDescription = "表单分组描述信息";
        /// <summary>
        /// 表单分组的主键不能等于自身的父级主键
        /// </summary>
        public const string GroupIDNotEqualParentID = "表单分组的主键不能等于自身的父级主键";
     #endregion

        #region 表单与表单分组的链接

        /// <summary>
        /// 表单或者表单分组不存在
        /// </summary>
        public const string ER_FMGL_FormOrGroupNotExit = "表单或者分组不存在";
     #endregion
        #region 浮动区域

        /// <summary>
        /// 浮动数据区域之间交错或者嵌套
        /// </summary>
        public const string ER_DR_FloatRegionWrong = "同一表单下的浮动数据区域不能相交，不能嵌套，不能重叠";

        /// <summary>
        /// 数据域标题
        /// </summary>
        public const string DataRegionDefineTitle = "数据域标题";

         /// <summary>
        /// 每页记录数
        /// </summary>
        public const string ListPageSize = "每页记录数";

        /// <summary>
        /// 区域记录过滤条件
        /// </summary>
        public const string FilterCondition = "区域记录过滤条件";

        /// <summary>
        /// 区域左侧坐标
        /// </summary>
        public const string RegionLeft = "区域左侧坐标";

        /// <summary>
        /// 区域右侧坐标
        /// </summary>
        public const string RegionRight = "区域右侧坐标";

        /// <summary>
        /// 区域顶部坐标
        /// </summary>
        public const string RegionTop = "区域顶部坐标";

        /// <summary>
        /// 区域底部坐标
        /// </summary>
        public const string RegionBottom = "区域底部坐标";

        /// <summary>
        /// 浮动区域保留行数
        /// </summary>
        public const string RowsInFloatRegion = "浮动区域的保留行数";

        /// <summary>
        /// 所属表单主键
        /// </summary>
        public const string FormID = "所属表单主键";
        #endregion

        #region 数据链接
        /// <summary>
        /// 浮动链接超出浮动数据域范围
        /// </summary>
        public const string ER_DL_FloatRegionWrong = "同一浮动数据域下的数据链接位置范围不能超过数据域";

        /// <summary>
        /// 数据链接的表单位置不合法
        /// </summary>
        public const string ER_DL_DataLinkPosWrong = "数据链接的表单位置不合法";

        /// <summary>
        /// 固定数据链接不在任何的浮动数据域内
        /// </summary>
        public const string ER_DL_FixRegionWrong = "固定区域的数据链接不在任何浮动区域内";

        /// <summary>
        /// 数据链接标题
        /// </summary>
        public const string DataLinkDefineTitle = "数据链接标题";

         /// <summary>
        /// 选择器视图主键
        /// </summary>
        public const string DataLinkSelectorViewID = "选择器视图主键";

        /// <summary>
        /// 所属数据域主键
        /// </summary>
        public const string DataRegionID = "所属数据域主键";

        /// <summary>
        /// 数据链接栏编号
        /// </summary>
        public const string DataLinkColNum = "数据链接栏编号";

        /// <summary>
        /// 数据链接行编号
        /// </summary>
        public const string DataLinkRowNum = "数据链接行编号";
        #endregion

        #region 模块检查描述信息定义

        /// <summary>
        /// 指标检查引用
        /// </summary>
        public const string ER_FieldDefineCheck = "指标定义检查错误";
        /// <summary>
        /// 指标与指标分组链接检查引用
        /// </summary>
        public const string ER_FieldDefineGroupCheck = "指标与指标分组链接检查错误";

        /// <summary>
        /// 指标分组检查引用
        /// </summary>
        public const string ER_FieldGroupCheck = "指标分组检查错误";

        /// <summary>
        /// 实体视图检查引用
        /// </summary>
        public const string ER_EntityViewCheck ="实体视图检查错误";

        /// <summary>
        /// 数据分区检查引用
        /// </summary>
        public const string ER_DataAreaCheck = "数据分区检查错误";

        /// <summary>
        /// 存储表检查引用
        /// </summary>
        public const string ER_TableDefineCheck = "存储表定义检查错误";

        /// <summary>
        /// Error category for table authorization checks.
        /// </summary>
        public const string ER_TableAuthCheck = "表授权检查错误";
        /// <summary>
        /// 表单检查引用
        /// </summary>
        public const string ER_FormDefineCheck = "表单定义检查错误";

        /// <summary>
        /// 表单分组检查引用
        /// </summary>
        public const string ER_FormGroupCheck = "表单分组检查错误";

        /// <summary>
        /// 表单与表单分组链接检查引用
        /// </summary>
        public const string ER_FormGroupLinkCheck = "表单与表单分组链接检查错误";

        /// <summary>
        /// 数据区域检查引用
        /// </summary>
        public const string ER_DataRegionCheck = "数据区域检查错误";

        /// <summary>
        /// 数据链接检查引用
        /// </summary>
        public const string ER_DataLinkCheck = "数据链接检查错误";
        #endregion

        #region 系统保留的存储表、视图以及分组

        /// <summary>
        /// 系统保留视图名称
        /// </summary>
        public const string DefEntityView_Title = "视图";

        /// <summary>
        /// 字典的默认组
        /// </summary>
        public const string DefGroup_Title_Dict = "字典分组";

        /// <summary>
        /// 视图的默认组
        /// </summary>
        public const string DefGroup_Title_Entity = "实体分组";

        // 基本字段定义
        //Column:字典字段备注：编号、代码重复的字段，名称、含义重复的字段，父节点、父节点重复的字段，排序字段
        /// <summary>
        /// 代码
        /// </summary>
        public const string Dict_ColumnTitle_Code = "代码";

        /// <summary>
        /// 含义
        /// </summary>
        public const string Dict_ColumnTitle_Mean = "含义";

        /// <summary>
        /// 父节点
        /// </summary>
        public const string Dict_ColumnTitle_PCode = "父节点";

        /// <summary>
        /// 级次编码
        /// </summary>
        public const string Dict_ColumnTitle_PLevel = "级次编码";

        /// <summary>
        /// 顺序号
        /// </summary>
        public const string OrderField_Title = "顺序号";
        #endregion
    }
}
