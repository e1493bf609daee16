using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.query;
using com.miletra.expression.nodes;
using com.miletra.expression.query.impl;
using com.miletra.expression.executors;
using com.miletra.expression.data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Authority;
using CaltaFen.Nep.Security;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Data
{
	/// <summary>
	/// 实体数据管理接口，为编辑文档提供辅助
	/// </summary>
	internal interface IEntityDataManager
	{
		/// <summary>
		/// 按主键值查询维度成员数据。
		/// <para>如果 key 对应的数据不存在，则返回 NULL；如果有多条记录。仅保留第一条记录。</para>
		/// </summary>
		/// <param name="entityViewDefine">维度视图定义</param>
		/// <param name="key">主键值</param>
		/// <returns></returns>
		IDataRow FindByKey(IContext context, EntityViewDefine entityViewDefine, Object key);


		/// <summary>
		/// 查询下级维度节点的数据。
		/// <para>这个将根据实际情况转化为按 Parent/ParentsEx/ParentFromView 的方式查询</para>
		/// </summary>
		/// <param name="entityViewDefine"></param>
		/// <param name="key">节点的 ID</param>
		/// <param name="isKeyExist">出参，主键ID值是否存在</param>
		/// <returns></returns>
		IList<IDataRow> GetChildren(IContext context, EntityViewDefine entityViewDefine, Object key, out bool isKeyExist);

		/// <summary>
		/// 查询下级维度节点的 ID，不需要排序
		/// </summary>
		/// <param name="entityViewDefine"></param>
		/// <param name="key">父节点的 ID</param>
		/// <param name="childLevel">下级节点的层数</param>
		/// <param name="isKeyExist">出参，主键ID值是否存在</param>
		/// <returns></returns>
		IList<Object> GetChildCodes(IContext context, EntityViewDefine entityViewDefine, Object key, int childLevel, out bool isKeyExist);
	}
}
