/*
 * Contract for a provider that opens a data table for a DAO and master key values, fetches rows
 * one at a time with an optional flag for rows from an empty table, reads and writes single field
 * values within an execution context, and commits, closes the table and frees its command.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
	/// <summary>
	/// 数据域提供器接口
	/// <para>为其他提供数据域的基础</para>
	/// </summary>
	internal interface IRegionDataProvider
	{
		/// <summary>
		/// 表是不是已经打开
		/// </summary>
		bool TableOpened { get; }

		/// <summary>
		/// 打开数据表
		/// </summary>
		/// <param name="dao"></param>
		/// <param name="masterKeys">主维度值</param>
		void OpenDataTable(IDao dao, INameValueProvider masterKeys);

		void CommitDataTable(IContext context, INameValueProvider masterKeys);

		void CloseDataTable();

		void FreeDataCommand();

		/// <summary>
		/// 获取下一行数据
		/// </summary>
		/// <returns></returns>
		INameValueProvider FetchNextRow();

		/// <summary>
		/// 获取下一行数据,并标识是不是数据空表
		/// </summary>
		/// <param name="isFromNullTable"></param>
		/// <returns></returns>
		INameValueProvider FetchNextRow(out bool isFromNullTable);

		/// <summary>
		/// Reads one field's value as AbstractData from the data type, query field and field UID.
		/// </summary>
		AbstractData ReadFieldData(ROLExecContext context, int dataType,
			IQueryField queryField,
			int fieldUID);

		bool WriteFieldData(ROLExecContext context,
			QueryField queryField,
			Object dataObj);

	}
}
