/*
 * Creates a table whose primary key is made of SERVERCODE, TASKID and PERIOD, plus four nullable
 * one-digit integer flag columns, and does nothing if the table already exists. Each column is
 * described as a FieldItem and collected in a dictionary keyed by its database name.
 * DboManager.CreateTable builds the table from that dictionary. The key columns are then gathered
 * from the same dictionary and added as a primary-key constraint named by GetParmaryKeyName.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.Framework.CommonRules;


namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
		
private void CreateTableServerTaskConfig(string tableName)
{
	// Returning early lets the method run again safely, but an existing table is left exactly as
	// it is, with no new columns or constraints.
	if (DboManager.TableExsist(tableName))
	{
	  return;
	}

	// The key is ColumnDbName, so a second field with the same database name would make Add throw
	// before any table is created.
	Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
	FieldItem fip_SERVERCODE = new FieldItem()
	{	
	ColumnDbName = "SERVERCODE", 
	ColumnName = "服务器代码", 
	DbDataType = DataType.Varchar,
	ColumnSize = 20,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = false,
	IsKey = true
	} ;
	
	fields.Add(fip_SERVERCODE.ColumnDbName, fip_SERVERCODE);
	// IsKey is true here as well as on SERVERCODE and PERIOD, so a row is identified by the three
	// values together.
	FieldItem fip_TaskId = new FieldItem()
	{	
	ColumnDbName = "TASKID", 
	ColumnName = "任务id", 
	DbDataType = DataType.Integer,
	ColumnSize = 10,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = false,
	IsKey = true
	} ;
	
	fields.Add(fip_TaskId.ColumnDbName, fip_TaskId);

	FieldItem fip_PERIOD = new FieldItem()
	{	
	ColumnDbName = "PERIOD", 
	ColumnName = "时期", 
	DbDataType = DataType.Varchar,
	ColumnSize = 20,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = false,
	IsKey = true
	} ;
	
	fields.Add(fip_PERIOD.ColumnDbName, fip_PERIOD);

	FieldItem fip_SYNCHOUTLOCK = new FieldItem()
	{	
	ColumnDbName = "SYNCHOUTLOCK", 
	ColumnName = "允许向外同步数据", 
	DbDataType = DataType.Integer,
	ColumnSize = 1,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_SYNCHOUTLOCK.ColumnDbName, fip_SYNCHOUTLOCK);

	FieldItem fip_SYNCHINLOCK = new FieldItem()
	{	
	ColumnDbName = "SYNCHINLOCK", 
	ColumnName = "允许向本地同步数据", 
	DbDataType = DataType.Integer,
	ColumnSize = 1,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_SYNCHINLOCK.ColumnDbName, fip_SYNCHINLOCK);

	// Only the label is built from StaticName.Upload; the database column name stays fixed.
	FieldItem fip_SYNCHOUTUPLOAD = new FieldItem()
	{	
	ColumnDbName = "SYNCHOUTUPLOAD", 
	ColumnName = "允许向本地同步本地已" + CaltaFen.ROL.StaticNames.StaticName.Upload + "的数据", 
	DbDataType = DataType.Integer,
	ColumnSize = 1,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_SYNCHOUTUPLOAD.ColumnDbName, fip_SYNCHOUTUPLOAD);

	FieldItem fip_SYNCHINUPLOAD = new FieldItem()
	{	
	ColumnDbName = "SYNCHINUPLOAD", 
	ColumnName = "允许向外同步本地未" + CaltaFen.ROL.StaticNames.StaticName.Upload + "的数据", 
	DbDataType = DataType.Integer,
	ColumnSize = 1,
	NumericPrecision = 0,
	NumericScale = 0,
	AllowDBNull = true,
	IsKey = false
	} ;
	
	fields.Add(fip_SYNCHINUPLOAD.ColumnDbName, fip_SYNCHINUPLOAD);

	DboManager.CreateTable(tableName, fields);

	TableDescribe td = new TableDescribe()
	{
		Name = tableName
	};


	

	// With the fields above, keys becomes "SERVERCODE,TASKID,PERIOD," and the trailing comma is
	// trimmed when the constraint is added.
	string keys = "";
	foreach (var kvp in fields)
	{
		if (kvp.Value.IsKey)
		{
			keys += kvp.Value.ColumnDbName + ",";
		}
	}

	// If no field were marked IsKey, the table would be created with no primary key.
	if (!string.IsNullOrEmpty(keys))
	{
	  DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, td, keys.TrimEnd(new char[] { ',' }));
	}


}
    }
}
