/*
 * Creates the entity view storage table when it does not exist yet. It describes each column as a
 * FieldItem in a dictionary keyed by the database column name, passes that map to
 * DboManager.CreateTable, then adds a primary key constraint and an index on the title column
 * through DboManager. GetParmaryKeyName and GetIndexName, defined elsewhere in this partial class,
 * derive the constraint and index names from tableName. Constraints are added only after the table
 * has been created, and they are built from the same dictionary that defined the columns.
 */
using CaltaFen.Library.DAO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {

        /// <summary>
        /// tableName is used unchanged as the physical table name and as the seed for the
        /// constraint and index names, so two calls with the same name target the same table.
        /// </summary>
        private void CreateTableEntityView(string tableName)
        {
            // Returning early means an existing table is left exactly as it is: no column is added
            // or changed and no constraint is re-created. A column added to the layout below
            // therefore appears only in tables created after that change.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            //创建实体视图存储表
            Dictionary<string, FieldItem> viewfields = new Dictionary<string, FieldItem>(); ;//存放实体显示视图存储表结构

            // Each FieldItem describes one column; ColumnName carries the Chinese display caption,
            // while ColumnDbName is both the physical column name and the dictionary key. A
            // repeated ColumnDbName would make Dictionary.Add throw before CreateTable is reached,
            // so nothing would be created.
            FieldItem parmaryKey = new FieldItem();
            parmaryKey.ColumnDbName = "EV_ID";
            parmaryKey.ColumnName = "编号";
            parmaryKey.DbDataType = DataType.Int;
            parmaryKey.ColumnSize = 0;
            parmaryKey.NumericPrecision = 10;
            parmaryKey.NumericScale = 0;
            parmaryKey.AllowDBNull = true;
            // IsKey is the flag the loop after CreateTable reads to build the primary key column
            // list, so setting it here is what makes EV_ID the key.
            parmaryKey.IsKey = true;
            viewfields.Add(parmaryKey.ColumnDbName, parmaryKey);
            FieldItem caption = new FieldItem();
            caption.ColumnDbName = "EV_TITLE";
            caption.ColumnName = "标题";
            caption.DbDataType = DataType.NVarChar;
            caption.ColumnSize = 300;
            caption.NumericPrecision = 0;
            caption.NumericScale = 0;
            caption.AllowDBNull = true;
            caption.IsKey = false;
            viewfields.Add(caption.ColumnDbName, caption);
            // EV_ORDER is stored as NVarChar of size 10 rather than Int, so the database compares
            // its values as text.
            FieldItem sort = new FieldItem();
            sort.ColumnDbName = "EV_ORDER";
            sort.ColumnName = "顺序";
            sort.DbDataType = DataType.NVarChar;
            sort.ColumnSize = 10;
            sort.NumericPrecision = 0;
            sort.NumericScale = 0;
            sort.AllowDBNull = true;
            sort.IsKey = false;
            viewfields.Add(sort.ColumnDbName, sort);
            FieldItem EV_TABLEID = new FieldItem();
            EV_TABLEID.ColumnDbName = "EV_TABLEID";
            EV_TABLEID.ColumnName = "实体所属存储表";
            // Id-like Int columns use NumericPrecision 10, while the flag-like Int columns further
            // down use precision 1; both values are passed to CreateTable as given.
            EV_TABLEID.DbDataType = DataType.Int;
            EV_TABLEID.ColumnSize = 0;
            EV_TABLEID.NumericPrecision = 10;
            EV_TABLEID.NumericScale = 0;
            EV_TABLEID.AllowDBNull = true;
            EV_TABLEID.IsKey = false;
            viewfields.Add(EV_TABLEID.ColumnDbName, EV_TABLEID);
            FieldItem EV_ISDEF = new FieldItem();
            EV_ISDEF.ColumnDbName = "EV_ISDEF";
            EV_ISDEF.ColumnName = "是否是默认视图";
            EV_ISDEF.DbDataType = DataType.Int;
            EV_ISDEF.ColumnSize = 0;
            EV_ISDEF.NumericPrecision = 1;
            EV_ISDEF.NumericScale = 0;
            EV_ISDEF.AllowDBNull = true;
            EV_ISDEF.IsKey = false;
            viewfields.Add(EV_ISDEF.ColumnDbName, EV_ISDEF);
            FieldItem EV_IconId = new FieldItem();
            EV_IconId.ColumnDbName = "EV_IconId";
            EV_IconId.ColumnName = "实体的图标对应的CSS样式ID";
            EV_IconId.DbDataType = DataType.Int;
            EV_IconId.ColumnSize = 0;
            EV_IconId.NumericPrecision = 10;
            EV_IconId.NumericScale = 0;
            EV_IconId.AllowDBNull = true;
            EV_IconId.IsKey = false;
            viewfields.Add(EV_IconId.ColumnDbName, EV_IconId);
            FieldItem EV_CAP_FDS = new FieldItem();
            EV_CAP_FDS.ColumnDbName = "EV_CAP_FDS";
            EV_CAP_FDS.ColumnName = "显示标题字段列表";
            EV_CAP_FDS.DbDataType = DataType.NVarChar;
            EV_CAP_FDS.ColumnSize = 255;
            EV_CAP_FDS.NumericPrecision = 0;
            EV_CAP_FDS.NumericScale = 0;
            EV_CAP_FDS.AllowDBNull = true;
            EV_CAP_FDS.IsKey = false;
            viewfields.Add(EV_CAP_FDS.ColumnDbName, EV_CAP_FDS);
            FieldItem EV_P_POINTER = new FieldItem();
            EV_P_POINTER.ColumnDbName = "EV_P_POINTER";
            EV_P_POINTER.ColumnName = "父节点指针字段ID";
            EV_P_POINTER.DbDataType = DataType.Int;
            EV_P_POINTER.ColumnSize = 0;
            EV_P_POINTER.NumericPrecision = 10;
            EV_P_POINTER.NumericScale = 0;
            EV_P_POINTER.AllowDBNull = true;
            EV_P_POINTER.IsKey = false;
            viewfields.Add(EV_P_POINTER.ColumnDbName, EV_P_POINTER);
            FieldItem EV_P_PRECODE = new FieldItem();
            EV_P_PRECODE.ColumnDbName = "EV_P_PRECODE";
            EV_P_PRECODE.ColumnName = "树形结构代码字段id";
            EV_P_PRECODE.DbDataType = DataType.Int;
            EV_P_PRECODE.ColumnSize = 0;
            EV_P_PRECODE.NumericPrecision = 10;
            EV_P_PRECODE.NumericScale = 0;
            EV_P_PRECODE.AllowDBNull = true;
            EV_P_PRECODE.IsKey = false;
            viewfields.Add(EV_P_PRECODE.ColumnDbName, EV_P_PRECODE);
            FieldItem EV_SORT_FDS = new FieldItem();
            EV_SORT_FDS.ColumnDbName = "EV_SORT_FDS";
            // The caption records the expected value format: field codes separated by semicolons,
            // each followed by + or -.
            EV_SORT_FDS.ColumnName = "排序字段列表，格式A01+;B01-";
            EV_SORT_FDS.DbDataType = DataType.NVarChar;
            EV_SORT_FDS.ColumnSize = 255;
            EV_SORT_FDS.NumericPrecision = 0;
            EV_SORT_FDS.NumericScale = 0;
            EV_SORT_FDS.AllowDBNull = true;
            EV_SORT_FDS.IsKey = false;
            viewfields.Add(EV_SORT_FDS.ColumnDbName, EV_SORT_FDS);
            FieldItem EV_ROW_FILTER = new FieldItem();
            EV_ROW_FILTER.ColumnDbName = "EV_ROW_FILTER";
            EV_ROW_FILTER.ColumnName = "记录过滤条件";
            EV_ROW_FILTER.DbDataType = DataType.NVarChar;
            // EV_ROW_FILTER and EV_EnumItemMappingExp have the largest size in this layout, 4000,
            // because they hold filter conditions and formulas rather than single values.
            EV_ROW_FILTER.ColumnSize = 4000;
            EV_ROW_FILTER.NumericPrecision = 0;
            EV_ROW_FILTER.NumericScale = 0;
            EV_ROW_FILTER.AllowDBNull = true;
            EV_ROW_FILTER.IsKey = false;
            viewfields.Add(EV_ROW_FILTER.ColumnDbName, EV_ROW_FILTER);
            FieldItem EV_CACHE_MODE = new FieldItem();
            EV_CACHE_MODE.ColumnDbName = "EV_CACHE_MODE";
            EV_CACHE_MODE.ColumnName = "缓存模式";
            EV_CACHE_MODE.DbDataType = DataType.Int;
            EV_CACHE_MODE.ColumnSize = 0;
            EV_CACHE_MODE.NumericPrecision = 1 ;
            EV_CACHE_MODE.NumericScale = 0;
            EV_CACHE_MODE.AllowDBNull = true;
            EV_CACHE_MODE.IsKey = false;
            viewfields.Add(EV_CACHE_MODE.ColumnDbName, EV_CACHE_MODE);
            FieldItem EV_ALLOW_SIGN = new FieldItem();
            EV_ALLOW_SIGN.ColumnDbName = "EV_ALLOW_SIGN";
            EV_ALLOW_SIGN.ColumnName = "是否可以设置选择标记，加功能权限配合";
            EV_ALLOW_SIGN.DbDataType = DataType.Int;
            EV_ALLOW_SIGN.ColumnSize = 0;
            EV_ALLOW_SIGN.NumericPrecision = 1;
            EV_ALLOW_SIGN.NumericScale = 0;
            EV_ALLOW_SIGN.AllowDBNull = true;
            EV_ALLOW_SIGN.IsKey = false;
            viewfields.Add(EV_ALLOW_SIGN.ColumnDbName, EV_ALLOW_SIGN);
            FieldItem EV_SERVERCODE = new FieldItem();
            // SERVERCODE and UPDATETIME have no EV_ prefix, unlike the other columns, so queries
            // must use these exact names.
            EV_SERVERCODE.ColumnDbName = "SERVERCODE";
            EV_SERVERCODE.ColumnName = "服务器标识";
            EV_SERVERCODE.DbDataType = DataType.NVarChar;
            EV_SERVERCODE.ColumnSize = 20;
            EV_SERVERCODE.NumericPrecision = 0;
            EV_SERVERCODE.NumericScale = 0;
            // SERVERCODE is the only column in this layout with AllowDBNull false, so every insert
            // into the table must supply a value for it.
            EV_SERVERCODE.AllowDBNull = false;
            EV_SERVERCODE.IsKey = false;
            viewfields.Add(EV_SERVERCODE.ColumnDbName, EV_SERVERCODE);
            FieldItem EV_UPDATETIME = new FieldItem();
            EV_UPDATETIME.ColumnDbName = "UPDATETIME";
            EV_UPDATETIME.ColumnName = "时间戳";
            EV_UPDATETIME.DbDataType = DataType.DateTime;
            EV_UPDATETIME.ColumnSize = 0;
            EV_UPDATETIME.NumericPrecision = 0;
            EV_UPDATETIME.NumericScale = 0;
            EV_UPDATETIME.AllowDBNull = true;
            EV_UPDATETIME.IsKey = false;
            viewfields.Add(EV_UPDATETIME.ColumnDbName, EV_UPDATETIME);

            // Dictionary keys are compared case-sensitively by default, so the mixed-case names
            // such as EV_EnumItemMappingExp and EV_IconId must be matched with exactly this
            // spelling wherever the map is looked up.
            FieldItem EnumItemMappingExp = new FieldItem();
            EnumItemMappingExp.ColumnDbName = "EV_EnumItemMappingExp";
            EnumItemMappingExp.ColumnName = "联动枚举值之间的对应关系公式";
            EnumItemMappingExp.DbDataType = DataType.NVarChar;
            EnumItemMappingExp.ColumnSize = 4000;
            EnumItemMappingExp.NumericPrecision = 0;
            EnumItemMappingExp.NumericScale = 0;
            EnumItemMappingExp.AllowDBNull = true;
            EnumItemMappingExp.IsKey = false;
            viewfields.Add(EnumItemMappingExp.ColumnDbName, EnumItemMappingExp);

            FieldItem filterRowByAuth = new FieldItem();
            filterRowByAuth.ColumnDbName = "EV_FilterRowByAuth";
            filterRowByAuth.ColumnName = "记录使用权限过滤";
            filterRowByAuth.DbDataType = DataType.Int;
            filterRowByAuth.ColumnSize = 0;
            filterRowByAuth.NumericPrecision = 1;
            filterRowByAuth.NumericScale = 0;
            filterRowByAuth.AllowDBNull = true;
            filterRowByAuth.IsKey = false;
            viewfields.Add(filterRowByAuth.ColumnDbName, filterRowByAuth);

            FieldItem inheritAuth = new FieldItem();
            inheritAuth.ColumnDbName = "EV_InheritAuth";
            inheritAuth.ColumnName = "继承权限";
            inheritAuth.DbDataType = DataType.Int;
            inheritAuth.ColumnSize = 0;
            inheritAuth.NumericPrecision = 1;
            inheritAuth.NumericScale = 0;
            inheritAuth.AllowDBNull = true;
            inheritAuth.IsKey = false;
            viewfields.Add(inheritAuth.ColumnDbName, inheritAuth);

            // CreateTable receives the whole column map at once; the key and index steps below
            // depend on the table already existing.
            DboManager.CreateTable(tableName, viewfields);

            // TableDescribe here carries only the table name and serves as the target handed to
            // AddConstraint.
            TableDescribe tb = new TableDescribe();
            tb.Name = tableName;

            // Builds a comma-separated list of key columns from the IsKey flags. With EV_ID as the
            // only flagged column, the loop yields "EV_ID," and TrimEnd(',') reduces it to
            // "EV_ID"; two flagged columns A and B would give "A,B".
            string parmaryKeys = "";
            foreach (KeyValuePair<string, FieldItem> kv in viewfields)
            {
                if (kv.Value.IsKey)
                {
                    parmaryKeys += kv.Value.ColumnDbName + ",";
                }
            }
            // When no column is flagged as a key, the list stays empty and the primary key
            // constraint is skipped rather than being added with no columns.
            if (!string.IsNullOrEmpty(parmaryKeys))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, tb, parmaryKeys.TrimEnd(','));
            }
            // The index covers EV_TITLE, the caption column set above, and GetIndexName derives
            // its name from both the table name and that column name.
            if (!string.IsNullOrEmpty(caption.ColumnDbName))
            {
                DboManager.AddConstraint(GetIndexName(tableName, caption.ColumnDbName), ConstraintType.Index, tb, caption.ColumnDbName);
            }
        }
      
    }
}
