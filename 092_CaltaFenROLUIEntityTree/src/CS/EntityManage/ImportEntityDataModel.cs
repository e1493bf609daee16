/*
 * Imports entity data from an uploaded file into one storage table. On Submit it wraps the file
 * bytes in a MemoryStream, resolves the table definition from TableID, and feeds an
 * ImportInsertEntityDataSource into an InsertEntityBAT batch for the view in EntityViewId. The
 * batch's execution summary goes to AlertMessage and to an import log entry. Any exception instead
 * puts its message in AlertMessage and writes an error log entry. The version date used by both
 * the source and the batch comes from GetQueryVersionDate.
 */
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormDataIO;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree.CS.EntityManage;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL;
using System.IO;

namespace CaltaFen.ROL.UI.EntityTree.CS.EntityManage
{
    public class ImportEntityDataModel : Core.Model
    {
        /// <summary>
        /// 事件方法
        /// </summary>
        /// <param name="name"></param>
        public override void Action(string name)
        {
            switch (name)
            {
                case EntityManageConst.ImportEntityDataConst.ActionSubmit:
                    Submit();
                    break;
            }
        }


        private void Submit()
        {
            try
            {
                var stream = (byte[])Provider[EntityManageConst.ImportEntityDataConst.FileStream];//导入文件流
                bool isDisplaceMode = (bool)Provider[EntityManageConst.ImportEntityDataConst.IsDisplaceMode];//置换模式/补充模式
                // FileType arrives as an int and is cast to the FileType enum for the data source.
                int fileType = (int)Provider[EntityManageConst.ImportEntityDataConst.FileType];
                MemoryStream ms = new MemoryStream(stream);

                int tableId = 0;//存储表Id
                // TryParse leaves tableId at 0 when TableID is not a number.
                int.TryParse(Provider[EntityManageConst.ImportEntityDataConst.TableID].ToString(), out tableId);
                if (tableId == 0)
                {
                    Provider[EntityManageConst.ImportEntityDataConst.AlertMessage] = "获取当前实体存储表ID错误。";
                }
                var tableDefine = EntityUtil.GetTableDefine(tableId);
                if (tableDefine == null)
                {
                    throw new Exception(string.Format("导入出错：参数有误，找不到存储表[{0}]", tableId));
                }
                //导入数据源
                var datasource = new ImportInsertEntityDataSource(tableDefine, ms, isDisplaceMode, (FileType)fileType, this.GetQueryVersionDate(), Context);
                // The first business key field of the table becomes the source's master field; a
                // table with no business key fields makes this index throw, and the catch reports
                // it.
                datasource.MasterFieldName = EntityUtil.GetFieldDefine(tableDefine.BizKeyFieldsID[0]).FieldName;//设置主键字段的属性
                //插入实体的批操作
                var batch = new InsertEntityBAT(Context, (int)Provider[EntityManageConst.ImportEntityDataConst.EntityViewId], this.GetQueryVersionDate(), datasource);
                batch.Execute();
                string info = batch.GetExecuteInfo("\n");
                Provider[EntityManageConst.ImportEntityDataConst.AlertMessage] = info;

                //操作日志
                Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.ImportTxtData, "导入", info, CaltaFen.Nep.Context.GetRolContext(Context).UserID, "实体管理"));
                ms.Close();
            }
            catch (Exception ex)
            {
                Provider[EntityManageConst.ImportEntityDataConst.AlertMessage] = ex.Message;
                this.Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.ErrorImportTxtData, "导入", ex.Message, CaltaFen.Nep.Context.GetRolContext(Context).UserID, "实体管理"));
            }
        }


        private DateTime GetQueryVersionDate()
        {
            // Only views flagged as supporting dated versions use the supplied date; otherwise, or
            // when QueryVersionDate is not a DateTime, the table-wide version constant is
            // returned.
            if ((bool)Provider[EntityManageConst.ImportEntityDataConst.SupportDatedVersion])
            {
                try
                {
                    return (DateTime)(Provider[EntityManageConst.ImportEntityDataConst.QueryVersionDate]);
                }
                catch (Exception)
                {
                }

            }

          
            return TableDefine.DateVersionForAll;
        }
    }
}
