using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 实体表数据校核检查值的数据库操作接口.
	/// </summary>
	public interface IEntityCheckUpRecordDao
	{
		/// <summary>
		/// 保存一些实体表数据校核检查值到数据库中,记录被保存到<code>EntityCheckUpRecord</code>表中
		/// </summary>
		/// <param name="record">实体表数据校核检查值</param>
		/// <returns>通过返回true,失败返回false</returns>
		bool Save(EntityCheckUpRecord[] record);

		/// <summary>
		/// 保存一些实体表数据校核设置的系数到数据库中,记录被保存到<code>EntityCheckUpDecrease</code>表中
		/// </summary>
		/// <param name="record">实体表数据校核设置的系数</param>
		/// <returns>通过返回true,失败返回false</returns>
		bool Save(EntityCheckUpDecrease[] record);

		/// <summary>
		/// 保存一个实体表数据校核检查值到数据库中,记录被保存到<code>EntityCheckUpRecord</code>表中
		/// </summary>
		/// <param name="record">实体表数据校核检查值</param>
		/// <returns>通过返回true,失败返回false</returns>
		bool Save(EntityCheckUpRecord record);

		/// <summary>
		/// 保存一个实体表数据校核设置的系数到数据库中,记录被保存到<code>EntityCheckUpDecrease</code>表中
		/// </summary>
		/// <param name="record">实体表数据校核设置的系数</param>
		/// <returns>通过返回true,失败返回false</returns>
		bool Save(EntityCheckUpDecrease record);

		/// <summary>
		/// 按任务指定全部查询,本方法查询到实体表数据校核设置的系数
		/// </summary>
		/// <param name="taskid">任务ID</param>
		/// <param name="period">实体表的时期</param>
		/// <returns>和任务绑定的实体表数据校核设置的系数</returns>
		IDictionary<string, EntityCheckUpDecrease> QueryAllRecordByTask(int taskid, string period);

		/// <summary>
		/// 进行实体表数据校核运算,行数最多为<code>EntityCheckUpCondition.MAX_ROW</code>行
		/// </summary>
		/// <param name="condition">实体表数据校核条件，可以指定<code>TaskDefine</code>、<code>TableDefine</code>、时期,指标集合和行区域</param>
		/// <param name="scop">条件中定制的行区域，数据范围。其值如下定义ForecastCheck.ALL 数据来源为预测和明细 / ForecastCheck.FORMDATA 数据来源为预测 /
		/// ForecastCheck.SERIAL 数据来源为明细</param>
		/// <param name="IsQueryHistory">是否查询增减系数，true表示查询增减系数，false表示不查询</param>
		/// <param name="context">上下文对象</param>
		/// <returns>
		/// 实体表数据校核结果<br/>
		/// 返回的结果集为嵌套结构的HashMap结构.<br/>
		/// 1) 外部HashMap的主键为行ID值<br/>
		/// 2) 内部的HashMap主键为指标代码<br/>
		/// 3) 内部HashMap的值为数据校核值<br/>
		/// 如果结果集行数大于<code>EntityCheckUpCondition.MAX_ROW</code>行将抛出异常
		/// </returns>
		IDictionary<int, IDictionary<string, EntityCheckUpRecord>> EntityCheckUp(EntityCheckUpCondition condition, string scop, bool IsQueryHistory, IContext context);
	}
}
