namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Shared string constants for table names, column names, sequence names, object-name prefixes
    /// and editor block types. They are compile-time constants, so an assembly that references them
    /// gets the value baked in when it is built; after changing a value, rebuild every project that
    /// uses this class or it will keep the old string. Column names are matched against the schema
    /// by these exact strings, so renaming a constant is safe but changing its value needs the
    /// database to change with it.
    /// </summary>
    public class QueryTableFieldConst
    {
        /// <summary>
        /// Editor block type identifiers. Grid, chart and text use lowercase values, while print
        /// and print view are capitalized, so callers should compare against these constants rather
        /// than typing the literal strings.
        /// </summary>
        public const string BlockEditor_Grid = "grid";
        public const string BlockEditor_Chart = "chart";
        public const string BlockEditor_Text = "text";
        /// <summary>
        /// Unlike the lowercase "grid", "chart" and "text", this value starts with a capital
        /// letter, as does "PrintView". Any comparison against block type strings must use these
        /// exact values, or be case-insensitive, to match all five.
        /// </summary>
        public const string BlockEditor_Print = "Print";
        /// <summary>
        /// 打印预览
        /// </summary>
        public const string BlockEditor_PrintView = "PrintView";
        /// <summary>
        /// 系统级表名的前缀，可以让该表无视系统权限接口，非管理人员可以因为其表可见
        /// </summary>
        public const string PRE_SYS_TABLE = "SYS_";
        /// <summary>
        /// 生成主键的前缀
        /// </summary>
        public const string PRE_PK_FIELD = "PK_";
        /// <summary>
        /// 生成索引的前缀
        /// </summary>
        public const string PRE_IDX_FIELD = "IDX_";
        /// <summary>
        /// 生成触发器的前缀
        /// </summary>
        public const string PRE_TRIGGER = "T_";
        /// <summary>
        /// 存储过程的前缀
        /// </summary>
        public const string PRE_PROC = "P_";
        /// <summary>
        /// 函数的前缀
        /// </summary>
        public const string PRE_FUNC = "F_";
        /// <summary>
        /// 设计时的前缀
        /// </summary>
        public const string PRE_DESIGN_TIME = "DES_";
        /// <summary>
        /// 取下一个资源标志
        /// </summary>
        public const string Seq_Sys_NextVal = "nextval";
        /// <summary>
        /// 取当前资源标志
        /// </summary>
        public const string Seq_Sys_CurrVal = "currval";
        /// <summary>
        /// 用于查询序列的表名
        /// </summary>
        public const string Seq_Sys_Dual = "dual";
        /// <summary>
        /// 参数的标记
        /// </summary>
        public const string SQL_PARAM_MARK = ":";

        /// <summary>
        /// 模板定义表序列
        /// </summary>
        public const string Seq_QueryModalDefine = "SEQ_QUERYMODALDEFINE";
        /// <summary>
        /// 模板定义组序列
        /// </summary>
        public const string Seq_QueryModalGroup = "SEQ_QUERYMODALGROUP";
        /// <summary>
        /// 模板块定义序列
        /// </summary>
        public const string Seq_QueryBlock = "SEQ_QUERYBLOCK";
        /// <summary>
        /// 模板服务序列
        /// </summary>
        public const string Seq_QueryService = "SEQ_QUERYSERIVCE";
        /// <summary>
        /// 行列定义序列
        /// </summary>
        public const string Seq_QueryTitleDefine = "SEQ_QUERYTITLEDEFINE";
        /// <summary>
        /// 抓取定义序列
        /// </summary>
        public const string Seq_QueryDragDefine = "SEQ_QUERYDRAGDEFINE";
        /// <summary>
        /// Sequence for the level definition table, whose table name constant has the value
        /// "QueryLevel". The sequence name keeps the longer "LEVELDEFINE" form, so the two names do
        /// not share a stem.
        /// </summary>
        public const string Seq_QueryLevelDefine = "SEQ_QUERYLEVELDEFINE";
        /// <summary>
        /// 数据链接坐标序列
        /// </summary>
        public const string Seq_QueryDataLink = "SEQ_QUERYDATALINK";
        /// <summary>
        /// 数据指标序列
        /// </summary>
        public const string Seq_QuerySelectItem = "SEQ_QUERYSELECTITEM";
        /// <summary>
        /// 数据接口事件序列
        /// </summary>
        public const string Seq_Sys_Event = "SEQ_SYS_EVENT";
        /// <summary>
        /// 警告表的序列
        /// </summary>
        public const string Seq_QueryCaution = "SEQ_QUERYCAUTION";


        /// <summary>
        /// 口径序列
        /// </summary>
        public const string Seq_Caliber = "SEQ_QueryCaliber";
        /// <summary>
        /// 口径分组表的序列
        /// </summary>
        public const string Seq_CaliberGroup = "SEQ_QueryCaliberGroup";

        /// <summary>
        /// 口径项目表的序列
        /// </summary>
        public const string Seq_CaliberItem = "SEQ_QueryCaliberItem";


        /// <summary>
        /// QueryModalDefine 查询模板定义表
        /// </summary>
        public const string TABLE_NAME_QUERYMODALDEFINE = "QueryModalDefine";
        /// <summary>
        /// 查询模板顺序
        /// </summary>
        public const string QMD_ORDER = "qmd_order";
        /// <summary>
        /// 查询模板设计id
        /// </summary>
        public const string QMD_ID = "qmd_id";
        /// <summary>
        /// 查询模板标题
        /// </summary>
        public const string QMD_TITLE = "qmd_title";
        /// <summary>
        /// 查询模板是否共享
        /// </summary>
        public const string QMD_ISSHARE = "qmd_IsShare";
        /// <summary>
        /// 查询模板说明
        /// </summary>
        public const string QMD_DESCRIPTION = "qmd_Description";
        /// <summary>
        /// 查询模板归属的组Id
        /// </summary>
        public const string QMD_GROUPID = "qmd_GroupId";
        /// <summary>
        /// 查询模板的用户id
        /// </summary>
        public const string QMD_USERID = "qmd_UserId";
        /// <summary>
        /// 统计预警类型
        /// </summary>
        public const string QMD_FUNTYPE = "qmd_funtype";
        /// <summary>
        /// 是否可编辑(web-文件夹)
        /// </summary>
        public const string QMD_CANEDIT = "qmd_canedit";


        /// <summary>
        /// QueryModalGroup 查询分组表
        /// </summary>
        public const string TABLE_NAME_QUERYMODALGROUP = "QueryModalGroup";
        /// <summary>
        /// 查询分组组顺序
        /// </summary>
        public const string QMG_ORDER = "qmg_order";
        /// <summary>
        /// 查询分组组id
        /// </summary>
        public const string QMG_ID = "qmg_id";
        /// <summary>
        /// 查询分组组标题
        /// </summary>
        public const string QMG_TITLE = "qmg_title";
        /// <summary>
        /// 查询分组组是否共享
        /// </summary>
        public const string QMG_ISSHARE = "qmg_IsShare";
        /// <summary>
        /// 查询分组组说明
        /// </summary>
        public const string QMG_DESCRIPTION = "qmg_Description";
        /// <summary>
        /// 查询分组父节点Id
        /// </summary>
        public const string QMG_PARENTID = "qmg_ParentID";
        /// <summary>
        /// 统计预警分类
        /// </summary>
        public const string QMG_FUNTYPE = "qmg_funtype";
        /// <summary>
        /// 报表属性列表
        /// </summary>
        public const string QMG_REPORTPROPERTY = "qmg_reportproperty";

        /// <summary>
        /// QueryModalService 查询模板服务
        /// </summary>
        public const string TABLE_NAME_QUERYMODALSERVICE = "QueryModalService";
        /// <summary>
        /// 模板Id
        /// </summary>
        public const string QMS_ModalID = "qms_ModalID";
        /// <summary>
        /// 配置列表
        /// </summary>
        public const string QMS_Setting = "qms_Setting";
        /// <summary>
        /// 能否改变查询范围
        /// </summary>
        public const string QMS_CanChangerange = "qms_CanChangerange";
        /// <summary>
        /// 要素区条件
        /// </summary>
        public const string QMS_CONDITION = "qms_condition";
        /// <summary>
        /// 可选择的查询范围
        /// </summary>
        public const string QMS_Range = "qms_Range";
        /// <summary>
        /// 范围区设置
        /// </summary>
        public const string QMS_DataArea = "qms_DataArea";

        /// <summary>
        /// QueryBlock 块定义表
        /// </summary>
        public const string TABLE_NAME_QUERYBLOCKDEFINET = "QueryBlock";
        /// <summary>
        /// 块Id
        /// </summary>
        public const string QB_BlockID = "qb_BlockID";
        /// <summary>
        /// 模板Id
        /// </summary>
        public const string QB_ModalId = "qb_ModalId";
        /// <summary>
        /// 块的标题
        /// </summary>
        public const string QB_BlockTitle = "qb_BlockTitle";
        /// <summary>
        /// 数据名称
        /// </summary>
        public const string QB_BlockName = "qb_BlockName";
        /// <summary>
        /// 块的条件定义
        /// </summary>
        public const string QB_BlockCondition = "qb_BlockCondition";
        /// <summary>
        /// 块定义的显示位置x
        /// </summary>
        public const string QB_PosX = "qb_PosX";
        /// <summary>
        /// 块定义的显示位置y
        /// </summary>
        public const string QB_PosY = "qb_PosY";
        /// <summary>
        /// 块定义的显示宽
        /// </summary>
        public const string QB_Width = "qb_Width";
        /// <summary>
        /// 块定义的显示高
        /// </summary>
        public const string QB_Hight = "qb_Hight";
        /// <summary>
        /// 自动执行
        /// </summary>
        public const string QB_AutoMake = "qb_AutoMake";
        /// <summary>
        /// 水平对齐
        /// </summary>
        public const string QB_HorzAlign = "qb_HorzAlign";
        /// <summary>
        /// 水平首行缩进
        /// </summary>
        public const string QB_HorzIndent = "qb_HorzIndent";
        /// <summary>
        /// 垂直对齐
        /// </summary>
        public const string QB_VertAlign = "qb_VertAlign";
        /// <summary>
        /// 块的拥有者Id
        /// </summary>
        public const string QB_OwnerId = "qb_OwnerId";
        /// <summary>
        /// 块类型
        /// </summary>
        public const string QB_BlockType = "qb_BlockType";
        /// <summary>
        /// 块的二进制数据
        /// </summary>
        public const string QB_BinaryData = "qb_BinaryData";
        /// <summary>
        /// These three QueryBlock columns use an uppercase "QB_" prefix, while the earlier columns
        /// of the same table use lowercase "qb_". If the database or the lookup code compares
        /// column names case-sensitively, the value must be used exactly as written.
        /// </summary>
        public const string QB_ConditionShow = "QB_ConditionShow";
        public const string QB_AutoRow = "QB_AutoRow";
        public const string QB_Distance = "QB_Distance";
        /// <summary>
        /// 是否分页
        /// </summary>
        public const string QB_IsShowPage = "QB_IsShowPage";
        /// <summary>
        /// 分页行数
        /// </summary>
        public const string QB_PageRowCount = "QB_PageRowCount";
        /// <summary>
        /// Sorting and visible-row settings on the QueryBlock row. Like the paging columns above,
        /// their values use the uppercase "QB_" form.
        /// </summary>
        public const string QB_SortFlag = "QB_SortFlag";
        public const string QB_ViewRowCount = "QB_ViewRowCount";
        /// <summary>
        /// 是否合计
        /// </summary>
        public const string QB_ShowSum = "QB_SHOWSUM";
        /// <summary>
        /// 合计范围[['0','5'],['8','15']]
        /// </summary>
        public const string QB_SumRange = "QB_SumRange";
        /// <summary>
        /// 值为0时是否显示
        /// </summary>
        public const string QB_SHOWZERO = "QB_SHOWZERO";
        /// <summary>
        /// Stored under the fully uppercase name, the same as QB_SHOWZERO just above it.
        /// </summary>
        public const string QB_SHOWLIST = "QB_SHOWLIST";

        /// <summary>
        /// Lowercase column on QueryBlock. The relation and merge settings that follow use the same
        /// lowercase "qb_" form.
        /// </summary>
        public const string QB_GridData = "qb_griddata";
        //关联数据类型
        public const string QB_RelationType = "qb_relationtype";
        //关联过滤条件
        public const string QB_RelationOptions = "qb_relationoptions";
        //拼接方向 horizontal--横向，vertical--纵向
        public const string QB_MergeDirection = "qb_mergedirection";

        /// <summary>
        /// The value begins with "QD_", not the "qb_"/"QB_" prefix of the rest of the QueryBlock
        /// columns. It is the stored column name as it stands, so the value must match the schema
        /// even though it does not follow the naming pattern around it.
        /// </summary>
        public const string QB_IsDialogView = "QD_ISDIALOGVIEW";

        /// <summary>
        /// Print-related QueryBlock columns, used by the Print and PrintView block types. Their
        /// values are lowercase.
        /// </summary>
        public const string QB_PRINTDATA = "qb_printdata";

        /// <summary>
        /// Flag column on QueryBlock, kept next to the print data and print label columns.
        /// </summary>
        public const string QB_ISCUSTTEMPLATE = "qb_iscusttemplate";

        /// <summary>
        /// Last of the QueryBlock print columns. The grid block table constants follow.
        /// </summary>
        public const string QB_PRINTLABELS = "qb_printlabels";

        /// <summary>
        /// QueryGridBlock 网格块
        /// </summary>
        public const string TABLE_NAME_QUERYGRIDBLOCK = "QueryGridBlock";
        /// <summary>
        /// 显示网格的方案
        /// </summary>
        public const string QGB_TextData = "qgb_TextData";
        /// <summary>
        /// 网格格式的版面
        /// </summary>
        public const string QGB_BinaryData = "qgb_BinaryData";
        /// <summary>
        /// Excel格式的版面 
        /// </summary>
        public const string QGB_XlsData = "qgb_XlsData";
        /// <summary>
        /// 包装的属性
        /// </summary>
        public const string QGB_packedProperties = "qgb_PackedProperties";
        /// <summary>
        /// 实时分页的行数
        /// </summary>
        public const string QGB_PageRow = "qgb_PageRow";


        /// <summary>
        /// QueryChartBlock
        /// 图表块
        /// </summary>
        public const string TABLE_NAME_QUERYCHARTBLOCK = "QueryChartBlock";
        /// <summary>
        /// 图表类型
        /// </summary>
        public const string QCB_ChartType = "qcb_ChartType";
        /// <summary>
        ///  图表显示类型
        /// </summary>
        public const string QCB_ShowType = "qcb_ShowType";
        /// <summary>
        /// Third column of the chart block table, after the chart type and show type columns. Its
        /// value is the prefix followed by "Chart".
        /// </summary>
        public const string QCB_Chart = "qcb_Chart";

        /// <summary>
        /// 查询表-文本块
        /// </summary>
        public const string TABLE_NAME_QUERYTEXTBLOCK = "QueryTextBlock";
        /// <summary>
        /// 文本块的内容
        /// </summary>
        public const string QTB_Context = "qtb_Context";
        /// <summary>
        /// 是否支援公式
        /// </summary>
        public const string QTB_SupportFormul = "qtb_SupportFormul";


        /// <summary>
        /// QueryPictureBlock  图片块
        /// </summary>
        public const string TABLE_NAME_QUERYPICTUREBLOCK = "QueryPictureBlock";
        /// <summary>
        /// 图片数据
        /// </summary>
        public const string QPB_PictureData = "qpb_PictureData";
        /// <summary>
        /// 图片类型
        /// </summary>
        public const string QPB_PictureType = "qpb_PictureType";
        /// <summary>
        /// 图片显示类型
        /// </summary>
        public const string QPB_ShowType = "qpb_ShowType";

        /// <summary>
        /// QueryDragDefine  抓取定义表
        /// </summary>
        public const string TABLE_NAME_QUERYDRAGDEFINE = "QueryDragDefine";
        /// <summary>
        /// 抓取标识
        /// </summary>
        public const string QDD_ID = "qdd_id";
        /// <summary>
        /// 抓取顺序
        /// </summary>
        public const string QDD_ORDER = "qdd_order";
        /// <summary>
        /// 抓取标题
        /// </summary>
        public const string QDD_TITLE = "qdd_title";
        /// <summary>
        /// 使用的查询视图id
        /// </summary>
        public const string QDD_VIEWID = "qdd_ViewId";
        /// <summary>
        /// 抓取类型
        /// </summary>
        public const string QDD_DRAGTYPE = "qdd_DragType";
        /// <summary>
        /// 布局类型
        /// </summary>
        public const string QDD_LAYOUTTYPE = "qdd_LayoutType";
        /// <summary>
        /// 所属的块
        /// </summary>
        public const string QDD_BLOCKID = "qdd_BlockId";
        /// <summary>
        /// 指标列表
        /// </summary>
        public const string QDD_SELECTILIST = "qdd_SelectList";
        /// <summary>
        /// 包含枚举的信息
        /// </summary>
        public const string QDD_EnumSplit = "qdd_EnumSplit";
        /// <summary>
        /// 前置条件
        /// </summary>
        public const string QDD_Prepose = "qdd_Prepose";
        /// <summary>
        /// 后续条件
        /// </summary>
        public const string QDD_postpose = "qdd_postpose";
        /// <summary>
        /// 关联字段Id
        /// </summary>
        public const string QDD_REFFIELDID = "qdd_RefFieldId";
        /// <summary>
        /// 关联字段号组
        /// </summary>
        public const string QDD_REFFIELDS = "qdd_RefFields";
        /// <summary>
        /// 条件长度
        /// </summary>
        public const string QDD_ConditionLen = "QDD_ConditionLen";
        /// <summary>
        /// 合计显示
        /// </summary>
        public const string QDD_ShowSum = "QDD_ShowSum";
        /// <summary>
        /// 向前合计
        /// </summary>
        public const string QDD_ForwardSum = "QDD_ForwardSum";
        /// <summary>
        /// 默认值
        /// </summary>
        public const string QDD_DefaultValue = "QDD_DefaultValue";
        /// <summary>
        /// 是否不显示
        /// </summary>
        public const string QDD_HideDrag = "QDD_HideDrag";

        /// <summary>
        /// The extra QueryDragDefine columns from here to QDD_ShowCodeImp use uppercase "QDD_"
        /// values, while the base columns above use lowercase "qdd_". Some values, such as
        /// QDD_DIMITEMCOUNT, are fully uppercase even though the constant name is mixed case.
        /// </summary>
        public const string QDD_LOCKSELECTITEM = "QDD_LOCKSELECTITEM";

        /// <summary>
        /// The value is fully uppercase, "QDD_DIMITEMCOUNT", while the constant name is mixed case.
        /// </summary>
        public const string QDD_DimItemCount = "QDD_DIMITEMCOUNT";

        /// <summary>
        /// This is separate from QDD_HideDrag above. The two are different columns with different
        /// stored names.
        /// </summary>
        public const string QDD_IsHidden = "QDD_ISHIDDEN";

        /// <summary>
        /// The value is fully uppercase, in the same style as QDD_ISHIDDEN.
        /// </summary>
        public const string QDD_IsShowDialog = "QDD_ISSHOWDIALOG";

        /// <summary>
        /// The value keeps the mixed-case "FormularCondition" spelling, which differs from the
        /// fully uppercase values next to it.
        /// </summary>
        public const string QDD_FormularCondition = "QDD_FormularCondition";

        /// <summary>
        /// The same concept has a second column on QuerySelectItem, QSI_SHOWCODEIMP, whose value is
        /// uppercase. The two values are not interchangeable.
        /// </summary>
        public const string QDD_ShowCodeImp = "QDD_ShowCodeImp";

        /// <summary>
        /// QueryTitleDefine 行列定义表
        /// </summary>
        public const string TABLE_NAME_QUERYTITLEDEFINE = "QueryTitleDefine";
        /// <summary>
        /// 行列定义标识
        /// </summary>
        public const string QTD_ID = "qtd_id";
        /// <summary>
        /// 行列定义顺序
        /// </summary>
        public const string QTD_ORDER = "qtd_order";
        /// <summary>
        /// 行列定义标题
        /// </summary>
        public const string QTD_TITLE = "qtd_title";
        /// <summary>
        /// 行列定义的内容
        /// </summary>
        public const string QTD_Context = "qtd_Context";
        /// <summary>
        /// 水平位置
        /// </summary>
        public const string QTD_Align = "qtd_Align";
        /// <summary>
        /// 所属的块
        /// </summary>
        public const string QTD_BlockId = "qtd_BlockId";
        /// <summary>
        /// 字体
        /// </summary>
        public const string QTD_FontName = "qtd_FontName";
        /// <summary>
        /// 字体大小
        /// </summary>
        public const string QTD_FontSize = "qtd_FontSize";
        /// <summary>
        /// 字体颜色
        /// </summary>
        public const string QTD_FontColor = "qtd_FontColor";
        /// <summary>
        /// 包装属性的字段
        /// </summary>
        public const string QTD_PackedPropertiesStr = "qtd_PackedPropertiesStr";
        /// <summary>
        /// 加粗
        /// </summary>
        public const string QTD_FontBold = "qtd_FontBold";
        /// <summary>
        /// 倾斜
        /// </summary>
        public const string QTD_FontItalic = "qtd_FontItalic";
        /// <summary>
        /// 删除线
        /// </summary>
        public const string QTD_FontStrikeOut = "qtd_FontStrikeOut";
        /// <summary>
        /// 下划线
        /// </summary>
        public const string QTD_FontUnderline = "qtd_FontUnderline";


        /// <summary>
        /// QueryLevelDefine 层级定义表
        /// </summary>
        public const string TABLE_NAME_QUERYLEVELDEFINE = "QueryLevel";
        /// <summary>
        /// 层级定义标识
        /// </summary>
        public const string QLD_ID = "qld_id";
        /// <summary>
        /// 顺序
        /// </summary>
        public const string QLD_ORDER = "qld_order";
        /// <summary>
        /// 标题
        /// </summary>
        public const string QLD_Title = "qld_title";
        /// <summary>
        /// 属于哪个可拖动区域
        /// </summary>
        public const string QLD_Dragid = "qld_Dragid";
        /// <summary>
        /// 在可拖动区域中的层级
        /// </summary>
        public const string QLD_Level = "qld_Level";
        /// <summary>
        /// 可见
        /// </summary>
        public const string QLD_Visible = "qld_Visible";
        /// <summary>
        /// 引用的字段
        /// </summary>
        public const string QLD_Field = "qld_FieldId";
        /// <summary>
        /// 列宽
        /// </summary>
        public const string QLD_Width = "qld_width";
        /// <summary>
        /// 查询表-警告信息表
        /// </summary>
        public const string TABLE_NAME_QueryCaution = "QueryCaution";
        /// <summary>
        /// 警告Id
        /// </summary>
        public const string QC_ID = "qc_id";
        /// <summary>
        /// 模块块编号
        /// </summary>
        public const string QC_BlockId = "qc_blockid";
        /// <summary>
        /// 字段编号
        /// </summary>
        public const string QC_FieldCode = "qc_fieldcode";
        /// <summary>
        /// 名称
        /// </summary>
        public const string QC_Title = "qc_title";
        /// <summary>
        /// 警告标志
        /// </summary>
        public const string QC_CautionSign = "qc_cautionsign";
        /// <summary>
        /// 关系值
        /// </summary>
        public const string QC_Value = "qc_value";
        /// <summary>
        /// 警告颜色
        /// </summary>
        public const string QC_CautionColor = "qc_cautioncolor";
        /// <summary>
        /// 说明
        /// </summary>
        public const string QC_Description = "qc_description";
        /// <summary>
        /// QueryDataLink 数据链接定义
        /// </summary>
        public const string TABLE_NAME_QUERYDATALINK = "QueryDataLink";

        /// <summary>
        /// 数据链接定义ID
        /// </summary>
        public const string QDL_ID = "qdl_id";
        /// <summary>
        /// 顺序
        /// </summary>
        public const string QDL_ORDER = "qdl_order";
        /// <summary>
        /// 标题
        /// </summary>
        public const string QDL_Title = "qdl_title";
        /// <summary>
        /// 编码
        /// </summary>
        public const string QDL_Code = "qld_Code";
        /// <summary>
        /// 块定义Id
        /// </summary>
        public const string QDL_BlockId = "qld_Blockid";
        /// <summary>
        /// 传递的表达式
        /// </summary>
        public const string QDL_LinkExpression = "qld_LinkExpression";
        /// <summary>
        /// 传递的参数
        /// </summary>
        public const string QDL_Selects = "qdl_Selects";

        /// <summary>
        /// 位于显示块的X坐标
        /// </summary>
        public const string QDL_PosX = "qdl_PosX";
        /// <summary>
        /// 位于显示块的Y坐标
        /// </summary>
        public const string QDL_PosY = "qdl_PosY";

        /// <summary>
        ///  块占显示块多少列
        /// </summary>
        public const string QDL_ColNum = "qdl_ColNum";
        /// <summary>
        /// 块占显示块多少行
        /// </summary>
        public const string QDL_RowNum = "qdl_RowNum";
        /// <summary>
        /// 编辑方式
        /// </summary>
        public const string QDL_EditMode = "qdl_EditMode";
        /// <summary>
        /// 数据类型
        /// </summary>
        public const string QDL_DataType = "qdl_DataType";
        /// <summary>
        /// QuerySelectItem 字段定义
        /// </summary>
        public const string TABLE_NAME_QUERYSELECTITEM = "QuerySelectItem";
        /// <summary>
        /// 查询视图指标定义标识
        /// </summary>
        public const string QSI_ID = "qsi_id";
        /// <summary>
        /// 顺序
        /// </summary>
        public const string QSI_ORDER = "qsi_order";
        /// <summary>
        /// 标题
        /// </summary>
        public const string QSI_Title = "qsi_title";
        /// <summary>
        /// 属于抓取区域
        /// </summary>
        public const string QSI_Dragid = "qsi_dragid";
        /// <summary>
        /// 字段名
        /// </summary>
        public const string QSI_Code = "qsi_code";
        /// <summary>
        /// 字段类型
        /// </summary>
        public const string QSI_FieldType = "qsi_FieldType";
        /// <summary>
        /// 统计方式
        /// </summary>
        public const string QSI_GatherType = "qsi_GatherType";
        /// <summary>
        /// 小数点后面位数
        /// </summary>
        public const string QSI_DotNum = "qsi_DotNum";
        /// <summary>
        /// 任务明细编码
        /// </summary>
        public const string QSI_TaskId = "qsi_TaskId";
        /// <summary>
        /// 基础单位换算系数
        /// </summary>
        public const string QSI_JECS = "qsi_JECS";
        /// <summary>
        /// 集中增长方式
        /// </summary>
        public const string QSI_IncreaceType = "QSI_INCREACETYPE";
        /// <summary>
        /// 重点指标
        /// </summary>
        public const string QSI_IsHotZb = "qsi_HotZb";
        /// <summary>
        /// 重点指标关联的块
        /// </summary>
        public const string QSI_HotRelatedBlock = "QSI_HOTRELATEDBLOCK";
        /// <summary>
        /// 指标所在行
        /// </summary>
        public const string QSI_ROWNUM = "qsi_ROWNUM";
        /// <summary>
        /// 指标所在列
        /// </summary>
        public const string QSI_COLNUM = "qsi_COLNUM";
        /// <summary>
        /// 预先提示
        /// </summary>
        public const string QSI_PREWARM = "qsi_PREWARM";
        /// <summary>
        /// 存储过程的生成GUID
        /// </summary>
        public const string QSI_GUID = "qsi_GUID";
        /// <summary>
        /// 显示编码
        /// </summary>
        public const string QSI_SHOWCODEIMP = "QSI_SHOWCODEIMP";
        /// <summary>
        /// 类型，生成值下拉过来的
        /// </summary>
        public const string QSI_SOURCETAG = "QSI_SOURCETAG";

        /// <summary>
        /// 口径表名
        /// </summary>
        public const string Table_Name_Caliber = "QueryCaliber";
        /// <summary>
        /// 口径Id
        /// </summary>
        public const string Caliber_ID = "qc_id";
        /// <summary>
        /// 标题
        /// </summary>
        public const string Caliber_Title = "qc_title";
        /// <summary>
        /// 顺序
        /// </summary>
        public const string Caliber_Order = "qc_order";
        /// <summary>
        /// 分组Id
        /// </summary>
        public const string Caliber_GroupId = "qc_groupid";

        /// <summary>
        /// 是否为互斥口径
        /// </summary>
        public const string Caliber_Mutual = "qc_mutual";

        /// <summary>
        /// 口径分组表名
        /// </summary>
        public const string Table_Name_CaliberGroup = "QueryCaliberGroup";
        /// <summary>
        /// 分组Id
        /// </summary>
        public const string CaliberGroup_ID = "qcg_id";
        /// <summary>
        /// 标题
        /// </summary>
        public const string CaliberGroup_Title = "qcg_title";
        /// <summary>
        /// 排序
        /// </summary>
        public const string CaliberGroup_Order = "qcg_order";
        /// <summary>
        /// 父Id
        /// </summary>
        public const string CaliberGroup_ParentId = "qcg_parentid";

        /// <summary>
        /// 口径选项表名
        /// </summary>
        public const string Table_Name_CaliberItem = "QueryCaliberItem";
        /// <summary>
        /// 口径项Id
        /// </summary>
        public const string CaliberItem_ID = "qci_id";
        /// <summary>
        /// 标题
        /// </summary>
        public const string CaliberItem_Title = "qci_title";
        /// <summary>
        /// 排序
        /// </summary>
        public const string CaliberItem_Order = "qci_order";
        /// <summary>
        /// 口径Id
        /// </summary>
        public const string CaliberItem_CaliberId = "qci_caliberid";
        /// <summary>
        /// 公式
        /// </summary>
        public const string CaliberItem_Formula = "qci_formula";
    }
}
