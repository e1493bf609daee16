/*
 * Creates the publish-history table and its sequence through DboManager, but only when they are
 * missing. CreateTablePublishHistory builds a column map keyed by database column name, creates
 * the table from it, and then adds a primary key over the columns flagged IsKey.
 * CreateSeqPublishHistory creates a sequence under a fixed name. Both methods return early when
 * their object already exists, so calling either one again has no effect.
 */
namespace CaltaFen.ROL.Definitions
{
    using System;
    using System.Collections.Generic;
    using CaltaFen.Library;
    using CaltaFen.Library.DAO;

    /// <summary>
    /// ParamTableProvider
    /// </summary>
    public partial class ParamTableProvider
    {
        /// <summary>
        /// The caller supplies the table name, and GetParmaryKeyName also derives the primary key
        /// constraint's name from it.
        /// </summary>
        private void CreateTablePublishHistory(string tableName)
        {
			// An existing table is left exactly as it is, so the column definitions below are
			// never compared with or applied to it.
			if(DboManager.TableExsist(tableName))
				return ;
			
			// Columns are keyed by ColumnDbName, so adding a second column with the same name
			// makes Dictionary.Add throw an ArgumentException before the table is created.
			Dictionary<string, FieldItem> columns = new Dictionary<string,FieldItem>();
			
			// PH_ID is the only column with IsKey set to true and AllowDBNull set to false, so it
			// becomes the sole primary key column.
			var columna8577ca7b65b47169fc55afcd2fc4fff = 
			new FieldItem
			{
                ColumnDbName = "PH_ID",
                ColumnName = "PH_ID",
                DbDataType = DataType.Int ,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
				AllowDBNull = false,
				IsKey = true,
				

    		};
    		columns.Add(columna8577ca7b65b47169fc55afcd2fc4fff.ColumnDbName, columna8577ca7b65b47169fc55afcd2fc4fff);
			
			var column3229595dd4b0f99bcafacc77a845a334 = 
			new FieldItem
			{
                ColumnDbName = "PH_PARAMVERSION",
                ColumnName = "PH_PARAMVERSION",
                DbDataType = DataType.VarChar ,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
				AllowDBNull = true,
				IsKey = false,
				

    		};
    		columns.Add(column3229595dd4b0f99bcafacc77a845a334.ColumnDbName, column3229595dd4b0f99bcafacc77a845a334);
			
			var column8ddfec1787b3de1e411462058fc76b21 = 
			new FieldItem
			{
                ColumnDbName = "PH_TITLE",
                ColumnName = "PH_TITLE",
                DbDataType = DataType.VarChar ,
                ColumnSize = 100,
                NumericPrecision = 0,
                NumericScale = 0,
				AllowDBNull = true,
				IsKey = false,
				

    		};
    		columns.Add(column8ddfec1787b3de1e411462058fc76b21.ColumnDbName, column8ddfec1787b3de1e411462058fc76b21);
			
			var columncdee8902766dfa59fa3cb82d5c4f2143 = 
			new FieldItem
			{
                ColumnDbName = "PH_TIMESTAMP",
                ColumnName = "PH_TIMESTAMP",
                DbDataType = DataType.DATETIME ,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
				AllowDBNull = true,
				IsKey = false,
				

    		};
    		columns.Add(columncdee8902766dfa59fa3cb82d5c4f2143.ColumnDbName, columncdee8902766dfa59fa3cb82d5c4f2143);
			
			var column1a5dad8a3e78f33ba270df2a8bc33c98 = 
			new FieldItem
			{
                ColumnDbName = "PH_USERID",
                ColumnName = "PH_USERID",
                DbDataType = DataType.Int ,
                ColumnSize = 10,
                NumericPrecision = 10,
                NumericScale = 0,
				AllowDBNull = true,
				IsKey = false,
				

    		};
    		columns.Add(column1a5dad8a3e78f33ba270df2a8bc33c98.ColumnDbName, column1a5dad8a3e78f33ba270df2a8bc33c98);
			
			// PH_TALTALIX holds the binary package; LongVarBinary takes no size, hence ColumnSize 0.
			var columnd64a9fad7764e2413efb40280d0e596b = 
			new FieldItem
			{
                ColumnDbName = "PH_TALTALIX",
                ColumnName = "PH_TALTALIX",
                DbDataType = DataType.LongVarBinary ,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
				AllowDBNull = true,
				IsKey = false,
				

    		};
    		columns.Add(columnd64a9fad7764e2413efb40280d0e596b.ColumnDbName, columnd64a9fad7764e2413efb40280d0e596b);
			
			var column166ca435ab55422086466262b50941c9 = 
			new FieldItem
			{
                ColumnDbName = "PH_SERVERCODE",
                ColumnName = "PH_SERVERCODE",
                DbDataType = DataType.VarChar ,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
				AllowDBNull = true,
				IsKey = false,
				

    		};
    		columns.Add(column166ca435ab55422086466262b50941c9.ColumnDbName, column166ca435ab55422086466262b50941c9);
			
			// As a LongVarChar column, PH_DESCRIPTION takes no length, so its ColumnSize is 0 like
			// the binary column above.
			var column59f08172fd52d56218b7e3f5a3e32b19 = 
			new FieldItem
			{
                ColumnDbName = "PH_DESCRIPTION",
                ColumnName = "PH_DESCRIPTION",
                DbDataType = DataType.LongVarChar ,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
				AllowDBNull = true,
				IsKey = false,
				

    		};
    		columns.Add(column59f08172fd52d56218b7e3f5a3e32b19.ColumnDbName, column59f08172fd52d56218b7e3f5a3e32b19);
			
			var columncd3ee12e74b49e3adf874de189a65123 = 
			new FieldItem
			{
                ColumnDbName = "PH_SYNCHDATAPATH",
                ColumnName = "PH_SYNCHDATAPATH",
                DbDataType = DataType.VarChar ,
                ColumnSize = 500,
                NumericPrecision = 0,
                NumericScale = 0,
				AllowDBNull = true,
				IsKey = false,
				

    		};
    		columns.Add(columncd3ee12e74b49e3adf874de189a65123.ColumnDbName, columncd3ee12e74b49e3adf874de189a65123);
			
			// The table must exist before the constraint is added, because AddConstraint refers to
			// it by name through a TableDescribe.
			DboManager.CreateTable(tableName, columns);
			
			// Only the name is filled in, which is all this constraint call gives it.
			TableDescribe tableTemp =new TableDescribe { Name=tableName };
			string attrParam_PreColumn = "";
			
			// Builds a comma-terminated list of key column names. Here only PH_ID is flagged, so
			// the list becomes "PH_ID," and TrimEnd cuts it to "PH_ID".
			foreach (var item in columns)
			{
				if(item.Value.IsKey)
					attrParam_PreColumn = attrParam_PreColumn + item.Value.ColumnDbName +",";
			}
			// When no column is flagged as a key, the string stays empty and no primary key is
			// added.
			if(!string.IsNullOrEmpty(attrParam_PreColumn))
				DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey,tableTemp,attrParam_PreColumn.TrimEnd(',' ));
        }

        /// <summary>
        /// Sets up the sequence SEQ_SYS_PUBLISHHISTORY, creating it only when it is missing.
        /// </summary>
        private void CreateSeqPublishHistory()
        {

			// Only Name is set, so every other sequence property keeps the default that
			// SequenceDescribe gives it.
			SequenceDescribe describe = new SequenceDescribe();
			describe.Name = "SEQ_SYS_PUBLISHHISTORY";
			// The check looks only for a sequence with this name, so an existing sequence is left
			// unchanged and is not created a second time.
			if (DboManager.ObjectExsist(describe.Name, DataBaseObjectType.Sequence))
			{
				return;
			}
			DboManager.CreateSequence(describe);
           
        }
    }
}
