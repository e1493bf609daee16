/*
 * Creates the configuration table only when it is absent. It builds one FieldItem per column into
 * a dictionary keyed by database column name and hands that dictionary to DboManager.CreateTable.
 * It then gathers the columns flagged IsKey into a comma-separated list and adds a primary key
 * constraint named by GetParmaryKeyName. The table must be created before the constraint is added.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 配置表创建类
    /// </summary>
    public partial class ParamTableProvider
    {
        



        /// <summary>
        /// 配置表创建
        /// </summary>
        private void CreateTableTaltalixConfig(string tableName)
        {
            // The early return leaves an existing table untouched, so column changes made below
            // never reach a table that already exists.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // Dictionary.Add throws on a duplicate key, so every ColumnDbName added here must be
            // unique.
            Dictionary<string, FieldItem> dic = new Dictionary<string, FieldItem>();
            // The same variable is reused, but each block assigns a new FieldItem before filling
            // it, so entries already added are not changed.
            FieldItem fld;

			 fld = new FieldItem();
            fld.ColumnDbName = "JIOSCHEMETITLE";
            fld.ColumnName = "方案名称";
            fld.DbDataType = DataType.VarChar;
            fld.ColumnSize = 200;
            fld.NumericPrecision = 0;
            fld.NumericScale = 0;
            fld.AllowDBNull = false;
            // This is the only column with IsKey set, so the primary key built at the end covers
            // just the scheme title; it is also non-nullable, as a key column must be.
            fld.IsKey = true;
            
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "JIOUPLOADOUTTIME";
            fld.ColumnName = "上传超时时间";
            fld.DbDataType = DataType.Integer;
            fld.ColumnSize = 0;
            // The timeout is an integer declared with precision 3 and scale 0, which leaves room
            // for the default of 10.
            fld.NumericPrecision = 3;
            fld.NumericScale = 0;
            fld.AllowDBNull = false;
            fld.IsKey = false;
			fld.Defaultvalue = "10";
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "JIODOWNLOADOUTTIME";
            fld.ColumnName = "下载超时时间";
            fld.DbDataType = DataType.Integer;
            fld.ColumnSize = 0;
            fld.NumericPrecision = 3;
            fld.NumericScale = 0;
            fld.AllowDBNull = false;
            fld.IsKey = false;
			fld.Defaultvalue = "10";
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "JIOREPLACEINVALIDSTRBYEMPTY";
            fld.ColumnName = "是否替换非法字符为空";
            fld.DbDataType = DataType.Integer;
            fld.ColumnSize = 0;
            // The flag-style columns from here on use precision 1 with a default of "1" or "0", so
            // each holds a single-digit value.
            fld.NumericPrecision = 1;
            fld.NumericScale = 0;
            fld.AllowDBNull = false;
            fld.IsKey = false;
			fld.Defaultvalue = "1";
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "JIOCANUPDATAWHENUPLOAD";
            // The caption is built from StaticName.Upload, so its display text changes with that
            // value.
            fld.ColumnName = CaltaFen.ROL.StaticNames.StaticName.Upload + "后是否不能上传";
            fld.DbDataType = DataType.Integer;
            fld.ColumnSize = 0;
            fld.NumericPrecision = 1;
            fld.NumericScale = 0;
            fld.AllowDBNull = false;
            fld.IsKey = false;
			fld.Defaultvalue = "1";
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "JIOISFIELDRELATION";
            fld.ColumnName = "指标映射";
            fld.DbDataType = DataType.Integer;
            fld.ColumnSize = 0;
            fld.NumericPrecision = 1;
            fld.NumericScale = 0;
            fld.AllowDBNull = false;
            fld.IsKey = false;
			fld.Defaultvalue = "1";
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "JIOENUMSHOWSTYLE";
            fld.ColumnName = "枚举下载方式";
            fld.DbDataType = DataType.Integer;
            fld.ColumnSize = 0;
            fld.NumericPrecision = 1;
            fld.NumericScale = 0;
            fld.AllowDBNull = false;
            fld.IsKey = false;
			fld.Defaultvalue = "0";
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "UPDATEENTITYMODE";
            fld.ColumnName = "封面代码更新方式";
            fld.DbDataType = DataType.Integer;
            fld.ColumnSize = 0;
            fld.NumericPrecision = 1;
            fld.NumericScale = 0;
            fld.AllowDBNull = false;
            fld.IsKey = false;
			fld.Defaultvalue = "0";
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "JIOISUPLOAD";
            fld.ColumnName = "上传完毕后是否" + CaltaFen.ROL.StaticNames.StaticName.Upload;
            fld.DbDataType = DataType.Integer;
            fld.ColumnSize = 0;
            fld.NumericPrecision = 1;
            fld.NumericScale = 0;
            fld.AllowDBNull = false;
            fld.IsKey = false;
			fld.Defaultvalue = "0";
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "JIOONLYHASMAPENTITY";
            fld.ColumnName = "是否仅仅只有单位映射";
            fld.DbDataType = DataType.Integer;
            fld.ColumnSize = 0;
            fld.NumericPrecision = 1;
            fld.NumericScale = 0;
            fld.AllowDBNull = false;
            fld.IsKey = false;
			fld.Defaultvalue = "0";
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "JIOENUMSHOWCODETITLE";
            fld.ColumnName = "指定哪些枚举含义需要下载";
            // This is a nullable text column of up to 100 characters with no default, so rows may
            // leave it empty.
            fld.DbDataType = DataType.VarChar;
            fld.ColumnSize = 100;
            fld.NumericPrecision = 0;
            fld.NumericScale = 0;
            fld.AllowDBNull = true;
            fld.IsKey = false;
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "JIOEXTENDCONFIG";
            fld.ColumnName = "额外配置";
            fld.DbDataType = DataType.VarChar;
            fld.ColumnSize = 10;
            fld.NumericPrecision = 0;
            fld.NumericScale = 0;
            fld.AllowDBNull = true;
            fld.IsKey = false;
			// The default string is ten characters long, which exactly fills the declared
			// ColumnSize of 10.
			fld.Defaultvalue = "1000000000";
            dic.Add(fld.ColumnDbName, fld);
            
			 fld = new FieldItem();
            fld.ColumnDbName = "JIOFMDMTABLECODE";
            fld.ColumnName = "封面代码Code";
            fld.DbDataType = DataType.VarChar;
            fld.ColumnSize = 100;
            fld.NumericPrecision = 0;
            fld.NumericScale = 0;
            fld.AllowDBNull = true;
            fld.IsKey = false;
			// The default is the literal "@"; the column is otherwise nullable text of up to 100
			// characters.
			fld.Defaultvalue = "@";
            dic.Add(fld.ColumnDbName, fld);
            
            // All column definitions go to DboManager in one call, and the key constraint is added
            // afterwards.
            DboManager.CreateTable(tableName, dic);

            // Only Name is set on the TableDescribe passed to AddConstraint.
            TableDescribe td = new TableDescribe();
            td.Name = tableName;
            string keys = "";
            // Key columns are appended in the dictionary's enumeration order, each followed by a
            // comma; with the columns above, keys ends up as "JIOSCHEMETITLE,".
            foreach (KeyValuePair<string, FieldItem> kv in dic)
            {
                if (kv.Value.IsKey)
                {
                    keys += kv.Value.ColumnDbName + ",";
                }
            }
            // If no column were flagged IsKey, keys stays empty and no primary key is added.
            if (!string.IsNullOrEmpty(keys))
            {
            // TrimEnd removes the trailing comma, so "JIOSCHEMETITLE," becomes "JIOSCHEMETITLE"
            // before it is passed as the key column list.
            DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, td, keys.TrimEnd(','));
            }
        }
    }
}
