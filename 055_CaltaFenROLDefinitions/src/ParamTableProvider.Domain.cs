/*
 * Creates two database tables on demand, an upload-record table and a portal tab table, and only
 * when the named table does not already exist. Both methods follow the same path. They build a
 * dictionary of FieldItem column descriptions keyed by database column name and pass it to
 * DboManager.CreateTable. They then join the columns flagged IsKey into a comma-separated list and
 * add a primary key constraint named by GetParmaryKeyName. After its table and key exist, the
 * portal tab method also writes two starting rows through GetDAO.
 */
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Authority;
using System.Collections.Generic;
using CaltaFen.Nep.Extensions;
using System;
using CaltaFen.Nep.UIBuilding.FormBuilding;
using CaltaFen.Nep.UIBuilding;

namespace CaltaFen.ROL.Definitions {
    public partial class ParamTableProvider {
        
        /// <summary>
        /// Builds the upload record table with twelve columns. DA_ID is the only column flagged
        /// IsKey and the only one declared non-nullable, so it alone forms the primary key.
        /// </summary>
        private void CreateTableDataUpload(string tableName)
        {
            // Returning here leaves an existing table exactly as it is. No column from the list
            // below is added to it, and no key is added either.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            // Entries are keyed by ColumnDbName, so Add would throw if a column name repeated.
            // Every name in this method is distinct.
            Dictionary<string, FieldItem> fieldList = new Dictionary<string, FieldItem>();
            var field1 = new FieldItem() {
                ColumnDbName = "DA_ID", ColumnName = StaticName.Upload + "记录id", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = false, IsKey = true
            };
            fieldList.Add(field1.ColumnDbName, field1);
            var field2 = new FieldItem() {
                ColumnDbName = "DA_USERID", ColumnName = StaticName.Upload + "人ID", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field2.ColumnDbName, field2);
            var field3 = new FieldItem() {
                ColumnDbName = "DA_TASKID", ColumnName = "任务ID", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field3.ColumnDbName, field3);
            var field4 = new FieldItem() {
                ColumnDbName = "DA_FORMID", ColumnName = "表单ID", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field4.ColumnDbName, field4);
            var field5 = new FieldItem() {
                ColumnDbName = "DA_PERIOD", ColumnName = "时期", DbDataType = DataType.String, ColumnSize = 20, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field5.ColumnDbName, field5);
            var field6 = new FieldItem() {
                ColumnDbName = "DA_DATAKEYINFO", ColumnName = "", DbDataType = DataType.String, ColumnSize = 50, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field6.ColumnDbName, field6);
            var field7 = new FieldItem() {
                ColumnDbName = "DA_DATASTATE", ColumnName = StaticName.Upload + "状态", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field7.ColumnDbName, field7);
            var field8 = new FieldItem() {
                ColumnDbName = "DA_COMMENT", ColumnName = "操作评注", DbDataType = DataType.String, ColumnSize = 1000, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field8.ColumnDbName, field8);
            var field9 = new FieldItem() {
                ColumnDbName = "DA_OPERATETIME", ColumnName = "操作时间", DbDataType = DataType.DateTime, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field9.ColumnDbName, field9);
            var field10 = new FieldItem() {
                ColumnDbName = "DA_CHECKSTATE", ColumnName = "审核状态", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field10.ColumnDbName, field10);
            var field11 = new FieldItem() {
                ColumnDbName = "DA_DATAAREA", ColumnName = "数据分区代码", DbDataType = DataType.String, ColumnSize = 30, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field11.ColumnDbName, field11);
            var field12 = new FieldItem() {
                ColumnDbName = "DA_GROUP", ColumnName = StaticName.Upload + "分组标识", DbDataType = DataType.String, ColumnSize = 20, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field12.ColumnDbName, field12);
            

            // The table is created without constraints. The primary key is attached by a separate
            // call below, which needs the table to exist already.
            DboManager.CreateTable(tableName, fieldList);

            var table = new TableDescribe() {
                Name = tableName
            };
            // Each key column is appended with a trailing comma, and TrimEnd removes the last one.
            // Here only DA_ID is a key, so "DA_ID," becomes "DA_ID". With two key columns A and B,
            // the result would be "A,B".
            var parmaryKeyString = "";
            foreach (var item in fieldList) {
                if (item.Value.IsKey)
                {
                    parmaryKeyString += item.Value.ColumnDbName+",";
                }
            }
            // If no field were flagged IsKey, the string would stay empty and no constraint would
            // be added.
            if (!string.IsNullOrEmpty(parmaryKeyString))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PRIMARY_KEY, table, parmaryKeyString.TrimEnd(','));
            }
        }
        /// <summary>
        /// 创建门户标签页表
        /// </summary>
        /// <param name="tableName">表名</param>
        private void CreateTablePortalTab(string tableName)
        {
            // An existing table is left unchanged and the method returns before the two starting
            // rows below. Those rows are therefore written only on the call that creates the
            // table.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            // Seven columns, with TCODE as the key. TLAYOUT, TISPUBLIC and TORDER are also
            // non-nullable, so every row written to this table must supply them, as the starting
            // rows below do.
            Dictionary<string, FieldItem> fieldList = new Dictionary<string, FieldItem>();
            var field1 = new FieldItem() {
                ColumnDbName = "TCODE", ColumnName = "页面代码，唯一性标识", DbDataType = DataType.String, ColumnSize = 50, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = true
            };
            fieldList.Add(field1.ColumnDbName, field1);
            var field2 = new FieldItem() {
                ColumnDbName = "TTITLE", ColumnName = "页面标题", DbDataType = DataType.String, ColumnSize = 100, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field2.ColumnDbName, field2);
            var field3 = new FieldItem() {
                ColumnDbName = "TPARENTTAB", ColumnName = "上级页面代码", DbDataType = DataType.String, ColumnSize = 50, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false
            };
            fieldList.Add(field3.ColumnDbName, field3);
            var field4 = new FieldItem() {
                ColumnDbName = "TLAYOUT", ColumnName = "页面布局", DbDataType = DataType.String, ColumnSize = 200, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false
            };
            fieldList.Add(field4.ColumnDbName, field4);
            // Held as an Int32 flag. The starting rows below store 0 here.
            var field5 = new FieldItem() {
                ColumnDbName = "TISPUBLIC", ColumnName = "是否可以匿名访问", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false
            };
            fieldList.Add(field5.ColumnDbName, field5);
            // TORDER is a string of up to ten characters, so ordering by it compares text.
            // Zero-padded values such as '000' and '001' keep their numeric order under that
            // comparison.
            var field6 = new FieldItem() {
                ColumnDbName = "TORDER", ColumnName = "顺序串", DbDataType = DataType.String, ColumnSize = 10, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false
            };
            fieldList.Add(field6.ColumnDbName, field6);
            var field7 = new FieldItem()
            {
                ColumnDbName = "TNEWWINDOWOPEN",
                ColumnName = "是否新窗口打开",
                DbDataType = DataType.Int32,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fieldList.Add(field7.ColumnDbName, field7);

            DboManager.CreateTable(tableName, fieldList);

            // Only the name is set on this descriptor, and AddConstraint uses it to find the
            // table.
            var table = new TableDescribe() {
                Name = tableName
            };
            var parmaryKeyString = "";
            foreach (var item in fieldList) {
                if (item.Value.IsKey)
                {
                    parmaryKeyString += item.Value.ColumnDbName+",";
                }
            }
            if (!string.IsNullOrEmpty(parmaryKeyString))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PRIMARY_KEY, table, parmaryKeyString.TrimEnd(','));
            }
            // The insert gives no column list, so its seven positional values must line up with
            // the seven columns declared above. In order they are the code, the title, a null
            // parent, the 'Workspace' layout, 0 for TISPUBLIC, the order string and 0 for
            // TNEWWINDOWOPEN. The statement names SYS_TABS directly; tableName is not used in it.
            string sqlInsertPortalManageTab = "insert into SYS_TABS" + string.Format(" values('{0}', '{1}', null, 'Workspace', 0, '000', 0)",
                   "portalmanage", "门户管理");
            // Same shape as the row above. The order string '001' places this row after the '000'
            // row when rows are sorted by TORDER as text.
            string sqlInsertPortalUserProfileTab = "insert into SYS_TABS" + string.Format(" values('{0}', '{1}', null, 'Workspace', 0, '001', 0)",
                   "userProfile", "个人信息管理");
            // Both inserts run inside one DoStep callback on the current context, and only after
            // CreateTable and AddConstraint have finished. Each insert fetches its DAO through a
            // separate GetDAO call.
            AppUtils.CurrentContext.ForStepByStep().DoStep(context => {
                GetDAO().ExecuteNonQuery(sqlInsertPortalManageTab);
                GetDAO().ExecuteNonQuery(sqlInsertPortalUserProfileTab);
            });
        }
    }
}
