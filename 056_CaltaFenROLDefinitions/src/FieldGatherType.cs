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
		/// additional (GatherParamsGetter)
		/// </summary>
		Additional = 8,
		/// <summary>
		/// any (GroupingQueryBuilder)
		/// </summary>
		ANY = 9,
		/// <summary>
		/// average (GroupingQuerySqlBuilder)
		/// </summary>
		Average = 10,
		/// <summary>
		/// avg (GroupingQueryBuilder)
		/// </summary>
		AVG = 11,
		Avg = AVG,
		avg = AVG,
		/// <summary>
		/// balance (GatherParamsGetter)
		/// </summary>
		Balance = 12,
		/// <summary>
		/// count (GatherType)
		/// </summary>
		COUNT = 13,
		Count = COUNT,
		count = COUNT,
		/// <summary>
		/// each row (GroupingQueryBuilder)
		/// </summary>
		EACH_ROW = 14,
		/// <summary>
		/// fg same (ReadonlyTableImpl)
		/// </summary>
		FG_SAME = 15,
		/// <summary>
		/// fgt none (AnalExecRegion)
		/// </summary>
		FGT_NONE = 16,
		/// <summary>
		/// field gather type general (DataParamDesignControl)
		/// </summary>
		FieldGatherType_General = 17,
		/// <summary>
		/// fieldgathertype normal (TaskDesignCtrl)
		/// </summary>
		FIELDGATHERTYPE_NORMAL = 18,
		/// <summary>
		/// ft average (StatGroupCondition)
		/// </summary>
		ftAverage = 19,
		/// <summary>
		/// ft count (StatGroupCondition)
		/// </summary>
		ftCount = 20,
		/// <summary>
		/// ft max (StatGroupCondition)
		/// </summary>
		ftMax = 21,
		/// <summary>
		/// ft min (StatGroupCondition)
		/// </summary>
		ftMin = 22,
		/// <summary>
		/// ft sum (StatGroupCondition)
		/// </summary>
		ftSum = 23,
		/// <summary>
		/// gt avg (SqlGeneraterBaseOld)
		/// </summary>
		gt_Avg = 24,
		/// <summary>
		/// gt count (SqlGeneraterBaseOld)
		/// </summary>
		gt_Count = 25,
		/// <summary>
		/// gt max (SqlGeneraterBaseOld)
		/// </summary>
		gt_Max = 26,
		/// <summary>
		/// gt min (SqlGeneraterBaseOld)
		/// </summary>
		gt_Min = 27,
		/// <summary>
		/// gt sum (SqlGeneraterBaseOld)
		/// </summary>
		gt_Sum = 28,
		/// <summary>
		/// keep (HistoryGroupingQueryBuilder)
		/// </summary>
		Keep = 29,
		/// <summary>
		/// max (GatherType)
		/// </summary>
		MAX = 30,
		Max = MAX,
		max = MAX,
		/// <summary>
		/// mean (GatherType)
		/// </summary>
		MEAN = 31,
		/// <summary>
		/// min (GatherType)
		/// </summary>
		MIN = 32,
		Min = MIN,
		min = MIN,
		NONE = FGT_NONE,
		None = FGT_NONE,
		/// <summary>
		/// non gather (GatherCondition)
		/// </summary>
		NonGather = 33,
		/// <summary>
		/// recalculate (GatherType)
		/// </summary>
		RECALCULATE = 34,
		/// <summary>
		/// records count (SqlGeneraterBaseMysql)
		/// </summary>
		RecordsCount = 35,
		/// <summary>
		/// sql gather (GroupingQueryBuilder)
		/// </summary>
		SQL_GATHER = 36,
		/// <summary>
		/// sum (GatherType)
		/// </summary>
		SUM = 37,
		Sum = SUM,
		sum = SUM,
		/// <summary>
		/// sum field value (SqlGeneraterBaseMysql)
		/// </summary>
		SumFieldValue = 38,
	}
}
