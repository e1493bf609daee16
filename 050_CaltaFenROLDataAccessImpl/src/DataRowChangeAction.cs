/*
 * A byte-sized, serializable set of actions a data row may need; the two X_ members extend the
 * three documented above.
 */
using System;
using com.miletra.expression.data;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl
{
	/// <summary>
	/// 用来表示行数据需要执行的操作;
	/// None,无需操作;
	/// Revoke,撤销该行数据(删除);
	/// Backout,回退版本;
	/// </summary>
	[Serializable]
	internal enum DataRowChangeAction : byte
	{
		None = 0,
		Revoke,
		Backout,
		X_AdjustEndVerDateForSync,
		X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod
	}
}
