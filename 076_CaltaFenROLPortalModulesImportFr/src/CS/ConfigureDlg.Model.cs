/*
 * Loads the choices and file list for a configuration dialog, and exports file-to-unit pairings to
 * a spreadsheet. `ConfigureDlgModel` answers the "GetAllFiles" action in two steps. First
 * `InitTaskInfo` walks every task and fills the Provider with task items plus per-task-ID period
 * and data-area sets. Then it lists the files in the folder named by `Provider["FolderName"]`.
 * Failures in either step are reported through `Provider["AlertMessage"]` rather than thrown, and
 * a failed task load skips the file listing. `ExportConfigInfo` builds a one-sheet xls workbook
 * from `ConfigureInfo` entries and hands it back as a rewound `MemoryStream`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.DataAccess.Impl;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System.IO;
using CaltaFen.Framework.Cache;
using System.Collections;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.FormDataIO.ImportFromExcel;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS
{
    public class ConfigureDlgModel : Model
    {
        /// <summary>
        /// Dispatches on the action name; any name other than "GetAllFiles" does nothing.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "GetAllFiles":
                    GetAllFiles();
                    break;
            }
        }

        private void GetAllFiles()
        {
            // When task loading fails, it has already written an alert message, so returning here
            // leaves `Provider["Files"]` unset.
            if (!InitTaskInfo())
                return;

            try
            {
                // A missing `FolderName` entry throws from `ToString`, and the catch below turns
                // that into an alert message.
                FileManage fileManage = new FileManage(Provider["FolderName"].ToString());
                Provider["Files"] = fileManage.GetFiles();
            }
            catch (Exception er)
            {
                Provider["AlertMessage"] = "获取文件列表出错，错误原因：" + er.Message;
            }
        }

        /// <summary>
        /// Returns true after writing `TaskItems`, `PeriodItems` and `DataAreaItems` to the
        /// Provider. On any exception it writes only an alert message and returns false. The three
        /// Provider entries are written after the loop, so a failure midway publishes none of them.
        /// </summary>
        private bool InitTaskInfo()
        {            
            try
            {
                IList<TaskDefine> taskInfos = EntityUtil.GetAllTasks(Context);                

                HashSet<KeyValue> taskItems = new HashSet<KeyValue>();
                Dictionary<int, HashSet<KeyValue>> periodItems = new Dictionary<int, HashSet<KeyValue>>();
                Dictionary<int, HashSet<KeyValue>> dataAreaItems = new Dictionary<int, HashSet<KeyValue>>();
                foreach (var taskDef in taskInfos)
                {
                    // Key is the task ID as text and Value is the title, which `KeyValue.ToString`
                    // returns for display.
                    KeyValue kv = new KeyValue(taskDef.ID.ToString(), taskDef.Title);
         
                    if(!taskItems.Contains(kv))
                    {
                        taskItems.Add(kv);

                        // Both helpers write into dictionaries keyed by task ID, so their lookups
                        // are shared across all tasks in the loop.
                        GetPeriodInfoByTaskDefine(taskDef, ref periodItems);
                        GetDataAreaInfoByTaskDefine(taskDef, ref dataAreaItems);
                    }
                }

                Provider["TaskItems"] = taskItems;
                Provider["PeriodItems"] = periodItems;
                Provider["DataAreaItems"] = dataAreaItems;
            }
            catch (Exception er)
            {
                Provider["AlertMessage"] = "获取任务相关信息出错，错误原因：" + er.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns at once if the task ID already has an entry. Otherwise it registers an empty set
        /// for the ID, queries the task's period entity view as of now, and adds each row whose key
        /// lies within `FromPeriod`..`ToPeriod`, both ends inclusive. The comparison is
        /// `string.CompareTo`, so it is textual rather than numeric. For example, with bounds "P02"
        /// and "P04", keys "P05", "P03" and "P01" yield only "P03".
        /// </summary>
        private void GetPeriodInfoByTaskDefine(TaskDefine taskDefine, ref Dictionary<int, HashSet<KeyValue>> periodItems)
        {

            CaltaFen.Nep.IContext env = Context;
            HashSet<KeyValue> pis = null;
            if (periodItems.TryGetValue(taskDefine.ID, out pis))
                return;

            pis = new HashSet<KeyValue>();

            // The set is registered before the query runs, so a failing query still leaves an
            // entry for the ID; the exception itself propagates to `InitTaskInfo`.
            periodItems.Add(taskDefine.ID, pis);
            EntityViewDefine periodView = CaltaFen.ROL.UI.EntityTree.EntityUtil.GetPeriodEntityView(Context, taskDefine);
            var query = CaltaFen.ROL.UI.EntityTree.EntityUtil.NewEntityQuery(Context, periodView, DateTime.Now);
            // The `using` block disposes the entity table once the rows have been read.
            using (IEntityTable table = query.ExecuteReader(env))
            {
                var rows = table.GetAllRows();

                // Rows are sorted by key in descending order before insertion; the sort runs
                // lazily inside the `foreach`.
                var sRows = rows.OrderByDescending(c => c.EntityKeyData);
                // A period view with no rows leaves the task mapped to an empty set.
                if (rows.Count == 0)
                    return;                  
                foreach (var row in sRows)
                {                    
                    KeyValue kv = new KeyValue(row.EntityKeyData, row.Title);
                      
                    if (!pis.Contains(kv) && row.EntityKeyData.CompareTo(taskDefine.FromPeriod) >= 0 && row.EntityKeyData.CompareTo(taskDefine.ToPeriod) <= 0)
                        pis.Add(kv);                     
                }
            }
        }

        /// <summary>
        /// The data areas do not depend on the task. Every task ID gets its own set built from the
        /// full list of active data areas, each keyed by code with its title, and that list is
        /// fetched again for each new task ID.
        /// </summary>
        private void GetDataAreaInfoByTaskDefine(TaskDefine taskDefine, ref Dictionary<int, HashSet<KeyValue>> dataAreaItems)
        {
            HashSet<KeyValue> ds = null;
            if (dataAreaItems.TryGetValue(taskDefine.ID, out ds))
                return;

            ds = new HashSet<KeyValue>();

            dataAreaItems.Add(taskDefine.ID, ds);

            IList<DataAreaDefine> dataAreas = EntityUtil.GetAllActiveDataAreas(Context);
            foreach (DataAreaDefine dataArea in dataAreas)
            {
                KeyValue kv = new KeyValue(dataArea.Code, dataArea.Title);               
                if (!ds.Contains(kv))
                    ds.Add(kv);
            }          
        }
    }
}

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS
{
    public class ExportConfigInfo 
    {
        /// <summary>
        /// Row 0 holds three bold, light-green header cells. Each entry then fills the next row
        /// with file name, unit title and unit key, so three entries occupy rows 1 to 3. An empty
        /// list gives a sheet with only the header. The caller owns the returned stream.
        /// </summary>
        public static MemoryStream DoExport(List<ConfigureDlg.ConfigureInfo> configInfos)
        {
            int RowIndex = 0;
            HSSFWorkbook hssfworkbook = new HSSFWorkbook();
            MemoryStream ms = new MemoryStream();

            ISheet sheet1 = hssfworkbook.CreateSheet("sheet1");
            IRow headerRow = sheet1.CreateRow(RowIndex);                      
            //表头 
            ICellStyle fristRowStyle = hssfworkbook.CreateCellStyle();
            fristRowStyle.Alignment = HorizontalAlignment.Left;            
            fristRowStyle.FillForegroundColor = HSSFColor.LightGreen.Index;
            fristRowStyle.FillPattern = FillPattern.SolidForeground;           
            fristRowStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            fristRowStyle.TopBorderColor = HSSFColor.Black.Index;
            fristRowStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            fristRowStyle.RightBorderColor = HSSFColor.Black.Index;
            fristRowStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            fristRowStyle.BottomBorderColor = HSSFColor.Black.Index;
            fristRowStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            fristRowStyle.LeftBorderColor = HSSFColor.Black.Index;
            IFont headerFont = hssfworkbook.CreateFont();
            headerFont.FontHeightInPoints = 12;
            headerFont.Boldweight = 600;
            fristRowStyle.SetFont(headerFont);

            ICellStyle headerStyle = hssfworkbook.CreateCellStyle();
            headerStyle.Alignment = HorizontalAlignment.Left;
            headerStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.TopBorderColor = HSSFColor.Black.Index;
            headerStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.RightBorderColor = HSSFColor.Black.Index;
            headerStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.BottomBorderColor = HSSFColor.Black.Index;
            headerStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.LeftBorderColor = HSSFColor.Black.Index;
            IFont rowFont = hssfworkbook.CreateFont();
            rowFont.FontHeightInPoints = 11;
            headerStyle.SetFont(rowFont);
            //设置列宽
            sheet1.SetColumnWidth(0, 20 * 576);
            sheet1.GetColumnWidth(0);
            sheet1.SetColumnWidth(1, 40 * 448);
            sheet1.GetColumnWidth(1);
            sheet1.SetColumnWidth(2, 10 * 512);
            sheet1.GetColumnWidth(2);
            sheet1.DefaultRowHeight = 40 * 100;
            //Header     
            ICell fileNameTitleCell = headerRow.CreateCell(0);
            fileNameTitleCell.SetCellValue("文件名");
            fileNameTitleCell.CellStyle = fristRowStyle;
            ICell entityTitleCell = headerRow.CreateCell(1);
            entityTitleCell.SetCellValue("单位名");
            entityTitleCell.CellStyle = fristRowStyle;
            ICell entityKeyDataCell = headerRow.CreateCell(2);
            entityKeyDataCell.SetCellValue("单位主代码");
            entityKeyDataCell.CellStyle = fristRowStyle;

            // `headerRow` is reused to hold each newly created data row.
            foreach (ConfigureDlg.ConfigureInfo item in configInfos)
            {
                RowIndex++;
                headerRow = sheet1.CreateRow(RowIndex);

                ICell fileNameCell = headerRow.CreateCell(0);
                fileNameCell.SetCellValue(item.FileName);
                fileNameCell.CellStyle = headerStyle;

                ICell entityTitleContentCell = headerRow.CreateCell(1);
                entityTitleContentCell.SetCellValue(item.EntityTitle);
                entityTitleContentCell.CellStyle = headerStyle;

                ICell entityKeyDataContentCell = headerRow.CreateCell(2);
                entityKeyDataContentCell.SetCellValue(item.EntityKeyData);
                entityKeyDataContentCell.CellStyle = headerStyle;
            }

            // The position is reset after writing so the caller reads the workbook from its first
            // byte.
            hssfworkbook.Write(ms);
            ms.Flush();
            ms.Position = 0;
            return ms;
        }
    }
}
