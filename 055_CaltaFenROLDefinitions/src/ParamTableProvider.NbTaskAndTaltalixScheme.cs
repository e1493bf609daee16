/*
 * Defines two parameter tables and creates each one through DboManager only if it is not already
 * in the database. Each method builds a dictionary of FieldItem column definitions keyed by
 * database column name, creates the table from that dictionary, and then adds a primary key over
 * the columns marked IsKey. The first table holds a task identifier, a binary package, a relative
 * path, a year, a file flag and two optional text settings. The second table holds a scheme title
 * with task flags, an optional deadline and several binary mapping columns. Both methods take the
 * table name from the caller and share the same DboManager calls and GetParmaryKeyName.
 */
using CaltaFen.Library.DAO;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 参数表Provider
    /// </summary>
    public partial class ParamTableProvider
    {
        /// <summary>
        /// Creates the table named by tableName with eight columns. TASKFLAG is the only one marked
        /// IsKey, so it alone becomes the primary key.
        /// </summary>
        private void CreateTableNbTask(string tableName)
        {
            // Returns at once for a table that already exists, so calling this again is harmless,
            // but an existing table keeps its old columns and is never altered to match the
            // definitions below.
            if (DboManager.TableExsist(tableName))
                return;
            // The key is ColumnDbName, so adding two definitions with the same database column
            // name would throw ArgumentException before any table is created.
            var table = new Dictionary<string, FieldItem>();
            // Character columns give their length in ColumnSize and leave precision and scale at
            // 0. AllowDBNull false makes the column required on every insert.
            var taskflag = new FieldItem()
            {
                ColumnDbName = "TASKFLAG",
                ColumnName = "平台任务标识",
                DbDataType = DataType.NVarChar,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            table.Add(taskflag.ColumnDbName, taskflag);
            var tasktitle = new FieldItem()
            {
                ColumnDbName = "TASKTITLE",
                ColumnName = "平台任务标识",
                DbDataType = DataType.NVarChar,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            table.Add(tasktitle.ColumnDbName, tasktitle);
            // Image is a binary type, so ColumnSize stays 0 and no length is set here. The column
            // is not nullable, so every row must carry a package.
            var taskzip = new FieldItem()
            {
                ColumnDbName = "TASKZIP",
                ColumnName = "平台任务压缩包",
                DbDataType = DataType.Image,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            table.Add(taskzip.ColumnDbName, taskzip);
            var path = new FieldItem()
            {
                ColumnDbName = "PATH",
                ColumnName = "相对路径",
                DbDataType = DataType.NVarChar,
                ColumnSize = 512,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            table.Add(path.ColumnDbName, path);
            // The integer column sets NumericPrecision to 10 with scale 0.
            var year = new FieldItem()
            {
                ColumnDbName = "TASKYEAR",
                ColumnName = "任务年度",
                DbDataType = DataType.Int,
                ColumnSize = 256,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            table.Add(year.ColumnDbName, year);
            var fileflag = new FieldItem()
            {
                ColumnDbName = "FILEFLAG",
                ColumnName = "文件标识",
                DbDataType = DataType.NVarChar,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            table.Add(fileflag.ColumnDbName, fileflag);
            // FIELDROLSETMAP and PERIODFORMAT are the only nullable columns in this table.
            // PERIODFORMAT is limited to 10 characters.
            var fieldmap = new FieldItem()
            {
                ColumnDbName = "FIELDROLSETMAP",
                ColumnName = "映射配置",
                DbDataType = DataType.NVarChar,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            table.Add(fieldmap.ColumnDbName, fieldmap);
            var periodformat = new FieldItem()
            {
                ColumnDbName = "PERIODFORMAT",
                ColumnName = "时期格式",
                DbDataType = DataType.NVarChar,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            table.Add(periodformat.ColumnDbName, periodformat);

            // The table is created before any constraint is added, because the constraint refers
            // to this table by name.
            CaltaFen.Library.DAO.DboManager.CreateTable(tableName, table);
            // The TableDescribe carries only the table name and identifies which table
            // AddConstraint applies to.
            var constraints = new TableDescribe()
            {
                Name = tableName
            };
            // Builds a comma-separated list of key columns in the order the dictionary enumerates
            // them. For this table the loop yields "TASKFLAG,", which TrimEnd(',') turns into
            // "TASKFLAG". With two keys, A and B, the string would be "A,B," and become "A,B".
            string PKConstraint = "";
            foreach (var item in table)
            {
                if (item.Value.IsKey)
                {
                    PKConstraint = PKConstraint + item.Value.ColumnDbName + ",";
                }
            }
            // When no column is marked IsKey, the string stays empty and no primary key is added.
            // The table then exists without one.
            if (!string.IsNullOrEmpty(PKConstraint))
                CaltaFen.Library.DAO.DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, constraints, PKConstraint.TrimEnd(','));
        }

        /// <summary>
        /// Creates the scheme table named by tableName with twelve columns. SCHEMETITLE is the only
        /// key, so each scheme title can appear in one row only.
        /// </summary>
        private void CreateTableTaltalixScheme(string tableName)
        {
            // Uses the same early return as the other method: an existing table is left exactly as
            // it is.
            if (DboManager.TableExsist(tableName))
                return;
            var table = new Dictionary<string, FieldItem>();

            // The primary key column is a required 200-character text value.
            var schemetitle = new FieldItem()
            {
                ColumnDbName = "SCHEMETITLE",
                ColumnName = "方案名称",
                DbDataType = DataType.NVarChar,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            table.Add(schemetitle.ColumnDbName, schemetitle);

            var rotaskflag = new FieldItem()
            {
                ColumnDbName = "ROTASKFLAG",
                ColumnName = "RO任务标识",
                DbDataType = DataType.NVarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            table.Add(rotaskflag.ColumnDbName, rotaskflag);

            var rotasktitle = new FieldItem()
            {
                ColumnDbName = "ROTASKTITLE",
                ColumnName = "RO任务名称",
                DbDataType = DataType.NVarChar,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            table.Add(rotasktitle.ColumnDbName, rotasktitle);

            // The three task flag columns in this table (ROTASKFLAG, NBTASKFLAG and TRANSTASKFLAG)
            // are each required and limited to 20 characters.
            var nbtaskflag = new FieldItem()
            {
                ColumnDbName = "NBTASKFLAG",
                ColumnName = "平台任务标识",
                DbDataType = DataType.NVarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            table.Add(nbtaskflag.ColumnDbName, nbtaskflag);

            var transtaskflag = new FieldItem()
            {
                ColumnDbName = "TRANSTASKFLAG",
                ColumnName = "转换任务标识",
                DbDataType = DataType.NVarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            table.Add(transtaskflag.ColumnDbName, transtaskflag);

            // From here on every column allows null. Only the title, the RO task flag and title,
            // the platform task flag and the conversion task flag are required.
            var transcript = new FieldItem()
            {
                ColumnDbName = "TRANSSCRIPT",
                ColumnName = "转换任务脚本",
                DbDataType = DataType.NVarChar,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            table.Add(transcript.ColumnDbName, transcript);

            // The DateTime column needs no size, so ColumnSize, precision and scale all stay 0.
            var uploaddeadtime = new FieldItem()
            {
                ColumnDbName = "UPLOADDEADTIME",
                ColumnName = "上传截止时间",
                DbDataType = DataType.DateTime,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            table.Add(uploaddeadtime.ColumnDbName, uploaddeadtime);
            
            var schemeFormula = new FieldItem()
            {
                ColumnDbName = "SCHEMEFORMULA",
                ColumnName = "单位映射公式",
                DbDataType = DataType.NVarChar,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            table.Add(schemeFormula.ColumnDbName, schemeFormula);

            // ENTITYMAP, FORMMAP, FIELDMAP and FORMULAMAP are all nullable binary columns with
            // ColumnSize 0. Their contents are stored as raw bytes, so the database cannot read or
            // check them.
            var entityMap = new FieldItem()
            {
                ColumnDbName = "ENTITYMAP",
                ColumnName = "单位映射",
                DbDataType = DataType.Image,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            table.Add(entityMap.ColumnDbName, entityMap);

            var formMap = new FieldItem()
            {
                ColumnDbName = "FORMMAP",
                ColumnName = "表单映射",
                DbDataType = DataType.Image,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            table.Add(formMap.ColumnDbName, formMap);

            var fieldMap = new FieldItem()
            {
                ColumnDbName = "FIELDMAP",
                ColumnName = "指标映射",
                DbDataType = DataType.Image,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            table.Add(fieldMap.ColumnDbName, fieldMap);

            var formulaMap = new FieldItem()
            {
                ColumnDbName = "FORMULAMAP",
                ColumnName = "公式映射",
                DbDataType = DataType.Image,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            table.Add(formulaMap.ColumnDbName, formulaMap);

            // As in the first method, the table must exist before the primary key is attached
            // below.
            CaltaFen.Library.DAO.DboManager.CreateTable(tableName, table);
            var constraints = new TableDescribe()
            {
                Name = tableName
            };
            // The same key-string loop runs here. Only SCHEMETITLE is flagged, so the result after
            // trimming is "SCHEMETITLE".
            string PKConstraint = "";
            foreach (var item in table)
            {
                if (item.Value.IsKey)
                {
                    PKConstraint = PKConstraint + item.Value.ColumnDbName + ",";
                }
            }
            // The constraint name comes from GetParmaryKeyName applied to tableName. The column
            // list has its trailing comma removed before it is passed on.
            if (!string.IsNullOrEmpty(PKConstraint))
                CaltaFen.Library.DAO.DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, constraints, PKConstraint.TrimEnd(','));
        }
    }
}
