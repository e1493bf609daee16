namespace CaltaFen.ROL.ParamCheck.ParamCheck {
	/// <summary>
	/// Holds the error codes, message templates and handling type for each metadata check. A key is
	/// the group prefix plus a two-digit number, for example FieldType "1-" gives "1-01". The {n}
	/// placeholders in each message are filled in positional order, so the arguments passed must
	/// match that order. The handling types are combined with "|", as in Manual|Auto, so a single
	/// check can allow both manual and automatic handling.
	/// </summary>
	public class ParamCheckConst {

		#region Field TypeNum

		/// <summary>
		/// Builds a key from three parts joined by underscores. For example, string.Format with
		/// "1-01", 12 and 34 gives "1-01_12_34".
		/// </summary>
		public const string ResultUpdateObjKeyFormat = "{0}_{1}_{2}";

		#region Field指标
		
		/// <summary>
		/// 指标错误类型字头
		/// </summary>
		public const string FieldType  = "1-";

		/// <summary>
		/// 指标所属实体表不存在
		/// </summary>
		public const string Field_FieldOwnerTableNotExists_Key = "1-01";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}] 的所属存储表 [ID:{3}]不存在
		/// </summary>
		public const string Field_FieldOwnerTableNotExists_Des ="指标 [ID:{0},标识:{1},标题:{2}] 的所属存储表 [ID:{3}]不存在";
		/// <summary>
		/// 手动处理和自动处理
		/// </summary>
		public const ExceptionUpdateType Field_FieldOwnerTableNotExists_Type = ExceptionUpdateType.Manual|ExceptionUpdateType.Auto;

		/// <summary>
		/// 指标引用的指标不存在
		/// </summary>
		public const string Field_FieldRefFieldNotExists_Key = "1-02";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}]的引用指标[ID:{3}]不存在
		/// </summary>
		public const string Field_FieldRefFieldNotExists_Des = "指标[ID:{0},标识:{1},标题:{2}]的引用指标[ID:{3}]不存在";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Field_FieldRefFieldNotExists_Type = ExceptionUpdateType.Manual;


		/// <summary>
		/// 指标长度和类型不匹配
		/// </summary>
		public const string Field_FieldSizeNotMetchType_Key = "1-03";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Field_FieldSizeNotMetchType_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 指标所属表和指标所属表ID不对应
		/// </summary>
		public const string Field_FieldTableNameNotEqualOwnerTableID_Key = "1-04";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}]所属的存储表[ID:{3}]与所属存储表[Name:{4}]指向的不是同一个存储表
		/// </summary>
		public const string Field_FieldTableNameNotEqualOwnerTableID_Des = "指标[ID:{0},标识:{1},标题:{2}]所属的存储表[ID:{3}]与所属存储表[Name:{4}]指向的不是同一个存储表";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Field_FieldTableNameNotEqualOwnerTableID_Type = ExceptionUpdateType.Auto;

		/// <summary>
		/// 包含关键字
		/// </summary>
		public const string Field_ContainSpKeyWord_Key = "1-05";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}]标识中只能包含字母、数字、下划线，且只能以字母开头
		/// </summary>
		public const string Field_ContainSpKeyWord_Des = "指标[ID:{0},标识:{1},标题:{2}]标识中只能包含字母、数字、下划线，且只能以字母开头";
		/// <summary>
		/// 不处理
		/// </summary>
		public const ExceptionUpdateType Field_ContainSpKeyWord_Type = ExceptionUpdateType.UnHandler;



		/// <summary>
		/// Code和Name不相等
		/// </summary>
		public const string Field_CodeNotEqualName_Key = "1-06";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}]的CODE和Name建议相同
		/// </summary>
		public const string Field_CodeNotEqualName_Des = " 指标[ID:{0},标识:{1},标题:{2}]的CODE和Name建议相同";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Field_CodeNotEqualName_Type = ExceptionUpdateType.Auto;


		/// <summary>
		/// 时期值错误
		/// </summary>
		public const string Field_PeriodFieldType_Key = "1-07";
		/// <summary>
		/// 时期值指标[ID:{0},标识:{1},标题:{2}]引用的必须为时期实体
		/// </summary>
		public const string Field_PeriodFieldType_Des = "时期值指标[ID:{0},标识:{1},标题:{2}]引用的必须为时期实体";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Field_PeriodFieldType_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 类型不匹配引用的类型
		/// </summary>
		public const string Field_FieldTypeNotEqualRefieldType_Key = "1-08";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}]的类型与引用指标[ID:{3},标识:{4},标题:{5}]的类型不一致
		/// </summary>
		public const string Field_FieldTypeNotEqualRefieldType_Des = "指标[ID:{0},标识:{1},标题:{2}]的类型与引用指标[ID:{3},标识:{4},标题:{5}]的类型不一致";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Field_FieldTypeNotEqualRefieldType_Type = ExceptionUpdateType.Manual;


		/// <summary>
		///  指标长度小于引用的指标
		/// </summary>
		public const string Field_FieldSizeGreaterRefield_Key = "1-09";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}]的长度必须大于或等于引用指标[ID:{3},标识:{4},标题:{5}]的长度
		/// </summary>
		public const string Field_FieldSizeGreaterRefield_Des = " 指标[ID:{0},标识:{1},标题:{2}]的长度必须大于或等于引用指标[ID:{3},标识:{4},标题:{5}]的长度";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Field_FieldSizeGreaterRefield_Type = ExceptionUpdateType.Manual;


		/// <summary>
		///  引用对象类型错误
		/// </summary>
		public const string Field_RefieldTableTypeError_Key = "1-10";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}]的引用对象类型必须为实体表、时期表或字典表
		/// </summary>
		public const string Field_RefieldTableTypeError_Des = "指标[ID:{0},标识:{1},标题:{2}]的引用对象类型必须为实体表、时期表或字典表";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Field_RefieldTableTypeError_Type = ExceptionUpdateType.Manual;


		/// <summary>
		///  计算表达式错误
		/// </summary>
		public const string Field_CalculationExpError_Key = "1-11";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}]的计算表达式[{3}]必须通过语法检查[{4}]
		/// </summary>
		public const string Field_CalculationExpError_Des = "指标[ID:{0},标识:{1},标题:{2}]的计算表达式[{3}]必须通过语法检查[{4}]";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Field_CalculationExpError_Type = ExceptionUpdateType.Manual;

		/// <summary>
		///  校验公式错误
		/// </summary>
		public const string Field_VerificationExpError_Key = "1-12";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}]的校验公式[{3}]必须通过语法检查[{4}]
		/// </summary>
		public const string Field_VerificationExpError_Des = "指标[ID:{0},标识:{1},标题:{2}]的校验公式[{3}]必须通过语法检查[{4}]";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Field_VerificationExpError_Type = ExceptionUpdateType.Manual;


		/// <summary>
		///  循环引用
		/// </summary>
		public const string Field_CycleRefrence_Key = "1-13";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}]与指标[ID:{3},标识:{4},标题:{5}]之间 存在循环引用
		/// </summary>
		public const string Field_CycleRefrence_Des = "指标[ID:{0},标识:{1},标题:{2}]与指标[ID:{3},标识:{4},标题:{5}]之间 存在循环引用";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Field_CycleRefrence_Type = ExceptionUpdateType.Manual;

		/// <summary>
		///  包含Oracle关键字
		/// </summary>
		public const string Field_ContainOracleKeyWord_Key = "1-14";
		/// <summary>
		/// 指标[ID:{0},标识:{1},标题:{2}]标识不能含有Oracle关键字
		/// </summary>
		public const string Field_ContainOracleKeyWord_Des = "指标[ID:{0},标识:{1},标题:{2}]标识不能含有Oracle关键字";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Field_ContainOracleKeyWord_Type = ExceptionUpdateType.Manual;
		/// <summary>
		/// 标识不唯一
		/// </summary>
		public const string Table_FieldCodeNotUnique_Key = "1-15";
		/// <summary>
		/// 存储表 [ID:{0},标识:{1},标题:{2}]下指标  [ID:{3},标识:{4},标题:{5}]标识不唯一
		/// </summary>
		public const string Table_FieldCodeNotUnique_Title = "存储表 [ID:{0},标识:{1},标题:{2}]下指标  [ID:{3},标识:{4},标题:{5}]标识不唯一";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_FieldCodeNotUnique_Type = ExceptionUpdateType.Manual;
		#endregion

		#region Table 存储表
		/// <summary>
		/// 存储表错误类型字头
		/// </summary>
		public const string TableType  = "2-";

		/// <summary>
		/// 数据链接对应的存储表业务主键的顺序必须和任务上的主控实体顺序一致
		/// </summary>
		public const string DataLink_BizTableKeyOrdersKey = "2-01";
		/// <summary>
		/// 链接对应指标所在存储表 [ID:{0},标识:{1},标题:{2}] 的业务主键的顺序，必须和所属任务 [ID:{3},标识:{4},标题:{5}] 上的主控实体主键顺序一致
		/// </summary>
		public const string DataLink_BizTableKeyOrdersDes = "链接对应指标所在存储表 [ID:{0},标识:{1},标题:{2}] 的业务主键的顺序，必须和所属任务 [ID:{3},标识:{4},标题:{5}] 上的主控实体主键顺序一致";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType DataLink_BizTableKeyOrders_Type = ExceptionUpdateType.Auto;

		/// <summary>
		/// 数据链接对应的存储表的业务主键必须包含任务的主控实体
		/// </summary>
		public const string DataLink_LinkFieldsOwnerTableKeyMustContainTaskEntityKey = "2-02";
		/// <summary>
		/// 链接对应指标所在存储表 [ID:{0},标识:{1},标题:{2}] 的业务主体集合必须包含任务 [ID:{3},标识:{4},标题:{5}] 全部主控实体
		/// </summary>
		public const string DataLink_LinkFieldsOwnerTableKeyMustContainTaskEntityDes = "链接对应指标所在存储表 [ID:{0},标识:{1},标题:{2}] 的业务主体集合必须包含任务 [ID:{3},标识:{4},标题:{5}] 全部主控实体";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType DataLink_LinkFieldsOwnerTableKeyMustContainTaskEntity_Type = ExceptionUpdateType.Manual;


		/// <summary>
		/// GroupID在分组表中不存在
		/// </summary>
		public const string Table_OwnerGroupNotExists_Key = "2-03";
		/// <summary>
		/// 存储表 [ID:{0},标识:{1},标题:{2}] 所属分组[ID:{3}]不存在
		/// </summary>
		public const string Table_OwnerGroupNotExists_Des = "存储表 [ID:{0},标识:{1},标题:{2}] 所属分组[ID:{3}]不存在";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_OwnerGroupNotExists_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 存储表的CODE不唯一
		/// </summary>
		public const string Table_CodeNotUnique_Key = "2-04";
		/// <summary>
		/// 存储表[ID:{0},标识:{1},标题:{2}]标识CODE不唯一
		/// </summary>
		public const string Table_CodeNotUnique_Des = "存储表[ID:{0},标识:{1},标题:{2}]标识CODE不唯一";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_CodeNotUnique_Type = ExceptionUpdateType.Manual;


		/// <summary>
		/// 存储表CODE使用了Oracle的关键字
		/// </summary>
		public const string Table_CodeIsOracleKeyWord_Key = "2-05";
		/// <summary>
		/// 存储表[ID:{0},标识:{1},标题:{2}]标识不能为Oracle保留字
		/// </summary>
		public const string Table_CodeIsOracleKeyWord_Des = "存储表[ID:{0},标识:{1},标题:{2}]标识不能为Oracle保留字";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_CodeIsOracleKeyWord_Type = ExceptionUpdateType.Manual;

		/// <summary>
		///  存储表下业务主键的个数不能超过8个 
		/// </summary>
		public const int Talbe_KeyCount_MaxSize = 8;
		/// <summary>
		///存储表下业务主键的个数不能超过8个 
		/// </summary>
		public const string Table_KeyCountReachMax_Key = "2-06";
		/// <summary>
		/// 存储表[ID:{0},标识:{1},标题:{2}]主键个数不能超过8个
		/// </summary>
		public const string Table_KeyCountReachMax_Des = "存储表[ID:{0},标识:{1},标题:{2}]主键个数不能超过8个";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_KeyCountReachMax_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 存储表上记录的主键ID在对应的指标中不能找到
		/// </summary>
		public const string Table_KeyFieldNotExists_Key = "2-07";
		/// <summary>
		/// 存储表[ID:{0},标识:{1},标题:{2}]主键指标[ID:{3}]不存在
		/// </summary>
		public const string Table_KeyFieldNotExists_Des = "存储表[ID:{0},标识:{1},标题:{2}]主键指标[ID:{3}]不存在";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_KeyFieldNotExists_Type = ExceptionUpdateType.Manual;


		/// <summary>
		/// 存储表上对应的主键包含非法字符
		/// </summary>
		public const string Table_KeyContainSpWord_Key = "2-08";
		/// <summary>
		/// 存储表[ID:{0},标识:{1},标题:{2}]标识中只能包含字母、数字、下划线，且只能以字母开头
		/// </summary>
		public const string Table_KeyContainSpWord_Des = "存储表[ID:{0},标识:{1},标题:{2}]标识中只能包含字母、数字、下划线，且只能以字母开头";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_KeyContainSpWord_Type = ExceptionUpdateType.Manual;


		/// <summary>
		/// 行标识指标不存在
		/// </summary>
		public const string Table_RowIDFieldNotExists_Key = "2-09";
		/// <summary>
		/// 存储表 [ID:{0},标识:{1},标题:{2}]的行标识指标[ID:{3}]不存在
		/// </summary>
		public const string Table_RowIDFieldNotExists_Des = "存储表 [ID:{0},标识:{1},标题:{2}]的行标识指标[ID:{3}]不存在";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_RowIDFieldNotExists_Type = ExceptionUpdateType.Manual;

		/// <summary>
		///  行标识指标存在于业务主键中
		/// </summary>
		public const string Table_RowIDFieldExistsInKeyFields_Key = "2-10";
		/// <summary>
		/// 存储表 [ID:{0},标识:{1},标题:{2}]的行标识指标[ID:{3}]不能存在于业务主键中
		/// </summary>
		public const string Table_RowIDFieldExistsInKeyFields_Des = "存储表 [ID:{0},标识:{1},标题:{2}]的行标识指标[ID:{3}]不能存在于业务主键中";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_RowIDFieldExistsInKeyFields_Type = ExceptionUpdateType.Manual;

		/// <summary>
		///  时期值指标不存在
		/// </summary>
		public const string Table_PeriodFieldNotExists_Key = "2-11";
		/// <summary>
		/// 存储表 [ID:{0},标识:{1},标题:{2}]上的时期值指标[ID:{3}]不存在
		/// </summary>
		public const string Table_PeriodFieldNotExists_Des = "存储表 [ID:{0},标识:{1},标题:{2}]上的时期值指标[ID:{3}]不存在";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Table_PeriodFieldNotExists_Type = ExceptionUpdateType.Auto;
		/// <summary>
		/// 应手动处理的问题
		/// </summary>
		public const ExceptionUpdateType Table_PeriodFieldNotExistsBiz_Type=ExceptionUpdateType.Manual;

		/// <summary>
		///  时期值指标必须包含在业务主键中
		/// </summary>
		public const string Table_PeriodFieldMustInKeyFields_Key = "2-12";
		/// <summary>
		/// 存储表 [ID:{0},标识:{1},标题:{2}]上的时期值指标[ID:{3}]必须是业务主键
		/// </summary>
		public const string Table_PeriodFieldMustInKeyFields_Des = "存储表 [ID:{0},标识:{1},标题:{2}]上的时期值指标[ID:{3}]必须是业务主键";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_PeriodFieldMustInKeyFields_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 存储表Name和Code不相等
		/// </summary>
		public const string Table_CodeNotEqualName_Key = "2-13";
		/// <summary>
		/// 存储表 [ID:{0},标识:{1},标题:{2}]的 Code和Name建议相同
		/// </summary>
		public const string Table_CodeNotEqualName_Des = "存储表 [ID:{0},标识:{1},标题:{2}]的 Code和Name建议相同";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Table_CodeNotEqualName_Type = ExceptionUpdateType.Auto;

		/// <summary>
		///  指标不为空
		/// </summary>
		public const string Table_FieldKeyNotNull_Key = "2-14";
		/// <summary>
		/// 存储表 [ID:{0},标识:{1},标题:{2}]的主键指标不能设置为空属性
		/// </summary>
		public const string Table_FieldKeyNotNull_Des = "存储表 [ID:{0},标识:{1},标题:{2}]的主键指标不能设置为空属性";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Table_FieldKeyNotNull_Type = ExceptionUpdateType.Auto;

		/// <summary>
		///  指标个数超标
		/// </summary>
		public const string Table_OwnFieldsOverMaxnum_Key = "2-15";
		/// <summary>
		/// 存储表 [ID:{0},标识:{1},标题:{2}]下的指标个数不能超过950个
		/// </summary>
		public const string Table_OwnFieldsOverMaxnum_Title = "存储表 [ID:{0},标识:{1},标题:{2}]下的指标个数不能超过950个";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_OwnFieldsOverMaxnum_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// This is the limit the check compares against. It must stay in step with the figure of
		/// 950 written into the Table_OwnFieldsOverMaxnum_Title message.
		/// </summary>
		public const int Table_OwnFieldsOverMaxnum = 950;

		/// <summary>
		///  存储表下不存在指标
		/// </summary>
		public const string Table_NotContainFiels_Key = "2-16";
		/// <summary>
		/// 存储表 [ID:{0},标识:{1},标题:{2}]下必须存在指标
		/// </summary>
		public const string Table_NotContainFiels_Title = "存储表 [ID:{0},标识:{1},标题:{2}]下必须存在指标";
		/// <summary>
		/// 不验证
		/// </summary>
		public const ExceptionUpdateType Table_NotContainFiels_Type = ExceptionUpdateType.UnHandler;

		/// <summary>
		///  实体视图不能存在多个默认视图
		/// </summary>
		public const string Table_CanOwnOneDefaultView_Key = "2-17";
		/// <summary>
		/// 存储表[ID:{0},标识:{1},标题:{2}]只能存在一个默认视图
		/// </summary>
		public const string Table_CanOwnOneDefaultView_Title = "存储表[ID:{0},标识:{1},标题:{2}]只能存在一个默认视图";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_CanOwnOneDefaultView_Type = ExceptionUpdateType.Manual;

		/// <summary>
		///  实体视图必须有一个默认视图
		/// </summary>
		public const string Table_MustHasOnlyOneDefaultView_Key = "2-18";
		/// <summary>
		/// 存储表[ID:{0},标识:{1},标题:{2}]必须有一个默认视图
		/// </summary>
		public const string Table_MustHasOnlyOneDefaultView_Title = "存储表[ID:{0},标识:{1},标题:{2}]必须有一个默认视图";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_MustHasOnlyOneDefaultView_Type = ExceptionUpdateType.Manual;

		/// <summary>
		///  实体表必须包含视图
		/// </summary>
		public const string Table_EntityViewCountIsZero_Key = "2-19";
		/// <summary>
		/// 存储表[ID:{0},标识:{1},标题:{2}]下没有视图
		/// </summary>
		public const string Table_EntityViewCountIsZero_Title = "存储表[ID:{0},标识:{1},标题:{2}]下没有视图";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Table_EntityViewCountIsZero_Type = ExceptionUpdateType.Manual;

		/// <summary>
		///  浮动表必须包含顺序号或浮动行编码
		/// </summary>
		public const string Region_FlowRegionNotContainOrder_Key = "2-20";
		/// <summary>
		/// 浮动表[ID:{0},标识:{1},标题:{2}]不包含顺序号或浮动行编码
		/// </summary>
		public const string Region_FlowRegionNotContainOrder_Title = "浮动表[ID:{0},标识:{1},标题:{2}]不包含顺序号或浮动行编码";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Region_FlowRegionNotContainOrder_Type = ExceptionUpdateType.Manual;

		#endregion

		#region EntityView 实体视图

		/// <summary>
		/// 实体视图错误类型字头
		/// </summary>
		public const string EntityViewType  = "3-";

		/// <summary>
		/// 视图显示指标字段不能为空
		/// </summary>
		public const string View_CaptionFieldStrNotNull_Key = "3-01";
		/// <summary>
		/// 视图[ID:{0},标题:{1}] 显示标题字段不能为空
		/// </summary>
		public const string View_CaptionFieldStrNotNull_Des = "视图[ID:{0},标题:{1}] 显示标题字段不能为空";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType View_CaptionFieldStrNotNull_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 视图记录的显示标题字段格式不正确
		/// </summary>
		public const string View_CaptionFieldStrFormatError_Key = "3-02";
		/// <summary>
		/// 视图[ID:{0},标题:{1}]显示标题字段[{2}]格式不正确
		/// </summary>
		public const string View_CaptionFieldStrFormatError_Des = "视图[ID:{0},标题:{1}]显示标题字段[{2}]格式不正确";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType View_CaptionFieldStrFormatError_Type = ExceptionUpdateType.Manual;


		/// <summary>
		///  视图记录的显示标题字段表达式中指标不存在
		/// </summary>
		public const string View_CaptionFieldsNotExists_Key = "3-03";
		/// <summary>
		/// 视图[ID:{0},标题:{1}]显示标题字段中的指标[{2}]不存在
		/// </summary>
		public const string View_CaptionFieldsNotExists_Des = "视图[ID:{0},标题:{1}]显示标题字段中的指标[{2}]不存在";
		/// <summary>
		/// 手动
		/// </summary>
		public const ExceptionUpdateType View_CaptionFieldsNotExists_Type = ExceptionUpdateType.Manual;

		/// <summary>
		///  视图记录的CSS样式ID指标不存在
		/// </summary>
		public const string View_CssIDFieldNotExists_Key = "3-04";

		/// <summary>
		/// 视图[ID:{0},标题:{1}]的Css样式ID指标[{2}]不存在
		/// </summary>
		public const string View_CssIDFieldNotExists_Des = "视图[ID:{0},标题:{1}]的Css样式ID指标[{2}]不存在";
		/// <summary>
		/// 手动处理
		/// </summary>


		public const ExceptionUpdateType View_CssIDFieldNotExists_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 视图上的父节点指标字段ID不正确
		/// </summary>
		public const string View_ParentPointerFieldIDNotValid_Key = "3-05";
		/// <summary>
		/// 视图[ID:{0},标题:{1}]的父节点字段[{2}]不合法
		/// </summary>
		public const string View_ParentPointerFieldIDNotValid_Des = "视图[ID:{0},标题:{1}]的父节点字段[{2}]不合法";
		/// <summary>
		/// 手动
		/// </summary>
		public const ExceptionUpdateType View_ParentPointerFieldIDNotValid_Type = ExceptionUpdateType.Manual;

		/// <summary>
		///  视图记录的父节点指标字段对应指标不存在
		/// </summary>
		public const string View_ParentPointerFieldIDNotExists_Key = "3-06";
		/// <summary>
		/// 视图[ID:{0},标题:{1}]的父节点指标字段对应指标[ID:{2}]不存在
		/// </summary>
		public const string View_ParentPointerFieldIDNotExists_Des = "视图[ID:{0},标题:{1}]的父节点指标字段对应指标[ID:{2}]不存在";
		/// <summary>
		/// 手动
		/// </summary>
		public const ExceptionUpdateType View_ParentPointerFieldIDNotExists_Type = ExceptionUpdateType.Manual;

		/// <summary>
		///  视图上的排序字段表达式不正确
		/// </summary>
		public const string View_SortFieldsListNotValid_Key = "3-07";
		/// <summary>
		/// 视图[ID:{0},标题:{1}]的排序字段表达式[{2}]不正确
		/// </summary>
		public const string View_SortFieldsListNotValid_Des = "视图[ID:{0},标题:{1}]的排序字段表达式[{2}]不正确";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType View_SortFieldsListNotValid_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 视图中记录的排序字段在视图对应的存储表中不存在
		/// </summary>
		public const string View_OnwerTableNotExistsSortField_Key = "3-08";
		/// <summary>
		/// 视图上记录的排序字段[{4}]不正确，视图对应的表[ID:{0},标识:{1},标题:{2}]下不存在[CODE:{3}]的指标
		/// </summary>
		public const string View_OnwerTableNotExistsSortField_Des = "视图上记录的排序字段[{4}]不正确，视图对应的表[ID:{0},标识:{1},标题:{2}]下不存在[CODE:{3}]的指标";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType View_OnwerTableNotExistsSortField_Type = ExceptionUpdateType.Manual;


		/// <summary>
		///   视图所属存储表不存在
		/// </summary>
		public const string View_OnwenTableNotExists_Key = "3-09";
		/// <summary>
		/// 视图[ID:{0},标题:{1}]对应的存储表[ID:{2}]不存在
		/// </summary>
		public const string View_OnwenTableNotExists_Des = " 视图[ID:{0},标题:{1}]对应的存储表[ID:{2}]不存在";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType View_OnwenTableNotExists_Type = ExceptionUpdateType.Auto;

		/// <summary>
		///  实体视图记录的行过滤条件不符合语法检查
		/// </summary>
		public const string View_RowFilterExprNotValid_Key = "3-10";
		/// <summary>
		/// 实体视图[ID:{0},标题:{1}]过滤条件[{2}]必须通过语法检查:[{3}]
		/// </summary>
		public const string View_RowFilterExprNotValid_Des = "实体视图[ID:{0},标题:{1}]过滤条件[{2}]必须通过语法检查:[{3}]";
		/// <summary>
		/// 手动
		/// </summary>
		public const ExceptionUpdateType View_RowFilterExprNotValid_Type = ExceptionUpdateType.Manual;
		#endregion

		#region Task 任务
		/// <summary>
		/// 任务错误类型字头
		/// </summary>
		public const string TaskType  = "4-";

		/// <summary>
		/// 任务标识必须全局唯一
		/// </summary>
		public const string Task_TaskSginUnique_Key = "4-01";
		/// <summary>
		/// 任务[ID:{0},标题:{1}]标识[{2}]必须全局唯一
		/// </summary>
		public const string Task_TaskSginUnique_Des = "任务[ID:{0},标题:{1}]标识[{2}]必须全局唯一";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Task_TaskSginUnique_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 任务前缀必须全局唯一
		/// </summary>
		public const string Task_TaskFileFixUnique_Key = "4-02";
		/// <summary>
		/// 任务[ID:{0},标题:{1}]前缀[{2}]必须全局唯一
		/// </summary>
		public const string Task_TaskFileFixUnique_Des = "任务[ID:{0},标题:{1}]前缀[{2}]必须全局唯一";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Task_TaskFileFixUnique_Type = ExceptionUpdateType.Manual;



		/// <summary>
		/// 任务上记录的主控实体ID必须存在
		/// </summary>
		public const string Task_TaskMasterEntityViewIDNotExists_Key = "4-03";
		/// <summary>
		/// 任务的主控实体ID[{0}]必须存在
		/// </summary>
		public const string Task_TaskMasterEntityViewIDNotExists_Des= "任务的主控实体ID[{0}]必须存在";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Task_TaskMasterEntityViewIDNotExists_Type = ExceptionUpdateType.Manual;


		/// <summary>
		/// 任务的主控实体存在重复
		/// </summary>
		public const string Task_EntityFieldsExistsSameItem_Key = "4-04";

		/// <summary>
		/// 任务[ID:{0},标题:{1}]前缀[{2}]的主控实体[{3}]存在重复
		/// </summary>
		public const string Task_EntityFieldsExistsSameItem_Title = "任务[ID:{0},标题:{1}]前缀[{2}]的主控实体[{3}]存在重复";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Task_EntityFieldsExistsSameItem_Type = ExceptionUpdateType.Auto;
		#endregion

		#region Form 表单
		/// <summary>
		/// 表单错误类型字头
		/// </summary>
		public const string FormType  = "5-";

		/// <summary>
		/// 私有表单标识必须任务内唯一
		/// </summary>
		public const string Form_PrivateUniqueInTask_Key = "5-01";
		/// <summary>
		/// 私有表单[ID:{0},标识:{1},标题:{2}]标识任务内必须唯一
		/// </summary>
		public const string Form_PrivateUniqueInTask_Des = "私有表单[ID:{0},标识:{1},标题:{2}]标识任务内必须唯一";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Form_PrivateUniqueInTask_Type = ExceptionUpdateType.Manual;
		/// <summary>
		/// 共常表单标识必须全局唯一
		/// </summary>
		public const string Form_CommonGlobalUnique_Key = "5-02";
		/// <summary>
		/// 共享表单[ID:{0},标识:{1},标题:{2}]标识全局必须唯一
		/// </summary>
		public const string Form_CommonGlobalUnique_Des = "共享表单[ID:{0},标识:{1},标题:{2}]标识全局必须唯一";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Form_CommonGlobalUnique_Type = ExceptionUpdateType.Manual;


		/// <summary>
		/// 表单上记录的表单适用条件必须通过语法检查
		/// </summary>
		public const string Form_ActiveConditionIsValid_Key = "5-03";
		/// <summary>
		/// 表单[ID:{0},标识:{1},标题:{2}]的适用条件[{3}]必须符合语法检查:[{4}]
		/// </summary>
		public const string Form_ActiveConditionIsValid_Des = "表单[ID:{0},标识:{1},标题:{2}]的适用条件[{3}]必须符合语法检查:[{4}]";
		/// <summary>
		/// 不处理
		/// </summary>
		public const ExceptionUpdateType Form_ActiveConditionIsValid_Type = ExceptionUpdateType.UnHandler;

		/// <summary>
		/// 任务不存在
		/// </summary>
		public const string Form_OwnTaskNotExists_Key = "5-04";
		/// <summary>
		/// 表单[ID:{0},标识:{1},标题:{2}]的任务[ID:{3}]不存在
		/// </summary>
		public const string Form_OwnTaskNotExists_Title = "表单[ID:{0},标识:{1},标题:{2}]的任务[ID:{3}]不存在";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Form_OwnTaskNotExists_Type = ExceptionUpdateType.Auto;


		/// <summary>
		/// 分组不存在
		/// </summary>
		public const string Form_OwnGroupNotExists_Key = "5-05";
		/// <summary>
		/// 表单[ID:{0},标识:{1},标题:{2}]的所属分组[ID:{3}]不存在
		/// </summary>
		public const string Form_OwnGroupNotExists_Title = "表单[ID:{0},标识:{1},标题:{2}]的所属分组[ID:{3}]不存在";		
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Form_OwnGroupNotExists_Type = ExceptionUpdateType.Auto;

		/// <summary>
		/// 表单不存在所属分组
		/// </summary>
		public const string Form_FormNotHasGroup_Key = "5-06";
		/// <summary>
		/// 表单[ID:{0},标识:{1},标题:{2}]不属于任何分组
		/// </summary>
		public const string Form_FormNotHasGroup_Title = "表单[ID:{0},标识:{1},标题:{2}]不属于任何分组";
		/// <summary>
		/// 手工&自动 处理
		/// </summary>
		public const ExceptionUpdateType Form_FormNotHasGroup_Type = ExceptionUpdateType.Manual | ExceptionUpdateType.Auto;

		/// <summary>
		///  表单的二进制数据异常（包括空表单等）
		/// </summary>
		public const string Form_FormBinaryDataError_Key = "5-07";
		/// <summary>
		/// 表单[ID:{0},标识:{1},标题:{2}]的表样信息异常（如空表样）
		/// </summary>
		public const string Form_FormBinaryDataError_Title = "表单[ID:{0},标识:{1},标题:{2}]的表样信息异常（如空表样）";
		/// <summary>
		/// 不处理
		/// </summary>
		public const ExceptionUpdateType Form_FormBinaryDataError_Type = ExceptionUpdateType.UnHandler;

		/// <summary>
		/// Error code for a form whose Order value is empty. Its message and handling type follow
		/// below.
		/// </summary>
		public const string Form_FromOrderIsNull_Key = "5-08";
		/// <summary>
		/// 表单[ID:{0},标识:{1},标题:{2}]的Order字段值为空
		/// </summary>
		public const string Form_FromOrderIsNull_Title = "表单[ID:{0},标识:{1},标题:{2}]的Order字段值为空";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Form_FromOrderIsNull_Type = ExceptionUpdateType.Auto;


		#endregion

		#region Region 区域
		/// <summary>
		/// 区域错误类型字头
		/// </summary>
		public const string RegionType  = "6-";

		/// <summary>
		/// 区域上记录的区域过滤条件必须通过语法检查
		/// </summary>
		public const string Region_FilterExpNotValid_Key = "6-01";
		/// <summary>
		/// 区域[ID:{0},标题:{1}]的过滤条件[{2}]不符合公式语法检查[{3}]
		/// </summary>
		public const string Region_FilterExpNotValid_Des = "区域[ID:{0},标题:{1}]的过滤条件[{2}]不符合公式语法检查[{3}]";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Region_FilterExpNotValid_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 目录字段指标不存在
		/// </summary>
		public const string Region_OrderFieldNotExists_Key = "6-02";
		/// <summary>
		/// 区域[ID:{0},标题:{1}]录入顺序字段记录的指标[ID:{2}]不存在
		/// </summary>
		public const string Region_OrderFieldNotExists_Des = "区域[ID:{0},标题:{1}]录入顺序字段记录的指标[ID:{2}]不存在";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Region_OrderFieldNotExists_Type = ExceptionUpdateType.Auto;

		/// <summary>
		/// 目录字段指标类型不正确
		/// </summary>
		public const string Region_OrderFieldTypeError_key = "6-03";
		/// <summary>
		/// 区域[ID:{0},标题:{1}]录入顺序字段指标类型必须为：字符型，整型
		/// </summary>
		public const string Region_OrderFieldTypeError_Des = "区域[ID:{0},标题:{1}]录入顺序字段指标类型必须为：字符型，整型";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Region_OrderFieldTypeError_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 区域所记录的SingleTableID不存在
		/// </summary>
		public const string Region_SingleTableIDNotExists_Key = "6-04";
		/// <summary>
		/// 区域单一数据来源ID[{0}]对应的存储表不存在
		/// </summary>
		public const string Region_SingleTableIDNotExists_Des = "区域单一数据来源ID[{0}]对应的存储表不存在";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Region_SingleTableIDNotExists_Type = ExceptionUpdateType.Auto;

		/// <summary>
		/// 区域所属的表单不存在
		/// </summary>
		public const string Region_OwnFormNotExists_key = "6-05";
		/// <summary>
		/// 区域[ID:{0},标题:{1}]所属的表单[ID:{2}]不存在
		/// </summary>
		public const string Region_OwnFormNotExists_Des = "区域[ID:{0},标题:{1}]所属的表单[ID:{2}]不存在";
		/// <summary>
		/// 手动处理 & 自动
		/// </summary>
		public const ExceptionUpdateType Region_OwnFormNotExists_Type = ExceptionUpdateType.Manual | ExceptionUpdateType.Auto;

		/// <summary>
		///  链接关联表不相同
		/// </summary>
		public const string Region_LinkFieldsInSameTable_Key = "6-06";
		/// <summary>
		/// 区域[ID:{0},标题:{1}]下所有链接对应的指标存在于同一个存储表，则区域SingleTableID必须于此相同
		/// </summary>
		public const string Region_LinkFieldsInSameTable_Des = "区域[ID:{0},标题:{1}]下所有链接对应的指标存在于同一个存储表，则区域SingleTableID必须于此相同";
		/// <summary>
		/// 区域[ID:{0},标题:{1}]下所有链接对应的指标存在于不同的存储表，则区域SingleTableID必须为0
		/// </summary>
		public const string Region_LinkFieldsInSameTable_Des1 = "区域[ID:{0},标题:{1}]下所有链接对应的指标存在于不同的存储表，则区域SingleTableID必须为0";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Region_LinkFieldsInSameTable_Type = ExceptionUpdateType.Auto;

		/// <summary>
		/// 区域排序规则不正确
		/// </summary>
		public const string Region_SortFieldStrNotValid_Key = "6-07";
		/// <summary>
		/// 区域[ID:{0},标题:{1}]排序字段[{2}]不符合规则
		/// </summary>
		public const string Region_SortFieldStrNotValid_Title = "区域[ID:{0},标题:{1}]排序字段[{2}]不符合规则";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Region_SortFieldStrNotValid_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 排序字段正则表达式
		/// </summary>
		public const string RegExp_RegionSortFiels = @"^(\w+\[\w+\][+-];)*\w+\[\w+\][+-];*$";
		#endregion

		#region DataLink 数据链接
		/// <summary>
		/// 数据链接错误类型字头
		/// </summary>
		public const string DataLinkType  = "7-";

		/// <summary>
		/// 数据链接的选择视图和链接对应的指标的引用实体表必须相同
		/// </summary>
		public const string DataLink_LinkRefFieldOwnerTableEqualSelectViewTable_Key = "7-03";
		/// <summary>
		/// 链接对应的指标存在引用实体，则引用实体[ID:{3},标识:{4},标题:{5}] 和链接视图所属的实体表 [ID:{0},标识:{1},标题:{2}] 必须一致
		/// </summary>
		public const string DataLink_LinkRefFieldOwnerTableEqualSelectViewTable_Des = "链接对应的指标存在引用实体，则引用实体[ID:{3},标识:{4},标题:{5}] 和链接视图所属的实体表 [ID:{0},标识:{1},标题:{2}] 必须一致";
		/// <summary>
		/// 链接[ ID:{0},标题{1} ]对应的指标[ID:{2}]存在引用实体，则引用的实体和链接视图[ID:{3}]所属实体必须一致
		/// </summary>
		public const string DataLink_LinkRefFieldOwnerTableEqualSelectViewTable_Des1 = "链接[ ID:{0},标题{1} ]对应的指标[ID:{2}]存在引用实体，则引用的实体和链接视图[ID:{3}]所属实体必须一致";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType DataLink_LinkRefFieldOwnerTableEqualSelectViewTable_Type = ExceptionUpdateType.Auto;

		/// <summary>
		///  数据链接所属的区域不存在
		/// </summary>
		public const string DataLink_LinkOwnerRegionNotExits_Key = "7-04";
		///  <summary>
		/// 数据链接[ID:{0},标题:{1}]所属的区域[ID:{2}]不存在
		///  </summary>
		public const string DataLink_LinkOwnerRegionNotExits_Des = "数据链接[ID:{0},标题:{1}]所属的区域[ID:{2}]不存在";
		/// <summary>
		/// 手动和自动
		/// </summary>
		public const ExceptionUpdateType DataLink_LinkOwnerRegionNotExits_Type = ExceptionUpdateType.Manual | ExceptionUpdateType.Auto;

		/// <summary>
		///  数据链接记录的指标ID在指标中不存在
		/// </summary>
		public const string DataLink_LinkFieldNotExits_Key = "7-05";
		/// <summary>
		/// 数据链接 [ID:{0},标题:{1}] 记录的指标[ID:{2}]没有对应的指标
		/// </summary>
		public const string DataLink_LinkFieldNotExits_Des = "数据链接 [ID:{0},标题:{1}] 记录的指标[ID:{2}]没有对应的指标";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType DataLink_LinkFieldNotExits_Type = ExceptionUpdateType.Auto;

		/// <summary>
		/// 数据链接的选择器视图不存在
		/// </summary>
		public const string Datalink_SelectedViewIDNotExists_Key = "7-06";
		/// <summary>
		/// 数据链接[ID:{0},标题:{1}]选择器视图[ID:{2}]不存在
		/// </summary>
		public const string Datalink_SelectedViewIDNotExists_Des = "数据链接[ID:{0},标题:{1}]选择器视图[ID:{2}]不存在";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType Datalink_SelectedViewIDNotExists_Type = ExceptionUpdateType.Auto;



		/// <summary>
		/// 如果数据链接对应的指标不引用实体，则数据链接的选择表示必须为0
		/// </summary>
		public const string DataLink_LinkRefFieldIsZeroSelectedViewMustNull_Key = "7-07";
		/// <summary>
		/// 数据链接[ID:{0},标题:{1}]对应的指标[ID:{2},标识:{3},标题:{4}]不存在引用，则链接上的所选视图必须为0
		/// </summary>
		public const string DataLink_LinkRefFieldIsZeroSelectedViewMustNull_Des = "数据链接[ID:{0},标题:{1}]对应的指标[ID:{2},标识:{3},标题:{4}]不存在引用，则链接上的所选视图必须为0";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType DataLink_LinkRefFieldIsZeroSelectedViewMustNull_Type = ExceptionUpdateType.Auto;

		/// <summary>
		/// 链接表达式解析问题
		/// </summary>
		public const string DataLink_LinkExpValid_Key = "7-08";

		/// <summary>
		/// 数据链接[ID:{0},标题:{1}]对应的表达式[{2}]必须通过语法检查
		/// </summary>
		public const string DataLink_LinkExpValid_Des = "数据链接[ID:{0},标题:{1}]对应的表达式[{2}]必须通过语法检查";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType DataLink_LinkExpValid_Type = ExceptionUpdateType.Manual;
		#endregion



		#region 表单分组树

		/// <summary>
		/// Group prefix for the form-group codes "10-xx". It is private, so it is not visible
		/// outside this class.
		/// </summary>
		private const string FormGroupType = "10-";

		/// <summary>
		/// 分组对象中检测自身是否存在循环引用
		/// </summary>
		public const string FmGroup_CycleRef_Key = "10-01";
		/// <summary>
		/// 表单分组[ID:{0},标题:{1}]与分组[ID:{2},标题:{3}]之间存在循环引用
		/// </summary>
		public const string FmGroup_CycleRef_Title = "表单分组[ID:{0},标题:{1}]与分组[ID:{2},标题:{3}]之间存在循环引用";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType FmGroup_CycleRef_Type = ExceptionUpdateType.Manual ;

		/// <summary>
		/// OwnGroupID不为0，但记录的分组无法在指标表中找到
		/// </summary>
		public const string FmGroup_OwnGroupNotExists_Key = "10-02";
		/// <summary>
		/// 表单分组[ID:{0},标题:{1}]所属的分组ID[{2}]不存在
		/// </summary>
		public const string FmGroup_OwnGroupNotExists_Title = "表单分组[ID:{0},标题:{1}]所属的分组ID[{2}]不存在";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType FmGroup_OwnGroupNotExists_Type = ExceptionUpdateType.Auto;

		/// <summary>
		/// 表单分组的Order字段值为空
		/// </summary>
		public const string FmGroup_OrderIsNull_Key = "10-03";
		/// <summary>
		/// 表单分组[ID:{0},标题:{1}]的Order字段值为空
		/// </summary>
		public const string FmGroup_OrderIsNull_Title = "表单分组[ID:{0},标题:{1}]的Order字段值为空";
		/// <summary>
		/// 自动处理
		/// </summary>
		public const ExceptionUpdateType FmGroup_OrderIsNull_Type = ExceptionUpdateType.Auto ;

		#endregion


		#region 打印模板

		/// <summary>
		/// Group prefix for the print-template codes "11-xx". It is private, like the form-group
		/// prefix above.
		/// </summary>
		private const string PrintType = "11-";
		/// <summary>
		/// 打印模板中所属的方案不存在
		/// </summary>
		public const string Pt_OwnPrintTempletNotExists_Key = "11-01";
		/// <summary>
		/// 打印模板[ID:{0},标题:{1}]所属的方案[ID:{2}]不存在
		/// </summary>
		public const string Pt_OwnPrintTempletNotExists_Title = "打印模板[ID:{0},标题:{1}]所属的方案[ID:{2}]不存在";
		/// <summary>
		/// 手动处理
		/// </summary>	
		public const ExceptionUpdateType Pt_OwnPrintTempletNotExists_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 打印模板中所属的表单不存在
		/// </summary>
		public const string Pt_OwnFormNotExists_Key = "11-02";
		/// <summary>
		/// 打印模板[ID:{0},标题:{1}]所属的表单[ID:{2}]不存在
		/// </summary>
		public const string Pt_OwnFormNotExists_Title = "打印模板[ID:{0},标题:{1}]所属的表单[ID:{2}]不存在";
		/// <summary>
		/// 手动处理
		/// </summary>	
		public const ExceptionUpdateType Pt_OwnFormNotExists_Type = ExceptionUpdateType.Manual;

		#endregion

		#region FormulaScheme
		/// <summary>
		/// 公式方案错误类型字头
		/// </summary>
		public const string FormulaSchemeType  = "8-";


		/// <summary>
		/// 方案所属的任务不存在
		/// </summary>
		public const string FmlScheme_OwnerTaskNotExists_Key = "8-01";
		/// <summary>
		/// 公式方案[ID:{0},标题:{1}]所属的任务[ID:{2}]不存在
		/// </summary>
		public const string FmlScheme_OwnerTaskNotExists_Title = "公式方案[ID:{0},标题:{1}]所属的任务[ID:{2}]不存在";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType FmlScheme_OwnerTaskNotExists_Type = ExceptionUpdateType.Manual;

		#endregion

		#region Formula
		/// <summary>
		/// 公式错误类型字头
		/// </summary>
		private const string FormulaType  = "9-";

		/// <summary>
		/// 公式所属的方案不存在
		/// </summary>
		public const string Fml_OwnerSchemeNotExists_Key = "9-01";
		/// <summary>
		/// 公式[ID:{0},CODE:{1},Exp:{2}]所属的方案[ID:{3}]不存在
		/// </summary>
		public const string Fml_OwnerSchemeNotExists_Title = "公式[ID:{0},CODE:{1},Exp:{2}]所属的方案[ID:{3}]不存在";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Fml_OwnerSchemeNotExists_Type = ExceptionUpdateType.Manual;

		/// <summary>
		/// 公式执行有错
		/// </summary>
		public const string Fml_FormulaNotValid_Key = "9-02";
		public const string Fml_FormulaNotValid_Des = "";
		/// <summary>
		/// 手动处理
		/// </summary>
		public const ExceptionUpdateType Fml_FormulaNotValid_Type = ExceptionUpdateType.Manual;

		#endregion


		#endregion

	}
}
