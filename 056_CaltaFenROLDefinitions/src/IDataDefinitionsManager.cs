using CaltaFen.ROL.Definitions.Data;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 描述：数据定义管理器接口.
	/// </summary>
	public interface IDataDefinitionsManager
	{
		/// <summary>
		/// 获取设计视图控制器.
		/// </summary>
		/// <returns>视图控制器</returns>
		IDataDefinitionsDesignController GetDesignTimeController();

		/// <summary>
		/// 获取运行视图控制器.
		/// </summary>
		/// <returns>视图控制器</returns>
		IDataDefinitionsRuntimeController GetRuntimeController();

		/// <summary>
		/// 获取实体查询视图设计控制器
		/// </summary>
		IEntityViewDesigntimeController GetEntityViewDesignTimeController();

		/// <summary>
		/// 获取实体查询视图运行时控制器
		/// </summary>
		IEntityViewRuntimeController GetEntityViewRuntimeController();

		/// <summary>
		/// Entity view runtime controller that checks authority, unlike
		/// GetEntityViewRuntimeController.
		/// </summary>
		IEntityViewRuntimeCtlWithAuth GetEntityViewRuntimeCtlWithAuth();
        

		/// <summary>
		/// 获取数据区域设计控制器
		/// </summary>
		IDataAreaDesignTimeManager GetDataAreaDesignTimeController();

		/// <summary>
		/// 获取数据区域运行控制器
		/// </summary>
		IDataAreaRuntimeManager GetDataAreaRuntimeController();

		/// <summary>
		/// 获取表权限设计时控制器
		/// </summary>
		ITableAuthDefineController GetTableAuthDesignTimeController();

		/// <summary>
		/// 获取表权限运行时控制器
		/// </summary>
		ITableAuthDefineController GetTableAuthRunTimeController();

		/// <summary>
		/// 获取参数表管理控制器
		/// </summary>
		IParamTableController GetParamTableController();

		/// <summary>
		/// 重置设计视图控制器.
		/// </summary>
		void ResetDesignTimeController();

		/// <summary>
		/// 重置运行视图控制器.
		/// </summary>
		void ResetRunTimeController();

		/// <summary>
		/// 创建<code>TableDefine</code>及<code>FieldDefine</code>之间、<code>FieldDefine</code>及<code>FieldDefine</code>之间、<code>TableDefine</code>及<code>TableDefine</code>之间的外键
		/// </summary>
		void CreateAllDefinitionTable();

		/// <summary>
		/// 创建所有序列（目前为<code>FormDefineStampSeq</code>及<code>DataLinkDefineStampSeq</code>）
		/// </summary>
		void CreateAllSequence();

		/// <summary>
		/// 检查<code>TableDefine</code>对应的物理表定义，如果检查通过，返回空字符串或null；如果检查没有通过，返回一个包含原因的字符串。
		/// </summary>
		string ExamineTableDefine(TableDefine tableDefine);

		/// <summary>
		/// 根据给定的<code>TableDefine</code>创建物理表
		/// </summary>
		void PublishTableDefine(TableDefine tableDefine);

		/// <summary>
		/// 根据给定的<code>TableDefine</code>列表创建物理表
		/// </summary>
		void PublishTableDefines(List<TableDefine> tableDefineList);
	}
}
