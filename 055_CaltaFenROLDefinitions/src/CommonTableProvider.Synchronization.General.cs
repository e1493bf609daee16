/*
 * Sets up two database objects for synchronization, each created only if it is not already
 * present. One is the sequence SEQ_SYNCHRONIZATION; the other is a table keyed on the single
 * column SID with nullable descriptive and setting columns. Nothing here links the sequence to SID
 * or makes either method call the other. The table follows the same pattern as the other table
 * creators: it fills a FieldItem dictionary, calls DboManager.CreateTable, then adds a primary key
 * built from the fields marked IsKey. Integer columns give their width through NumericPrecision
 * (10, 2 or 1) with ColumnSize 0, while Varchar columns use ColumnSize.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.Framework.CommonRules;


namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
		

/// <summary>
/// Only the name is set on the descriptor, so every other sequence setting is whatever
/// SequenceDescribe and DboManager use by default.
/// </summary>
private void CreateSeqSYNCHRONIZATION()
{ 
	SequenceDescribe sequence = new SequenceDescribe();
		sequence.Name="SEQ_SYNCHRONIZATION";
		// The existence check goes by both name and object type, so a table or other object named
		// SEQ_SYNCHRONIZATION does not stop the sequence from being created.
		if (DboManager.ObjectExsist(sequence.Name, DataBaseObjectType.Sequence))
		{
		  return;
		}

		DboManager.CreateSequence(sequence);

}
private void CreateTableSynchronization(string tableName)
{
	// An existing table is kept unchanged, so columns added to this list later are not added to a
	// table that is already there.
	if (DboManager.TableExsist(tableName))
	{
	  return;
	}

	Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
	// SID is the only key column and is NOT NULL, so every insert must supply it.
	FieldItem fip_Sid = new FieldItem()
	{	
	ColumnDbName = "SID", 
	ColumnName = "ID", 
	DbDataType = DataType.Integer,
	ColumnSize = 0,
	NumericPrecision = 10,
	NumericScale = 0,
	AllowDBNull = false,
	IsKey = true
	} ;
	
	fields.Add(fip_Sid.ColumnDbName, fip_Sid);

	FieldItem fip_CODE = new FieldItem()
	{	
	ColumnDbName = "CODE", 
	ColumnName = "代码", 
	DbDataType = DataType.Varchar,
	ColumnSize = 20,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_CODE.ColumnDbName, fip_CODE);

	FieldItem fip_TITLE = new FieldItem()
	{	
	ColumnDbName = "TITLE", 
	ColumnName = "名称", 
	DbDataType = DataType.Varchar,
	ColumnSize = 100,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_TITLE.ColumnDbName, fip_TITLE);

	FieldItem fip_SYNCHRONIZETYPE = new FieldItem()
	{	
	ColumnDbName = "SYNCHRONIZETYPE", 
	ColumnName = "同步类型", 
	DbDataType = DataType.Integer,
	ColumnSize = 0,
	NumericPrecision = 2,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_SYNCHRONIZETYPE.ColumnDbName, fip_SYNCHRONIZETYPE);

	FieldItem fip_ISINCREMENT = new FieldItem()
	{	
	ColumnDbName = "ISINCREMENT", 
	ColumnName = "是否增量同步", 
	DbDataType = DataType.Integer,
	ColumnSize = 0,
	NumericPrecision = 1,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_ISINCREMENT.ColumnDbName, fip_ISINCREMENT);

	FieldItem fip_ISSCHEDULTASK = new FieldItem()
	{	
	ColumnDbName = "ISSCHEDULTASK", 
	ColumnName = "配置为计划任务", 
	DbDataType = DataType.Integer,
	ColumnSize = 0,
	NumericPrecision = 1,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_ISSCHEDULTASK.ColumnDbName, fip_ISSCHEDULTASK);

	// SORDER is Varchar(10), so ordering by it in SQL compares text, for example "10" sorts before
	// "9".
	FieldItem fip_SORDER = new FieldItem()
	{	
	ColumnDbName = "SORDER", 
	ColumnName = "顺序", 
	DbDataType = DataType.Varchar,
	ColumnSize = 10,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_SORDER.ColumnDbName, fip_SORDER);

	FieldItem fip_USERID = new FieldItem()
	{	
	ColumnDbName = "USERID", 
	ColumnName = "用户ID", 
	DbDataType = DataType.Integer,
	ColumnSize = 0,
	NumericPrecision = 10,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_USERID.ColumnDbName, fip_USERID);

	FieldItem fip_SYNCHMODE = new FieldItem()
	{	
	ColumnDbName = "SYNCHMODE", 
	ColumnName = "同步模式", 
	DbDataType = DataType.Integer,
	ColumnSize = 0,
	NumericPrecision = 2,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_SYNCHMODE.ColumnDbName, fip_SYNCHMODE);

	// The source and target codes are Varchar(2), so any code longer than two characters will not
	// fit.
	FieldItem fip_SOURCEAREACODE = new FieldItem()
	{	
	ColumnDbName = "SOURCEAREACODE", 
	ColumnName = "源数据分区", 
	DbDataType = DataType.Varchar,
	ColumnSize = 2,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_SOURCEAREACODE.ColumnDbName, fip_SOURCEAREACODE);

	FieldItem fip_TARGETAREACODE = new FieldItem()
	{	
	ColumnDbName = "TARGETAREACODE", 
	ColumnName = "目标数据分区", 
	DbDataType = DataType.Varchar,
	ColumnSize = 2,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_TARGETAREACODE.ColumnDbName, fip_TARGETAREACODE);

	DboManager.CreateTable(tableName, fields);

	TableDescribe td = new TableDescribe()
	{
		Name = tableName
	};


	

	// Here keys becomes "SID," and is trimmed to "SID" for the constraint.
	string keys = "";
	foreach (var kvp in fields)
	{
		if (kvp.Value.IsKey)
		{
			keys += kvp.Value.ColumnDbName + ",";
		}
	}

	if (!string.IsNullOrEmpty(keys))
	{
	  DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, td, keys.TrimEnd(new char[] { ',' }));
	}


}
    }
}
