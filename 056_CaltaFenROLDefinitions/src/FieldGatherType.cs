namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 指标汇总方式。
	/// </summary>
	public enum FieldGatherType :byte
	{
		/// <summary>
		/// 不汇总
		/// </summary>
		fg_None=0,
		/// <summary>
		/// 求和
		/// </summary>
		fg_Sum=1,
		/// <summary>
		/// 计数
		/// </summary>
		fg_Count=2,
		/// <summary>
		/// 平均值
		/// </summary>
		fg_Avg=3,
		/// <summary>
		/// 最小值
		/// </summary>
		fg_Min=4,
		/// <summary>
		/// 最大值
		/// </summary>
		fg_Max=5,
		/// <summary>
		/// 重新计算
		/// </summary>
		fg_ReCalculate=6,
		/// <summary>
		/// 预设：没有指标可取汇总方式时
		/// </summary>
		ForeSee=7,
		/// <summary>
		/// Additional: the value GatherParamsGetter.GetTables uses.
		/// </summary>
		Additional = 8,
		/// <summary>
		/// Any: the value GroupingQueryBuilder.CheckFieldsGatherType uses.
		/// </summary>
		ANY = 9,
		/// <summary>
		/// Average: the value GroupingQuerySqlBuilder.GetFieldGatherFunc uses.
		/// </summary>
		Average = 10,
		AVG = fg_Avg,
		Avg = fg_Avg,
		avg = fg_Avg,
		/// <summary>
		/// Balance: the value GatherParamsGetter.GetTables uses.
		/// </summary>
		Balance = 11,
		COUNT = fg_Count,
		Count = fg_Count,
		count = fg_Count,
		/// <summary>
		/// Each row: the value GroupingQueryBuilder.CheckFieldsGatherType uses.
		/// </summary>
		EACH_ROW = 12,
		/// <summary>
		/// Fg same: the value overrides.FixTotalFieldValue uses.
		/// </summary>
		FG_SAME = 13,
		FGT_NONE = fg_None,
		/// <summary>
		/// Field gather type general: the value DataParamDesignControl.CreateFieldDefine and DataParamDesignControl.CreateOrderField use.
		/// </summary>
		FieldGatherType_General = 14,
		/// <summary>
		/// Fieldgathertype normal: the value TaskDesignCtrl.CreateDefPeriodTable and TaskDesignCtrl.CreateDefWdTable use.
		/// </summary>
		FIELDGATHERTYPE_NORMAL = 15,
		/// <summary>
		/// Ft average: the value StatGroupCondition.GetStatWay uses.
		/// </summary>
		ftAverage = 16,
		ftCount = fg_Count,
		ftMax = fg_Max,
		ftMin = fg_Min,
		ftSum = fg_Sum,
		gt_Avg = fg_Avg,
		gt_Count = fg_Count,
		gt_Max = fg_Max,
		gt_Min = fg_Min,
		gt_Sum = fg_Sum,
		/// <summary>
		/// Keep: the value HistoryGroupingQueryBuilder.GetHistoryInfo uses.
		/// </summary>
		Keep = 17,
		MAX = fg_Max,
		Max = fg_Max,
		max = fg_Max,
		/// <summary>
		/// Mean: the value EI_Avg.ToFieldGatherType uses.
		/// </summary>
		MEAN = 18,
		MIN = fg_Min,
		Min = fg_Min,
		min = fg_Min,
		NONE = fg_None,
		None = fg_None,
		/// <summary>
		/// Non gather: the value FloatSetting.CheckData uses.
		/// </summary>
		NonGather = 19,
		RECALCULATE = fg_ReCalculate,
		/// <summary>
		/// Records count: the value SqlGeneraterBaseMysql.GetFieldsConnectStr and SqlGeneraterBaseMysql.GetSumFieldStr use.
		/// </summary>
		RecordsCount = 20,
		/// <summary>
		/// Sql gather: the value GroupingQueryBuilder.CheckFieldsGatherType uses.
		/// </summary>
		SQL_GATHER = 21,
		SUM = fg_Sum,
		Sum = fg_Sum,
		sum = fg_Sum,
		/// <summary>
		/// Sum field value: the value SqlGeneraterBaseMysql.GetFieldsConnectStr and SqlGeneraterBaseMysql.GetSumFieldStr use.
		/// </summary>
		SumFieldValue = 22,
	}
}
