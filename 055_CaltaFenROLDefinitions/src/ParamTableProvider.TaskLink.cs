/*
 * Creates a database table of links between tasks, and the sequence SEQ_SYS_TaskLink, through
 * DboManager, in each case only when it is absent. CreateTableTaskLink builds column definitions
 * keyed by database column name and passes them to DboManager.CreateTable. It then joins the names
 * of the columns flagged IsKey into a comma-separated list and adds a primary-key constraint named
 * by GetParmaryKeyName. CreateSeqTaskRelaton checks for the sequence by name and creates it
 * otherwise. The two methods share no state and can be called in either order.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.Library.DAO.NepSystem;
using CaltaFen.Nep.Runtime;
using System.Xml.Serialization;
using CaltaFen.JavaLib.UnspecifiedClass;
using CaltaFen.Nep.ObjectType;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {

        #region 表格相关

        /// <summary>
        /// The caller supplies the table name, which is used unchanged for the existence check, the
        /// creation and the constraint, so the same layout can be created under any name.
        /// </summary>
        private void CreateTableTaskLink(string tableName)
        {
            // The early return makes repeated calls do nothing. An existing table is left as it
            // is, even if its columns differ from the definitions below, because nothing is added
            // or altered.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // Keys are ColumnDbName values, so two definitions with the same database name would
            // make Dictionary.Add throw ArgumentException before any table is created.
            Dictionary<string, FieldItem> fieldCollect = new Dictionary<string, FieldItem>();
            // TR_ID is the only definition with IsKey set and is non-nullable, so it alone becomes
            // the primary key further down.
            FieldItem fieldId = new FieldItem
            {
                ColumnDbName = "TR_ID",
                ColumnName = "主键",
                DbDataType = DataType.Int32,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true,
            };
            fieldCollect.Add(fieldId.ColumnDbName, fieldId);
            FieldItem fieldCode = new FieldItem
            {
                ColumnDbName = "TR_CODE",
                ColumnName = "TR_CODE",
                DbDataType = DataType.Int32,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fieldCollect.Add(fieldCode.ColumnDbName, fieldCode);
            FieldItem fieldTask = new FieldItem
            {
                ColumnDbName = "TR_STASKID",
                ColumnName = "当前任务ID",
                DbDataType = DataType.Int32,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fieldCollect.Add(fieldTask.ColumnDbName, fieldTask);
            FieldItem fieldTarget = new FieldItem
            {
                ColumnDbName = "TR_TTASKID",
                ColumnName = "对应任务ID",
                DbDataType = DataType.Int32,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fieldCollect.Add(fieldTarget.ColumnDbName, fieldTarget);
            // Both data-area code columns are two-character ANSI strings.
            FieldItem fieldDataArea = new FieldItem
            {
                ColumnDbName = "TR_SDACODE",
                ColumnName = "当前数据区域",
                DbDataType = DataType.AnsiString,
                ColumnSize = 2,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fieldCollect.Add(fieldDataArea.ColumnDbName, fieldDataArea);
            FieldItem fieldTargetDataArea = new FieldItem
            {
                ColumnDbName = "TR_TDACODE",
                ColumnName = "对应数据区域",
                DbDataType = DataType.AnsiString,
                ColumnSize = 2,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fieldCollect.Add(fieldTargetDataArea.ColumnDbName, fieldTargetDataArea);
            // The database name is used exactly as spelled, so tables created earlier hold a
            // column of this name and changing it would create a different column.
            FieldItem fieldPrriodOffset = new FieldItem
            {
                ColumnDbName = "TR_PRRIODOFFISET",
                ColumnName = "时期偏移",
                DbDataType = DataType.AnsiString,
                ColumnSize = 1000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fieldCollect.Add(fieldPrriodOffset.ColumnDbName, fieldPrriodOffset);
            FieldItem fieldFormula = new FieldItem
            {
                ColumnDbName = "TR_CFORMULA",
                ColumnName = "当前表达式",
                DbDataType = DataType.AnsiString,
                ColumnSize = 1000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fieldCollect.Add(fieldFormula.ColumnDbName, fieldFormula);
            FieldItem fieldTFormula = new FieldItem
            {
                ColumnDbName = "TR_TFORMULA",
                ColumnName = "对应表达式",
                DbDataType = DataType.AnsiString,
                ColumnSize = 300,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fieldCollect.Add(fieldTFormula.ColumnDbName, fieldTFormula);
            // ServerCode and TR_ID are the only columns that disallow nulls, so inserts must
            // always supply a server code.
            FieldItem fieldServerCode = new FieldItem
            {
                ColumnDbName = "ServerCode",
                ColumnName = "服务器标识",
                DbDataType = DataType.AnsiString,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false,
            };
            fieldCollect.Add(fieldServerCode.ColumnDbName, fieldServerCode);
            FieldItem fieldUpdateTime = new FieldItem
            {
                ColumnDbName = "UpdateTime",
                ColumnName = "时间戳",
                DbDataType = DataType.DateTime,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fieldCollect.Add(fieldUpdateTime.ColumnDbName, fieldUpdateTime);
            // Unlike the other Int32 columns, this one sets ColumnSize 1 and NumericPrecision 0;
            // how that maps to a column type is decided by DboManager.CreateTable.
            FieldItem fieldIsLinkPeriod = new FieldItem
            {
                ColumnDbName = "TR_LINKPERIOD",
                ColumnName = "时期关联",
                DbDataType = DataType.Int32,
                ColumnSize = 1,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fieldCollect.Add(fieldIsLinkPeriod.ColumnDbName, fieldIsLinkPeriod);
            DboManager.CreateTable(tableName, fieldCollect);
            // The describe object carries only the table name, which is all that AddConstraint is
            // given to identify the table.
            TableDescribe tableDesc = new TableDescribe();
            tableDesc.Name = tableName;
            string primaryKeyColumn = "";
            // With the definitions above only TR_ID is a key, so the loop yields "TR_ID," and
            // TrimEnd passes "TR_ID". With two key fields A and B it would pass "A,B", giving a
            // composite key.
            foreach (var item in fieldCollect)
            {
                if (item.Value.IsKey)
                {
                    primaryKeyColumn += item.Value.ColumnDbName + ",";
                }
            }
            // The constraint is skipped when no field is a key. Because TR_ID is always flagged,
            // it is added whenever the table is newly created.
            if (!string.IsNullOrEmpty(primaryKeyColumn))
            {
                // The constraint is added only after CreateTable, because it needs the table and
                // its key column to exist.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), Library.DAO.ConstraintType.PrimaryKey,
                    tableDesc, primaryKeyColumn.TrimEnd(','));
            }
        }
        private void CreateSeqTaskRelaton()
        {
            // The sequence name is fixed, unlike the table name, so every call refers to the same
            // sequence.
            SequenceDescribe seqPkg = new SequenceDescribe()
            {
                Name="SEQ_SYS_TaskLink"
            };
            // The existence check is restricted to sequence objects, and after one successful
            // creation later calls return here.
            if (DboManager.ObjectExsist(seqPkg.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            DboManager.CreateSequence(seqPkg);
        }

        #endregion
    }
}
