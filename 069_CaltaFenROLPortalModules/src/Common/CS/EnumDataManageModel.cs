/*
 * Serves an enum-data management page: Action runs a named request, and each request reads its
 * inputs from Provider and writes its results back there (form data, column titles, tree items,
 * alert messages). Grid requests check the table id and entity key with CheckProvider and set a
 * runtime environment variable to the entity key. They then find the table's fields, its unit
 * field and its single business-key field, and build a paged FormData of the rows that belong to
 * that entity or are shared. Saving applies the posted rows in three passes, each on freshly
 * queried runtime and design tables and each committed before the next: deletes, then removal of
 * edited rows, then insertion of added and edited rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Portal.Modules.Common.EnumDataManage;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Core;
using com.miletra.expression.common;

namespace CaltaFen.ROL.Portal.Modules.Common.CS
{
    using Common = CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.Common;

    /// <summary>
    /// Keeps no fields of its own; every request passes its state through Provider, so values such
    /// as PageIndex and EitityViewId carry over between calls only through that dictionary.
    /// </summary>
    public class EnumDataManageModel : Model
    {
        public override void Action(string name)
        {
            // Dispatches on the exact action name; any other name falls through and does nothing,
            // leaving Provider untouched.
            switch (name)
            {
                case "InitEnumTree":
                    this.InitEnumTree();
                    break;
                case "InitGridData":
                    this.InitGridData();
                    break;
                case "LoadFormData":
                    this.LoadFormData();
                    break;
                case "SaveFormData":
                    this.SaveFormData();
                    break;
            }
        }

        /// <summary>
        /// 加载表单数据
        /// </summary>
        private void LoadFormData()
        {
            int tableId = 0;
            string entityKey = string.Empty;
            // On failure CheckProvider has already put the alert message in Provider, so returning
            // here is enough.
            if (!this.CheckProvider(ref tableId, ref entityKey))
            {
                return;
            }

            // 设置运行环境
            this.Context.GetRolContext().EnvVariables.find(Framework.EnvironmentVariables.CurDw).Value = entityKey;
            
            FieldDefine unitFieldDefine;
            FieldDefine primaryFieldDefine;
            // GetPrimaryFieldDefine runs inside this call and throws unless the table has exactly
            // one business key; that exception is not caught in this method.
            ICollection<FieldDefine> fieldDefines = GetFieldDefines(tableId, out unitFieldDefine, out primaryFieldDefine);

            // Without a unit field the table cannot hold per-entity data, so nothing is loaded and
            // only the alert is returned.
            if (unitFieldDefine == null)
            {
                this.Provider["AlertMsg"] = "没有可以建隔离数据的枚举表。";
                return;
            }

            // 提取页码
            int pageIndex;
            // A missing or non-numeric PageIndex falls back to the first page; negatives are
            // clamped on the next check, so "-3" also becomes 0.
            if (this.Provider["PageIndex"] == null || !int.TryParse(this.Provider["PageIndex"].ToString(), out pageIndex))
            {
                pageIndex = 0;
            }

            if (pageIndex < 0)
            {
                pageIndex = 0;
            }

            LoadFormData(tableId, entityKey, unitFieldDefine, fieldDefines, pageIndex);
        }

        /// <summary>
        /// 根据页码加载表单数据
        /// </summary>
        private void LoadFormData(int tableId, string entityKey, FieldDefine unitFieldDefine, ICollection<FieldDefine> fieldDefines, int pageIndex)
        {
            // Builds a new FormData whose fixed region carries per-column metadata and whose
            // floating region carries one entry per displayed row; both are looked up under the
            // region name "EnumDataRegion".
            FormData formData = new FormData();
            FormDataFload formDataFload = (FormDataFload)formData.Fload;
            FormDataFixed formDataFixed = (FormDataFixed)formData.Fixed;

            FormDataFixedRegion fixedRegion = (FormDataFixedRegion)formDataFixed["EnumDataRegion"];
            FormDataFloadRegion floadRegion = (FormDataFloadRegion)formDataFload["EnumDataRegion"];

            IList<IDataRow> entityRows = GetEntityRows(tableId, entityKey, unitFieldDefine, fieldDefines);

            int totalCount;
            int startPos;
            int endPos;
            // Also writes the paging tags into formData and stores pageIndex back into Provider;
            // startPos and endPos bound the slice of entityRows shown on this page.
            SetPageInfo(pageIndex, entityRows, formData, out totalCount, out startPos, out endPos);

            // The shown columns come from the table's fields and the unit field; their order fixes
            // the cell tags, with field i held in cell "i+2".
            ICollection<FieldDefine> allShowfieldDefines = Common.GetAllShowFieldDefineInSelectdEnumTable(fieldDefines, unitFieldDefine);

            // With no rows a single placeholder entry is added, flagged isDataRow "0", so the grid
            // still has one empty line to render.
            if (totalCount == 0)
            {
                FormDataFloadRegionData data = new FormDataFloadRegionData();
                SetRegionDataExtentInfoWithNoRecorde(data, allShowfieldDefines);
                floadRegion.Add(data);
            }
            else
            {
                // Only rows of the current page are turned into entries; when pageIndex is past
                // the last page, startPos is at or beyond totalCount and the loop runs zero times.
                for (int i = startPos; i < endPos; i++)
                {
                    FormDataFloadRegionData data = new FormDataFloadRegionData();
                    SetRowCellsAttr(data, entityRows[i], allShowfieldDefines, unitFieldDefine);
                    floadRegion.Add(data);
                }
            }

            // Cell tags start at "2" because cells "0" and "1" of each row hold row-level markers
            // rather than field values.
            for (int i = 0; i < allShowfieldDefines.Count; i++)
            {
                string tag = (i + 2).ToString();
                FormDataCell cell = fixedRegion[tag];
                FieldDefine fieldDefine = allShowfieldDefines.ElementAt(i);
                cell.Attributes["fieldLength"] = fieldDefine.Size.ToString();
                cell.Attributes["isNullable"] = fieldDefine.Nullable ? "1" : "0";
                // A column is marked as allowed to hold Chinese text only when its field code
                // contains "TITLE" in any letter case.
                cell.Attributes["canContainChinese"] = fieldDefine.Code.ToUpperInvariant().Contains("TITLE") ? "1" : "0";
            }

            this.Provider["FormData"] = formData;
        }

        /// <summary>
        /// 保存表单数据
        /// </summary>
        private void SaveFormData()
        {
            int tableId = 0;
            string entityKey = string.Empty;
            if (!this.CheckProvider(ref tableId, ref entityKey))
            {
                return;
            }

            // 设置运行环境
            this.Context.GetRolContext().EnvVariables.find(Framework.EnvironmentVariables.CurDw).Value = entityKey;

            // 获取表格数据
            FormData formData = this.Provider["FormData"] as FormData;
            if (formData == null)
            {
                this.Provider["AlertMsg"] = "获取表格数据出错。";
                return;
            }

            FieldDefine unitFieldDefine;
            FieldDefine primaryFieldDefine;
            ICollection<FieldDefine> fieldDefines = GetFieldDefines(tableId, out unitFieldDefine, out primaryFieldDefine);
            if (unitFieldDefine == null)
            {
                this.Provider["AlertMsg"] = "没有可以建隔离数据的枚举表。";
                return;
            }

            ICollection<FieldDefine> allShowfieldDefines = Common.GetAllShowFieldDefineInSelectdEnumTable(fieldDefines, unitFieldDefine);
            // The unit field is added at the end of the shown fields so the queries below also
            // select it; the shown fields still start the list, so cell "j" maps to element j-2.
            allShowfieldDefines.Add(unitFieldDefine);
            // The filter admits rows owned by the selected entity plus rows carrying the shared
            // flag, the same filter GetEntityRows uses for display.
            List<string> filters = new List<string>
                                       {
                                           entityKey,
                                           Common.GetSharedEnumFlag(unitFieldDefine)
                                       };
            IEntityQuery entityQuery = Common.GetRunTimeEntityQueryByTableIdInDefaultView(tableId, this.Context, allShowfieldDefines, filters, unitFieldDefine, true);
            IDesignEntityQuery designEntityQuery = Common.GetDesignEntityQueryByTableIdInDefaultView(tableId, this.Context, allShowfieldDefines);

            IEntityTable entityTable = null;
            IEntityTable checkEntityTable = null;
            IDesignEntityTable designEntityTable = null;
            IDesignEntityTable checkDesignEntityTable = null;

            bool needChangeEntityTable = false;
            bool isDesignDelChanged = false;
            bool needChangeEntityTableForAdd = false;
            bool isDesignChanged = false;
            bool isChanged = false;
            bool isCheckChanged = false;
            bool isDelChanged = false;
            bool isCheckDelChanged = false;
            try
            {
                // 先处理删除的记录
                checkEntityTable = entityQuery.ExecuteQuery(this.Context);
                checkDesignEntityTable = designEntityQuery.ExecuteQuery(this.Context);
                FormDataFload formDataFload = (FormDataFload)formData.Fload;
                FormDataFloadRegion floadRegion = (FormDataFloadRegion)formDataFload["EnumDataRegion"];
                StringBuilder err = new StringBuilder();
                for (int i = 0; i < floadRegion.Count; i++)
                {
                    FormDataFloadRegionData data = (FormDataFloadRegionData)floadRegion[i];
                    if (data.State == FormDataFload.FormFloadDataStateNameDelete)
                    {
                        IDataRow entityRow = checkEntityTable.FindByEntityKey(data.Key);
                        IDataRow designRow = checkDesignEntityTable.FindByEntityKey(data.Key);
                        // The first row that is missing, or that is shared rather than isolated,
                        // records an error and stops the pass; rows already removed in this pass
                        // are still committed below.
                        if (entityRow == null || designRow == null)
                        {
                            err.AppendFormat("未找到代码为{0}的枚举，删除失败！", data.Key);
                            break;
                        }
                        bool isIsolated = Common.IsEnumDataIsolated(entityRow, unitFieldDefine,
                                                                Common.GetSharedEnumFlag(unitFieldDefine));
                        if (!isIsolated)
                        {
                            err.AppendFormat("代码为{0}的枚举为共享枚举，删除失败！", data.Key);
                            break;
                        }
                        checkEntityTable.DeleteRow(entityRow.RowKeyData);
                        checkDesignEntityTable.DeleteRow(designRow.RowKeyData);
                        isCheckChanged = true;
                        isCheckDelChanged = true;
                    }
                }
                // Each table is committed only if at least one row was removed from it, and the
                // result feeds the final success test.
                if (isCheckChanged)
                {
                    isDelChanged = checkEntityTable.CommitChanges(true);
                }
                if (isCheckDelChanged)
                {
                    isDesignDelChanged = checkDesignEntityTable.CommitChanges(true);
                }

                // 先处理，修改的记录中的EntityKey字段
                HashSet<string> changeEntityKeyHashSet = new HashSet<string>();
                isCheckChanged = false;
                isCheckDelChanged = false;
                // Re-queried so this pass sees the table as it stands after the deletions
                // committed above.
                checkEntityTable = entityQuery.ExecuteQuery(this.Context);
                checkDesignEntityTable = designEntityQuery.ExecuteQuery(this.Context);
                for (int i = 0; i < floadRegion.Count; i++)
                {
                    FormDataFloadRegionData data = (FormDataFloadRegionData)floadRegion[i];
                    if (data.State == FormDataFload.FormFloadDataStateNameUpdate)
                    {
                        IDataRow entityRow = checkEntityTable.FindByEntityKey(data.Key);
                        IDataRow designRow = checkDesignEntityTable.FindByEntityKey(data.Key);
                        if (entityRow == null || designRow == null)
                        {
                            err.AppendFormat("未找到代码为{0}的枚举，修改失败！", data.Key);
                            break;
                        }
                        bool isIsolated = Common.IsEnumDataIsolated(entityRow, unitFieldDefine,
                                                                Common.GetSharedEnumFlag(unitFieldDefine));
                        if (!isIsolated)
                        {
                            err.AppendFormat("代码为{0}的枚举为共享枚举，修改失败！", data.Key);
                            break;
                        }
                        if (!changeEntityKeyHashSet.Contains(entityRow.EntityKeyData))
                        {
                            changeEntityKeyHashSet.Add(entityRow.EntityKeyData);   
                        }
                        checkEntityTable.DeleteRow(entityRow.RowKeyData);
                        checkDesignEntityTable.DeleteRow(designRow.RowKeyData);
                        isCheckChanged = true;
                        isCheckDelChanged = true;
                    }
                }
                if (isCheckChanged)
                {
                    isDelChanged = checkEntityTable.CommitChanges(true);
                }
                if (isCheckDelChanged)
                {
                    isDesignDelChanged = checkDesignEntityTable.CommitChanges(true);    
                }

                //增加行

                string unitDimName = primaryFieldDefine == null ? string.Empty
                                    : DefaultDataAccessProvider.NewDataAssist(Context).GetFieldDimensionName(primaryFieldDefine);
                // Pass three queries again so it sees the table after both commits, then adds a
                // row for each added or edited record.
                entityTable = entityQuery.ExecuteQuery(this.Context);
                designEntityTable = designEntityQuery.ExecuteQuery(this.Context);
                for (int i = 0; i < floadRegion.Count; i++)
                {
                    FormDataFloadRegionData data = (FormDataFloadRegionData)floadRegion[i];
                    FormDataCell cell;
                    if (data.State == FormDataFload.FormFloadDataStateNameAdd || data.State == FormDataFload.FormFloadDataStateNameUpdate)
                    {
                        FieldDefine fieldDefine = allShowfieldDefines.ElementAt(0);
                        // Compares the code typed in cell "2" with the first shown field across
                        // the current table; a duplicate records an error and stops adding further
                        // rows.
                        bool isExist = Common.IsEnumCodeExistInEntityTable(data["2"].Value, fieldDefine, entityTable);
                        if (isExist)
                        {
                            err.AppendFormat("代码为[{0}]的枚举在[{1}]单位中已经存在！", data["2"].Value, entityKey);
                            break;
                        }
                        DimValueSet runTiemDimValueSet;
                        DimValueSet designDimValueSet;
                        IDataRow entityRow;
                        IDataRow designRow;
                        // An edited row whose old row was removed in pass two is appended with its
                        // unit dimension set to the old key, keeping the same entity key; other
                        // rows get a new empty row.
                        if (!string.IsNullOrEmpty(unitDimName) && changeEntityKeyHashSet.Contains(data.Key) && data.State == FormDataFload.FormFloadDataStateNameUpdate)
                        {
                            runTiemDimValueSet = new DimValueSet(entityTable.RowDimensions);
                            designDimValueSet= new DimValueSet(designEntityTable.RowDimensions);
                            runTiemDimValueSet[unitDimName] = data.Key;
                            entityRow = entityTable.AppendRow(runTiemDimValueSet);
                            designRow = designEntityTable.AppendRow(designDimValueSet);
                        }
                        else
                        {
                            entityRow = entityTable.NewEmptyRow(true);
                            designRow = designEntityTable.NewEmptyRow();
                        }
                        try
                        {
                            // Copies cells "2" upward into fields 0, 1, … of the shown list, then
                            // forces the unit field to the selected entity, so a posted value
                            // cannot move a row to another entity.
                            for (int j = 2; j < data.Count; j++)
                            {
                                cell = data[j.ToString()];
                                entityRow.SetValue(allShowfieldDefines.ElementAt(j - 2), cell.Value);
                                designRow.SetValue(allShowfieldDefines.ElementAt(j - 2), cell.Value);
                            }
                            //设置单位
                            entityRow.SetValue(unitFieldDefine, entityKey);
                            designRow.SetValue(unitFieldDefine, entityKey);

                            // Validation runs per row; a failure only appends its message to err
                            // and the loop goes on with the next row, while rows that passed still
                            // get committed.
                            entityRow.ValidateAll();
                            designRow.ValidateAll();

                            needChangeEntityTable = true;
                            needChangeEntityTableForAdd = true;
                        }
                        catch (Exception ex)
                        {
                            err.Append(ex.Message);
                        }
                    }
                }
                if (needChangeEntityTable)
                {
                    isChanged = entityTable.CommitChanges(true);
                }
                if (needChangeEntityTableForAdd)
                {
                    isDesignChanged = designEntityTable.CommitChanges(true);
                }

                // The old rows of edited records are already deleted above, so a save with an error
                // after that is rolled back, keeping those records.
                if ((isChanged || isDelChanged || string.IsNullOrEmpty(err.ToString()) || isDesignChanged ||
                    isDesignDelChanged) && (string.IsNullOrEmpty(err.ToString()) || changeEntityKeyHashSet.Count == 0))
                {
                    // Success path: the grid is reloaded at the stored page and any error text is
                    // shown. When err is non-empty but no edited rows were removed, this path
                    // still runs and err is shown as the alert.
                    LoadFormData();
                    this.Provider["AlertMsg"] = err.ToString();
                }
                else
                {
                    // Marks the request as failed with the collected errors and prefixes the alert
                    // with the save-failed message.
                    this.Context.MarkException(new Exception(err.ToString()));
                    this.Provider["AlertMsg"] = "保存失败，" + err.ToString();
                }
            }
            catch (Exception e)
            {
                // Any exception thrown during the passes, including from a query or commit, lands
                // here; commits already made in earlier passes are not undone by this handler.
                this.Context.MarkException(e);
                this.Provider["AlertMsg"] = "保存失败，" + e.Message;
            }
            finally
            {
                // Each of the four tables is disposed if it was ever assigned, whether or not
                // saving succeeded.
                if (entityTable != null)
                {
                    entityTable.Dispose();
                }
                if (checkEntityTable != null)
                {
                    checkEntityTable.Dispose();
                }
                if (checkDesignEntityTable != null)
                {
                    checkDesignEntityTable.Dispose();
                }
                if (designEntityTable != null)
                {
                    designEntityTable.Dispose();
                }
            }
        }

        /// <summary>
        /// 根据参数初始化表格样式
        /// </summary>
        private void InitGridData()
        {
            int tableId = 0;
            string entityKey = string.Empty;
            if (!this.CheckProvider(ref tableId, ref entityKey))
            {
                return;
            }

            // 设置运行环境
            this.Context.GetRolContext().EnvVariables.find(Framework.EnvironmentVariables.CurDw).Value = entityKey;

            FieldDefine unitFieldDefine;
            FieldDefine primaryFieldDefine;
            ICollection<FieldDefine> fieldDefines = GetFieldDefines(tableId, out unitFieldDefine, out primaryFieldDefine);
            if (unitFieldDefine == null)
            {
                this.Provider["AlertMsg"] = "没有可以建隔离数据的枚举表。";
                return;
            }

            // Column titles are published first, and the grid is then filled starting at page 0
            // whatever PageIndex held before.
            InitGridStyle(tableId, unitFieldDefine, fieldDefines);

            LoadFormData(tableId, entityKey, unitFieldDefine, fieldDefines, 0);
        }
        #region 帮助方法
        /// <summary>
        /// Fetches every field of the table at runtime, the unit field from Common, and the single
        /// business-key field; the last throws for tables with zero or several keys.
        /// </summary>
        private static ICollection<FieldDefine> GetFieldDefines(int tableId, out FieldDefine unitFieldDefine, out FieldDefine primaryFieldDefine)
        {
            ICollection<FieldDefine> fieldDefines = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(tableId);
            unitFieldDefine = Common.GetUserDataFieldDefine(tableId);
            primaryFieldDefine = GetPrimaryFieldDefine(tableId);
            return fieldDefines;
        }

        private static FieldDefine GetPrimaryFieldDefine(int tableId)
        {
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine tableDefine = controller.QueryTableDefine(tableId);
            // Exactly one business-key field is accepted; a count of 0 or of 2 or more raises an
            // exception that reaches the calling action.
            if(tableDefine.BizKeyFieldCount > 1 || tableDefine.BizKeyFieldCount <= 0)
            {
                throw new Exception("枚举参数异常，不应该存在多个主键。");
            }

            FieldDefine fieldDefine = controller.QueryFieldDefine(tableDefine.BizKeyFieldsID[0]);
            return fieldDefine;
        }

        /// <summary>
        /// 设置无记录数据row集合
        /// </summary>
        private void SetRegionDataExtentInfoWithNoRecorde(FormDataFloadRegionData data, ICollection<FieldDefine> fieldDefines)
        {
            // Marks cell "1" and every field cell as not isolated and not a data row, with empty
            // text, so the page treats the entry as a placeholder.
            data["1"].Attributes["isEnumIsolated"] = "0";
            data["1"].Attributes["isDataRow"] = "0";
            for (int i = 0; i < fieldDefines.Count; i++)
            {
                string tag = (i + 2).ToString();
                FormDataCell cell = data[tag];
                cell.Title = string.Empty;
                cell.Value = string.Empty;
                cell.Attributes["isEnumIsolated"] = "0";
                cell.Attributes["roc"] = "0";
                cell.Attributes["isDataRow"] = "0";
            }
        }

        /// <summary>
        /// 设置单元格数据
        /// </summary>
        private void SetRowCellsAttr(FormDataFloadRegionData data, IDataRow dataRow, ICollection<FieldDefine> fieldDefines, FieldDefine unitFieldDefine)
        {
            //设置主键
            data.Key = dataRow.EntityKey.ToString();
            // A row is isolated when it belongs to a single entity rather than carrying the shared
            // flag; isolated rows are editable (roc "0"), shared rows are flagged read-only (roc
            // "1").
            bool isEnumIsolated = Common.IsEnumDataIsolated(dataRow, unitFieldDefine, Common.GetSharedEnumFlag(unitFieldDefine));
            data["0"].Value = string.Empty;
            data["1"].Value = string.Empty;
            data["1"].Attributes["isEnumIsolated"] = isEnumIsolated ? "1" : "0";
            data["1"].Attributes["isDataRow"] = "1";
            for (int i = 0; i < fieldDefines.Count; i++)
            {
                string tag = (i + 2).ToString();
                FormDataCell cell = data[tag];
                FieldDefine fieldDefine = fieldDefines.ElementAt(i);
                // Title and Value both receive the field's string form, so the shown and submitted
                // text start out equal.
                cell.Title = dataRow.GetValue(fieldDefine).AsString;
                cell.Value = dataRow.GetValue(fieldDefine).AsString;
                cell.Attributes["isEnumIsolated"] = isEnumIsolated ? "1" : "0";
                cell.Attributes["roc"] = isEnumIsolated ? "0" : "1";
                cell.Attributes["isDataRow"] = "1";
            }
        }
        /// <summary>
        /// 设置分页信息
        /// </summary>
        private void SetPageInfo(int pageIndex, IList<IDataRow> entityRows, FormData formData, out int totalCount, out int startPos, out int endPos)
        {
            // Paging details go into the form's Tags section under the region name, as strings the
            // page reads.
            FormDataFixed formDataFixed = (FormDataFixed)formData.Tags;
            PageCountTag pageCountTag = (PageCountTag)formDataFixed["EnumDataRegion"];
            totalCount = entityRows.Count;
            int pageSize = CaltaFen.ROL.UI.DataInput.New.ModelConst.EnumDataManageConst.PageSize;
            pageCountTag.RecCount = totalCount.ToString();
            pageCountTag.PageSize = pageSize.ToString();
            // The page count is a ceiling division; if PageSize were 20 and there were 45 rows, 45
            // % 20 = 5, so pageCount = 45 / 20 + 1 = 3.
            int pageCount = totalCount % pageSize == 0 ? totalCount / pageSize : totalCount / pageSize + 1;
            pageCountTag.PageCount = pageCount.ToString();
            pageCountTag.PageIndex = pageIndex.ToString();
            // With PageSize 20, 45 rows and pageIndex 2: startPos = 40; 20 > 45 - 40, so endPos =
            // 45 and the last page shows 5 rows.
            startPos = pageSize * pageIndex;
            endPos = pageSize > totalCount - startPos ? totalCount : startPos + pageSize;
            // Stored as an int so a later LoadFormData call without a new PageIndex stays on this
            // page.
            this.Provider["PageIndex"] = pageIndex;
        }

        /// <summary>
        /// 获取实体行集合
        /// </summary>
        private IList<IDataRow> GetEntityRows(int tableId, string entityKey, FieldDefine unitFieldDefine, ICollection<FieldDefine> fieldDefines)
        {
            IList<IDataRow> rows = new List<IDataRow>();

            List<string> filters = new List<string>
                                       {
                                           entityKey,
                                           Common.GetSharedEnumFlag(unitFieldDefine)
                                       };
            // The last argument is false here and true when saving; otherwise the query is built
            // with the same entity-plus-shared filter.
            IEntityQuery entityQuery = Common.GetRunTimeEntityQueryByTableIdInDefaultView(tableId, this.Context, fieldDefines, filters, unitFieldDefine, false);
            IEntityTable entityTable = null;
            if (entityQuery != null)
            {
                entityTable = entityQuery.ExecuteQuery(this.Context);
            }

            // A null query or a null result both give an empty list, which LoadFormData shows as
            // the placeholder row.
            if (entityTable == null)
            {
                return rows;
            }

            rows = entityTable.GetAllRows();
            return rows;
        }

        /// <summary>
        /// 初始化表格样式
        /// </summary>
        private void InitGridStyle(int tableId, FieldDefine unitFieldDefine, ICollection<FieldDefine> fieldDefines)
        {
            // Titles follow the same order as the shown fields, so title k heads the column held
            // in cell "k+2".
            ICollection<FieldDefine> allShowfieldDefines = Common.GetAllShowFieldDefineInSelectdEnumTable(fieldDefines, unitFieldDefine);
            List<string> titles = new List<string>();
            foreach (FieldDefine fieldDefine in allShowfieldDefines)
            {
                titles.Add(fieldDefine.Title);
            }
            this.Provider["GridColTitles"] = titles;
        }

        /// <summary>
        /// 检查传入的provider参数是否正确
        /// </summary>
        private bool CheckProvider(ref int tableId, ref string entityKey)
        {
            // int.TryParse sets tableId to 0 on failure; the alert names the missing enum and
            // processing stops before any query.
            if (this.Provider["TableId"] == null
                || !int.TryParse(this.Provider["TableId"].ToString(), out tableId))
            {
                this.Provider["AlertMsg"] = "获取当前枚举失败，请重新选择枚举。";
                return false;
            }

            // An empty entity key counts as missing, so queries never run without an owning
            // entity.
            if (this.Provider["EntityKey"] == null || string.IsNullOrEmpty(this.Provider["EntityKey"].ToString()))
            {
                this.Provider["AlertMsg"] = "获取当前单位失败，请重新选择单位。";
                return false;
            }
            entityKey = this.Provider["EntityKey"].ToString();

            return true;
        }
        #endregion

        #region 左边树相关
        /// <summary>
        /// 初始化左侧树
        /// </summary>
        private void InitEnumTree()
        {
            // The entity view id is set up before the tree items are built.
            this.InitEntityView();
            this.InitEnumTreeProvider();
        }

        /// <summary>
        /// 初始化左侧树的枚举表列表
        /// </summary>
        private void InitEnumTreeProvider()
        {
            ICollection<TableDefine> tableDefines = Common.GetIsolatedEnumTableList();
            Dictionary<string, string> tableInfos = new Dictionary<string, string>();
            foreach (TableDefine tableDefine in tableDefines)
            {
                string id = tableDefine.ID.ToString();
                // Duplicate table ids are skipped, so the first definition with a given id sets
                // its label "[Code]Title".
                if (!tableInfos.ContainsKey(id))
                {
                    string value = string.Format("[{0}]{1}", tableDefine.Code, tableDefine.Title);
                    tableInfos.Add(id, value);
                }
            }
            this.Provider["EnumTreeItems"] = tableInfos;
        }

        /// <summary>
        /// 初始化实体视图为单位基表id
        /// </summary>
        private void InitEntityView()
        {
            //检查实体视图id是否已经设置过
            int id;
            // An existing numeric EitityViewId is kept; only a missing or non-numeric value is
            // replaced.
            if (this.Provider["EitityViewId"] == null || !int.TryParse(this.Provider["EitityViewId"].ToString(), out id))
            {
                //如果为设置，则设置值为单位基表的默认id
                TableDefine tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCode("DW");
                // If no table has code "DW", EitityViewId is left unset; if the table has no
                // default view it is set to 0.
                if (tableDefine != null)
                {
                    EntityViewDefine defaultEntityViewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(tableDefine.ID);
                    this.Provider["EitityViewId"] = defaultEntityViewDefine == null ? 0 : defaultEntityViewDefine.ID;
                }
            }
        }
        #endregion
    }
}
