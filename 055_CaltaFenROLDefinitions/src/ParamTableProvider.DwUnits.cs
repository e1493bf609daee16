/*
 * Creates a unit table under the given name with seven VARCHAR columns and a primary key on the
 * columns flagged IsKey. Then, only if no table named DES_BBLX exists, it creates that
 * three-column lookup table and registers metadata for both tables: one field group, two table
 * definitions (BBLX and DW), their field definitions and two entity views. Each metadata object is
 * inserted first through a DAO built with ParamType.PARAM. The ID that insert returns is written
 * onto the object before the same object goes through the matching DAO built with ParamType.DES.
 * Later records hold IDs returned by earlier inserts (group to tables, tables to fields, field to
 * field, views to fields), so the order of inserts cannot be rearranged freely.
 */
using CaltaFen.ROL.DataAccess;
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /// <summary>
        /// tableName only names the physical unit table. The lookup table name DES_BBLX and every
        /// TableName and Code written into the metadata below are fixed strings, so they stay the
        /// same whatever name is passed in.
        /// </summary>
        private void CreateTableDW(string tableName)
        {
            // When the unit table already exists the method returns at once. The DES_BBLX table
            // and all metadata are then skipped too, even if DES_BBLX is missing, so a repeated
            // call changes nothing.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            //1.创建系统单位
            Dictionary<string, FieldItem> dicfielda = new Dictionary<string, FieldItem>();

            
            // DWZDM is the only column in this dictionary with IsKey set, so it alone ends up in
            // the primary key built after CreateTable.
            FieldItem DWZDMFI = new FieldItem
            {
                ColumnDbName = "DWZDM",
                ColumnName = "单位主代码",
                DbDataType = DbDataTypeConstants.VARCHAR,
                ColumnSize = 40,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = true,
            };
            // Columns are keyed by ColumnDbName. Dictionary.Add throws ArgumentException on a
            // repeated key, so each column name may appear only once per table.
            dicfielda.Add(DWZDMFI.ColumnDbName, DWZDMFI);

            FieldItem DWDMFI = new FieldItem
            {
                ColumnDbName = "DWDM",
                ColumnName = "单位代码",
                DbDataType = DbDataTypeConstants.VARCHAR,
                ColumnSize = 39,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            dicfielda.Add(DWDMFI.ColumnDbName, DWDMFI);


            // DWLX is one character wide, the same size as BBLXCODE, the DES_BBLX key column that
            // the DWLX field definition refers to further down.
            FieldItem DWLXFI = new FieldItem
            {
                ColumnDbName = "DWLX",
                ColumnName = "单位类型",
                DbDataType = DbDataTypeConstants.VARCHAR,
                ColumnSize = 1,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            dicfielda.Add(DWLXFI.ColumnDbName, DWLXFI);

            FieldItem DWSXFI = new FieldItem
            {
                ColumnDbName = "DWSX",
                ColumnName = "单位顺序",
                DbDataType = DbDataTypeConstants.VARCHAR,
                ColumnSize = 12,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            dicfielda.Add(DWSXFI.ColumnDbName, DWSXFI);

            FieldItem DWMCFI = new FieldItem
            {
                ColumnDbName = "DWMC",
                ColumnName = "单位名称",
                DbDataType = DbDataTypeConstants.VARCHAR,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            dicfielda.Add(DWMCFI.ColumnDbName, DWMCFI);

            // SJDW has the same width, 40, as DWZDM, because its field definition later refers to
            // the DWZDM field and so holds values of that column.
            FieldItem SJDWFI = new FieldItem
            {
                ColumnDbName = "SJDW",
                ColumnName = "上级单位",
                DbDataType = DbDataTypeConstants.VARCHAR,
                ColumnSize = 40,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            dicfielda.Add(SJDWFI.ColumnDbName, SJDWFI);

            FieldItem SYYWFI = new FieldItem
            {
                ColumnDbName = "SYYW",
                ColumnName = "适应业务",
                DbDataType = DbDataTypeConstants.VARCHAR,
                ColumnSize = 500,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            dicfielda.Add(SYYWFI.ColumnDbName, SYYWFI);

            // The table is created from all seven column descriptions in one call. The primary key
            // is not part of this call and is added as a separate constraint afterwards.
            DboManager.CreateTable(tableName, dicfielda);

            TableDescribe tablea = new TableDescribe
            {
                Name = tableName
            };

            // keys collects the names of the IsKey columns, each followed by a comma. Here only
            // DWZDM qualifies, so keys becomes "DWZDM," and TrimEnd(',') passes "DWZDM" to
            // AddConstraint.
            string keys = "";
            foreach (KeyValuePair<string, FieldItem> item in dicfielda)
            {
                if (item.Value.IsKey)
                {
                    keys += item.Value.ColumnDbName + ",";
                }
            }

            // If no column were flagged IsKey, keys would stay empty and the table would be left
            // without a primary key constraint instead of failing.
            if (!string.IsNullOrEmpty(keys))
            {
                // The constraint name comes from GetParmaryKeyName for this table. The
                // TableDescribe passed along carries only the table name.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PRIMARY, tablea, keys.TrimEnd(','));
            }

            // Second guard. It is reached only right after the unit table was created. If DES_BBLX
            // already exists the method ends here, so the lookup table and all metadata are
            // created only on a run that also creates DES_BBLX.
            if (DboManager.TableExsist("DES_BBLX"))
            {
                return;
            }
            //2.1DES_BBLX表
            Dictionary<string, FieldItem> dicfieldb = new Dictionary<string, FieldItem>();

            // BBLXCODE is the lookup table's single key column. It is one character wide and,
            // unlike every column of the unit table, declared with AllowDBNull false.
            FieldItem BBLXCODEFI = new FieldItem
            {
                ColumnDbName = "BBLXCODE",
                ColumnName = "代码",
                DbDataType = DbDataTypeConstants.VARCHAR,
                ColumnSize = 1,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true,
            };
            // Same dictionary pattern as the unit table: the column code is the key, so each code
            // may be added only once.
            dicfieldb.Add(BBLXCODEFI.ColumnDbName, BBLXCODEFI);

            FieldItem BBLXTITLEFI = new FieldItem
            {
                ColumnDbName = "BBLXTITLE",
                ColumnName = "含义",
                DbDataType = DbDataTypeConstants.VARCHAR,
                ColumnSize = 300,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            dicfieldb.Add(BBLXTITLEFI.ColumnDbName, BBLXTITLEFI);

            FieldItem ICONIDFI = new FieldItem
            {
                ColumnDbName = "ICONID",
                ColumnName = "样式",
                DbDataType = DbDataTypeConstants.VARCHAR,
                ColumnSize = 15,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            dicfieldb.Add(ICONIDFI.ColumnDbName, ICONIDFI);

            // Created like the unit table: all columns in one call, with the key constraint added
            // afterwards.
            DboManager.CreateTable("DES_BBLX", dicfieldb);
            TableDescribe tableb = new TableDescribe
            {
                Name = "DES_BBLX"
            };

            // keys is cleared before reuse so the unit table's key list cannot leak into this
            // table's constraint. Here it ends up as "BBLXCODE".
            keys = "";
            foreach (KeyValuePair<string, FieldItem> item in dicfieldb)
            {
                if (item.Value.IsKey)
                {
                    keys += item.Value.ColumnDbName + ",";
                }
            }

            if (!string.IsNullOrEmpty(keys))
            {
                // Primary key on BBLXCODE, named through GetParmaryKeyName("DES_BBLX").
                DboManager.AddConstraint(GetParmaryKeyName("DES_BBLX"), ConstraintType.PRIMARY, tableb, keys.TrimEnd(','));
            }
            //2.2指标库

            FieldGroupLocalDAO fieldGLDAO = new FieldGroupLocalDAO(ParamType.PARAM);
            // Every DAO below comes in pairs, one built with ParamType.PARAM and one with
            // ParamType.DES. All later metadata writes go to the PARAM instance first and then the
            // DES instance.
            FieldGroupLocalDAO fieldGLDAO2 = new FieldGroupLocalDAO(ParamType.DES);
            TableDefineLocalDAO tableDDAO = new TableDefineLocalDAO(ParamType.PARAM);
            TableDefineLocalDAO tableDDAO2 = new TableDefineLocalDAO(ParamType.DES);

            FieldLocalDAO fieldLDAO = new FieldLocalDAO(ParamType.PARAM);
            FieldLocalDAO fieldLDAO2 = new FieldLocalDAO(ParamType.DES);

            EntityViewDefineLocalDAO entityViewDLDAO = new EntityViewDefineLocalDAO(ParamType.PARAM);
            EntityViewDefineLocalDAO entityViewDLDAO2 = new EntityViewDefineLocalDAO(ParamType.DES);

            //fieldGroup属性
            #region 2.2.1系统单位
            FieldGroup fieldGroup = new FieldGroup();
            fieldGroup.Title = "系统单位";
            fieldGroup.Description = "系统单位指标分组";

            // The PARAM insert returns the new group ID. It is stored on fieldGroup before the DES
            // insert, and groupID later becomes OwnerGroupID of both table definitions.
            int groupID = fieldGLDAO.InsertFieldGroup(fieldGroup);
            fieldGroup.ID = groupID;
            fieldGLDAO2.InsertFieldGroup(fieldGroup);

            //tableDefine属性
            TableDefine tableDefine = new TableDefine
            {
                Code = "BBLX",
                Description = "报表类型",
                Title = "报表类型",
                GatherType = TableGatherType.GATHERTYPE_NONE,
                Kind = TableKind.KIND_NORMAL_DIC,
                TableName = "BBLX",
                NeedSynchronize = true,
                OwnerGroupID = groupID
            };
            // Set after the initializer. BBLX uses no dated versions or data areas, while the DW
            // definition below turns SupportDatedVersion on.
            tableDefine.SupportDatedVersion = false;
            tableDefine.UseDataAreas = false;

            // tabledID owns the three BBLX field definitions. The ID is also stored on tableDefine
            // because the first entity view reads tableDefine.ID.
            int tabledID = tableDDAO.InsertTableDefine(tableDefine);
            tableDefine.ID = tabledID;
            tableDDAO2.InsertTableDefine(tableDefine);

            //fieldDefine属性
            #region fieldDefineA
            FieldDefine fieldDefine = new FieldDefine
            {
                Code = "BBLXCODE",
                Title = "代码",
                Description = "代码",
                Size = 1,
                Type = FieldType.STRING,
                Nullable = false,
                GlobalUnique = false,
                Temporary = false,
                IsMoneyMeasure = false,
                NeedSynchronize = true
            };
            fieldDefine.FixedSize = false;
            fieldDefine.FractionDigits = 0;
            fieldDefine.ValueType = FieldValueType.NULL;
            fieldDefine.GatherType = FieldGatherType.None;
            fieldDefine.AllowUndDeineCode = false;
            fieldDefine.AllowNotLeafNodeRefer = false;

            fieldDefine.OwnerTableID = tabledID;
            fieldDefine.TableName = "BBLX";
            fieldDefine.FieldName = fieldDefine.Code;

            // fieldID1 is needed twice later: as the BBLX business key, and as the ReferField of
            // the DWLX field in the DW table.
            int fieldID1 = fieldLDAO.InsertField(fieldDefine);
            fieldDefine.ID = fieldID1;
            fieldLDAO2.InsertField(fieldDefine);
            // BizKeyFieldsStr holds field IDs as text. It can only be filled once the key field's
            // insert has returned its ID, so the table definition, already inserted, is updated in
            // both stores.
            tableDefine.BizKeyFieldsStr = fieldID1.ToString();
            tableDDAO.UpdateTableDefine(tableDefine);
            tableDDAO2.UpdateTableDefine(tableDefine);
            #endregion
            #region fieldDefineB
            FieldDefine fieldDefine2 = new FieldDefine
            {
                Code = "BBLXTITLE",
                Title = "含义",
                Description = "含义",
                Size = 300,
                Type = FieldType.STRING,
                Nullable = true,
                GlobalUnique = false,
                Temporary = false,
                IsMoneyMeasure = false,
                NeedSynchronize = true,
            };
            fieldDefine2.FixedSize = false;
            fieldDefine2.FractionDigits = 0;
            fieldDefine2.ValueType = FieldValueType.NULL;
            fieldDefine2.GatherType = FieldGatherType.None;
            fieldDefine2.AllowUndDeineCode = false;
            fieldDefine2.AllowNotLeafNodeRefer = false;

            fieldDefine2.OwnerTableID = tabledID;
            fieldDefine2.TableName = "BBLX";
            fieldDefine2.FieldName = fieldDefine2.Code;

            // fieldID2 later becomes the caption field of the BBLX entity view.
            int fieldID2 = fieldLDAO.InsertField(fieldDefine2);
            fieldDefine2.ID = fieldID2;
            fieldLDAO2.InsertField(fieldDefine2);
            #endregion
            #region fieldDefineC
            FieldDefine fieldDefine3 = new FieldDefine
            {
                Code = "ICONID",
                Title = "样式",
                Description = "样式",
                Size = 15,
                Type = FieldType.STRING,
                Nullable = true,
                GlobalUnique = false,
                Temporary = false,
                IsMoneyMeasure = false,
                NeedSynchronize = true
            };
            fieldDefine3.FixedSize = false;
            fieldDefine3.FractionDigits = 0;
            fieldDefine3.ValueType = FieldValueType.NULL;
            fieldDefine3.GatherType = FieldGatherType.None;
            fieldDefine3.AllowUndDeineCode = false;
            fieldDefine3.AllowNotLeafNodeRefer = false;

            fieldDefine3.OwnerTableID = tabledID;
            fieldDefine3.TableName = "BBLX";
            fieldDefine3.FieldName = fieldDefine3.Code;

            // fieldID3 later becomes the IconId of the BBLX entity view.
            int fieldID3 = fieldLDAO.InsertField(fieldDefine3);
            fieldDefine3.ID = fieldID3;
            fieldLDAO2.InsertField(fieldDefine3);
            #endregion
            
            //tableDefine属性
            TableDefine tableDefine2 = new TableDefine
            {
                Code = "DW",
                Kind = TableKind.KIND_PAK_ORDINARY,
                GatherType = TableGatherType.GATHERTYPE_NONE,
                Title = "系统单位",
                NeedSynchronize = true,
                SupportDatedVersion = true,
                TableName = "DW",
                UseDataAreas = false,
                AllowBalanceGather = false,
                Description = "系统单位",
                OwnerGroupID = groupID
            };

            // tabledID2 is the OwnerTableID of fields 4 to 10, and tableDefine2.ID is read again
            // by the DW entity view.
            int tabledID2 = tableDDAO.InsertTableDefine(tableDefine2);
            tableDefine2.ID = tabledID2;
            tableDDAO2.InsertTableDefine(tableDefine2);

            //fieldDefine属性
            #region fieldDefine4
            FieldDefine fieldDefine4 = new FieldDefine
            {
                Code = "DWZDM",
                Title = "单位主代码",
                Description = "单位主代码",
                Size = 40,
                Type = FieldType.STRING,
                Nullable = false,
                GlobalUnique = false,
                Temporary = false,
                IsMoneyMeasure = false,
                NeedSynchronize = true
            };
            fieldDefine4.FixedSize = false;
            fieldDefine4.FractionDigits = 0;
            fieldDefine4.ValueType = FieldValueType.PK_CODE;
            fieldDefine4.GatherType = FieldGatherType.None;
            fieldDefine4.AllowUndDeineCode = false;
            fieldDefine4.AllowNotLeafNodeRefer = false;
            // The calculation joins DWDM and DWLX. Their sizes, 39 and 1, add up to DWZDM's size
            // of 40, so the joined text fits the key column.
            fieldDefine4.Calculation = "[DWDM] +[DWLX]";

            fieldDefine4.OwnerTableID = tabledID2;
            fieldDefine4.TableName = "DW";
            fieldDefine4.FieldName = fieldDefine4.Code;

            // fieldID4 serves as the DW business key and as the ReferField target of SJDW, so this
            // insert must come before the SJDW field.
            int fieldID4 = fieldLDAO.InsertField(fieldDefine4);
            fieldDefine4.ID = fieldID4;
            fieldLDAO2.InsertField(fieldDefine4);
            // Same pattern as BBLX: the key field's ID is written into the table definition, which
            // is then updated through both DAOs.
            tableDefine2.BizKeyFieldsStr = fieldID4.ToString();
            tableDDAO.UpdateTableDefine(tableDefine2);
            tableDDAO2.UpdateTableDefine(tableDefine2);
            #endregion
            #region fieldDefine5
            FieldDefine fieldDefine5 = new FieldDefine
            {
                Code = "DWDM",
                Title = "单位代码",
                Description = "单位代码",
                Size = 39,
                Type = FieldType.STRING,
                Nullable = false,
                GlobalUnique = false,
                Temporary = false,
                IsMoneyMeasure = false,
                NeedSynchronize = true
            };
            fieldDefine5.FixedSize = false;
            fieldDefine5.FractionDigits = 0;
            fieldDefine5.ValueType = FieldValueType.PK_CODE;
            fieldDefine5.GatherType = FieldGatherType.None;
            fieldDefine5.AllowUndDeineCode = false;
            fieldDefine5.AllowNotLeafNodeRefer = false;
            
            fieldDefine5.OwnerTableID = tabledID2;
            fieldDefine5.TableName = "DW";
            fieldDefine5.FieldName = fieldDefine5.Code;

            // DWDM is declared not nullable here, while its physical column in the unit table was
            // created with AllowDBNull true.
            int fieldID5 = fieldLDAO.InsertField(fieldDefine5);
            fieldDefine5.ID = fieldID5;
            fieldLDAO2.InsertField(fieldDefine5);
            #endregion
            #region fieldDefine6
            FieldDefine fieldDefine6 = new FieldDefine
            {
                Code = "DWMC",
                Title = "单位名称",
                Description = "单位名称",
                Size = 200,
                Type = FieldType.STRING,
                Nullable = true,
                GlobalUnique = false,
                Temporary = false,
                IsMoneyMeasure = false,
                NeedSynchronize = true
            };
            fieldDefine6.FixedSize = false;
            fieldDefine6.FractionDigits = 0;
            fieldDefine6.ValueType = FieldValueType.PK_CODE;
            fieldDefine6.GatherType = FieldGatherType.None;
            fieldDefine6.AllowUndDeineCode = false;
            fieldDefine6.AllowNotLeafNodeRefer = false;

            fieldDefine6.OwnerTableID = tabledID2;
            fieldDefine6.TableName = "DW";
            fieldDefine6.FieldName = fieldDefine6.Code;

            // fieldID6 later becomes the caption field of the DW entity view.
            int fieldID6 = fieldLDAO.InsertField(fieldDefine6);
            fieldDefine6.ID = fieldID6;
            fieldLDAO2.InsertField(fieldDefine6);
            #endregion
            #region fieldDefine7
            FieldDefine fieldDefine7 = new FieldDefine
            {
                Code = "SYYW",
                Title = "适应业务",
                Description = "适应业务",
                Size = 500,
                Type = FieldType.STRING,
                Nullable = true,
                GlobalUnique = false,
                Temporary = false,
                IsMoneyMeasure = false,
                NeedSynchronize = true
            };
            fieldDefine7.FixedSize = false;
            fieldDefine7.FractionDigits = 0;
            fieldDefine7.ValueType = FieldValueType.PK_CODE;
            fieldDefine7.GatherType = FieldGatherType.None;
            fieldDefine7.AllowUndDeineCode = false;
            fieldDefine7.AllowNotLeafNodeRefer = false;

            fieldDefine7.OwnerTableID = tabledID2;
            fieldDefine7.TableName = "DW";
            fieldDefine7.FieldName = fieldDefine7.Code;

            int fieldID7 = fieldLDAO.InsertField(fieldDefine7);
            fieldDefine7.ID = fieldID7;
            fieldLDAO2.InsertField(fieldDefine7);
            #endregion
            #region fieldDefine8
            FieldDefine fieldDefine8 = new FieldDefine
            {
                Code = "DWSX",
                Title = "单位顺序",
                Description = "单位顺序",
                Size = 12,
                Type = FieldType.STRING,
                Nullable = true,
                GlobalUnique = false,
                Temporary = false,
                IsMoneyMeasure = false,
                NeedSynchronize = true
            };
            fieldDefine8.FixedSize = false;
            fieldDefine8.FractionDigits = 0;
            // DWSX is the only field here with ValueType STRING_ORDER.
            fieldDefine8.ValueType = FieldValueType.STRING_ORDER;
            fieldDefine8.GatherType = FieldGatherType.None;
            fieldDefine8.AllowUndDeineCode = false;
            fieldDefine8.AllowNotLeafNodeRefer = false;

            fieldDefine8.OwnerTableID = tabledID2;
            fieldDefine8.TableName = "DW";
            fieldDefine8.FieldName = fieldDefine8.Code;
            // The default is stored as the expression text "NEWSTRINGORDER()". DWSX's Code is also
            // reused as the sort field of the DW entity view.
            fieldDefine8.DefaultValue = "NEWSTRINGORDER()";

            int fieldID8 = fieldLDAO.InsertField(fieldDefine8);
            fieldDefine8.ID = fieldID8;
            fieldLDAO2.InsertField(fieldDefine8);
            #endregion
            #region fieldDefine9
            FieldDefine fieldDefine9 = new FieldDefine
            {
                Code = "SJDW",
                Title = "上级单位",
                Description = "上级单位",
                Size = 40,
                Type = FieldType.STRING,
                Nullable = true,
                GlobalUnique = false,
                Temporary = false,
                IsMoneyMeasure = false,
                NeedSynchronize = true
            };
            fieldDefine9.FixedSize = false;
            fieldDefine9.FractionDigits = 0;
            fieldDefine9.ValueType = FieldValueType.PK_CODE;
            fieldDefine9.GatherType = FieldGatherType.None;
            fieldDefine9.AllowUndDeineCode = false;
            fieldDefine9.AllowNotLeafNodeRefer = false;
            
            fieldDefine9.OwnerTableID = tabledID2;
            fieldDefine9.TableName = "DW";
            fieldDefine9.FieldName = fieldDefine9.Code;
            // SJDW refers to DWZDM of the same DW table through fieldID4. fieldID9 then becomes
            // the ParentPointerFieldID of the DW entity view.
            fieldDefine9.ReferField = fieldID4;


            int fieldID9 = fieldLDAO.InsertField(fieldDefine9);
            fieldDefine9.ID = fieldID9;
            fieldLDAO2.InsertField(fieldDefine9);
            #endregion
            #region fieldDefine10
            FieldDefine fieldDefine10 = new FieldDefine
            {
                Code = "DWLX",
                Title = "单位类型",
                Description = "单位类型",
                Size = 1,
                Type = FieldType.STRING,
                Nullable = true,
                GlobalUnique = false,
                Temporary = false,
                IsMoneyMeasure = false,
                NeedSynchronize = true
            };
            fieldDefine10.FixedSize = false;
            fieldDefine10.FractionDigits = 0;
            fieldDefine10.ValueType = FieldValueType.PK_CODE;
            fieldDefine10.GatherType = FieldGatherType.None;
            fieldDefine10.AllowUndDeineCode = false;
            fieldDefine10.AllowNotLeafNodeRefer = false;

            fieldDefine10.OwnerTableID = tabledID2;
            fieldDefine10.TableName = "DW";
            fieldDefine10.FieldName = fieldDefine10.Code;
            // DWLX refers to BBLXCODE of the BBLX definition through fieldID1, linking the two
            // tables registered in this method.
            fieldDefine10.ReferField = fieldID1;

            int fieldID10 = fieldLDAO.InsertField(fieldDefine10);
            fieldDefine10.ID = fieldID10;
            fieldLDAO2.InsertField(fieldDefine10);
            #endregion

            #region 添加资源分类EntityViewDefine
            //添加DES_BBLX
            EntityViewDefine entityViewDefine = new EntityViewDefine();
            // The first view is built from tableDefine, whose ID was set from the PARAM insert, so
            // both stores get the same TableID.
            entityViewDefine.Title = tableDefine.Title;
            entityViewDefine.TableID = tableDefine.ID;
            // IconId is given the ID of the ICONID field definition.
            entityViewDefine.IconId = fieldID3;
            entityViewDefine.IsDefault = true;
            // CaptionFieldsStr holds field IDs as text. Here it has the single ID of BBLXTITLE.
            entityViewDefine.CaptionFieldsStr = fieldID2.ToString();

            // Zero is written for ParentPointerFieldID on the BBLX view. The DW view below uses
            // SJDW's field ID instead.
            entityViewDefine.ParentPointerFieldID = 0;
            // Same two-step write as the other metadata: the PARAM insert's ID is copied onto the
            // view before the DES insert.
            int viewID = entityViewDLDAO.InsertEntityView(entityViewDefine);
            entityViewDefine.ID = viewID;
            entityViewDLDAO2.InsertEntityView(entityViewDefine);

            //添加DW
            EntityViewDefine entityViewDefine2 = new EntityViewDefine();
            entityViewDefine2.Title = tableDefine2.Title;
            entityViewDefine2.TableID = tableDefine2.ID;
            entityViewDefine2.IsDefault = true;
            entityViewDefine2.CaptionFieldsStr = fieldID6.ToString();
            // SortFieldsList is built from the field Code, not its ID. With DWSX it becomes
            // "DWSX+;".
            entityViewDefine2.SortFieldsList = fieldDefine8.Code + "+;";

            // Parent pointer is SJDW's field ID, the field that refers to DWZDM within the same
            // table.
            entityViewDefine2.ParentPointerFieldID = fieldID9;
            // Last write of the method. The PARAM insert's ID is copied onto the view before the
            // DES copy is inserted, as for every record above.
            int viewID2 = entityViewDLDAO.InsertEntityView(entityViewDefine2);
            entityViewDefine2.ID = viewID2;
            entityViewDLDAO2.InsertEntityView(entityViewDefine2);
            #endregion
            #endregion
        }
    }
}
