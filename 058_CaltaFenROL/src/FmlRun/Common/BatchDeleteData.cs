/*
 * Deletes the stored data of a list of forms for chosen entities and one period within a task, and
 * records progress in a text log and in the database log. A caller sets the public fields and then
 * calls Delete. Delete opens the log file through CheckArgs and uses GetIsBizDictionary to decide
 * which forms may be deleted. For each allowed form it walks every data region, builds a query
 * filtered on the entity and period dimensions, and deletes the matching rows. Per-form results
 * pass through WriteLog, which buffers text in LogCache and flushes it to the shared file writer,
 * and the streams are closed in Delete's finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.EntityTree;
using System.IO;
using System.Web;

namespace CaltaFen.ROL.FmlRun.Common
{
    /// <summary>
    /// Holds one batch-delete request: the public fields are the inputs, and the private fields
    /// carry the log buffer and streams that live for one Delete call.
    /// </summary>
    public class BatchDeleteData
    {
        #region 属性

        /// <summary>
        /// Module name passed with every database log entry.
        /// </summary>
        private const string ModuleName = "批量删除";
        /// <summary>
        /// Log file name used when LogPath is not supplied; CheckArgs places it under the per-order
        /// folder.
        /// </summary>
        private const string FileName = "BatchDeleteLog.txt";   
        /// <summary>
        /// Inputs read by Delete. FormIds must be non-empty or Delete returns at once, and Entitys
        /// and Period become the dimension filters of every delete query.
        /// </summary>
        public int TaskId;
        public string Period;
        public string DataAreaCode;
        public List<int> FormIds;
        public List<string> Entitys;
        /// <summary>
        /// Optional log file path; when empty, CheckArgs builds one from the application folder and
        /// Order.
        /// </summary>
        public string LogPath;
        public string Order;
        /// <summary>
        /// Cached dimension names, filled on first use by GetEntityDimension and PeriodDimension.
        /// </summary>
        private string _entityDimension;
        private string _periodDimension;
        /// <summary>
        /// Log file stream and writer opened by CheckArgs and closed in Delete's finally block;
        /// WriteLog only flushes to the file while writer is not null.
        /// </summary>
        private FileStream fileStream;
        /// <summary>
        /// Pending log text not yet written to the file. It is created only in Delete, so WriteLog
        /// needs Delete to have started.
        /// </summary>
        private StringBuilder LogCache;
        /// <summary>
        /// Runtime controllers: the view controllers give forms, regions and links, and the data
        /// controller gives the table definitions of a form.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        private IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// Set at the start of Delete and used for the elapsed time in the summary line.
        /// </summary>
        private DateTime startTime;
        private StreamWriter writer;

        /// <summary>
        /// Looks up the task's entity dimension name once and reuses it for every region's entity
        /// filter.
        /// </summary>
        private string GetEntityDimension(IContext iContext)
        {
            if (string.IsNullOrEmpty(_entityDimension))
            {
                _entityDimension = QueryCommon.GetEntityDimension(TaskId, iContext);
            }
            return _entityDimension;
        }

        /// <summary>
        /// Period dimension name used for the period filter; it is set lazily to a fixed name.
        /// </summary>
        private string PeriodDimension
        {
            get
            {
                if (string.IsNullOrEmpty(_periodDimension))
                {
                    _periodDimension = "时期";
                }
                return _periodDimension;
            }
        }
        #region 写日志

        /// <summary>
        /// 写日志信息,如果是保存到数据库的日志,先把以前缓存的日志追加到文件,并写入数据库
        /// </summary>
        /// <param name="logKind"></param>
        /// <param name="description"></param>
        /// <param name="detail"></param>
        /// <param name="moduleName"></param>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="isSaveToDB"></param>
        /// <param name="iContext"></param>
        public void WriteLog(LogKind logKind, string description, string detail, string moduleName, int taskId, string dataAreaCode, bool isSaveToDB, IContext iContext)
        {
            // The line format is the kind label, a tab, the description, and optionally a tab plus
            // the detail, ended by CRLF.
            LogCache.Append(GetLogKindStr(logKind));
            LogCache.Append("\t");
            LogCache.Append(description);
            // The detail goes into the text log except for exceptions saved to the database; those
            // keep the detail, such as a stack trace, only in the database entry.
            if (!isSaveToDB || logKind != LogKind.Exception)
            {
                if (!string.IsNullOrEmpty(detail))
                {
                    LogCache.Append("\t");
                    LogCache.Append(detail);
                }
            }
            LogCache.Append("\r\n");

            // 如果是保存到数据的日志,先把以前缓存的日志追加到文件
            if (isSaveToDB)
            {
                // Resolved only on this branch because the user ID is needed only for the database
                // entry.
                var ctx = Context.GetRolContext(iContext);
                if (logKind == LogKind.Exception)
                {
                    // Marks the file log so a reader sees the batch ended in failure after the
                    // exception line.
                    LogCache.Append("\r\n批量删除失败");
                }

                // The database entry is written before the buffer is flushed, so an exception
                // thrown here leaves the buffered text unwritten.
                iContext.LogInsideTransaction(LogUtils.NewLogInfo(logKind, description, detail, ctx.UserID, moduleName, taskId, dataAreaCode));
                if (writer != null)
                {
                    // Saving to the database also pushes everything buffered so far to the file,
                    // keeping the file in step with the database log.
                    writer.Write(LogCache.ToString());

                    writer.Flush();
                    LogCache.Length = 0;
                }
            }
            else
            {
                // 先写入当前日志,然后判断缓存的日志的长度,如果过长就追加到文件
                if (LogCache.Length > 100 && writer != null)
                {
                    writer.Write(LogCache.ToString());
                    writer.Flush();
                    LogCache.Length = 0;
                }
            }
        }

        /// <summary>
        /// 获取日志等级的中文描述
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        private string GetLogKindStr(LogKind kind)
        {
            // Maps a log kind to the label at the start of each file line; kinds not listed fall
            // back to the same label as Information.
            switch (kind)
            {
                case LogKind.Information:
                    return "提示";
                case LogKind.UserOperator:
                    return "用户操作";
                case LogKind.Debug:
                    return "调试";
                case LogKind.Error:
                    return "错误";
                case LogKind.Exception:
                    return "异常";
                case LogKind.Warning:
                    return "警告";
                default:
                    return "提示";
            }
        }

        #endregion

        /// <summary>
        /// 删除批量任务，根据任务ID，删除多个单位的多个表单
        /// </summary>
        /// <param name="context"></param>
        public void Delete(CaltaFen.Nep.IContext context)
        {
            try
            {
                // A fresh buffer per call. CheckArgs may return false here, and then nothing is
                // logged and no delete happens.
                LogCache = new StringBuilder();
                if (!CheckArgs())
                {
                    return;
                }
                // Counts reported in the summary. Forms with no regions are skipped without being
                // counted, so success, failed and skipped can add up to less than this total.
                int batchDeleteFormCount = FormIds.Count;
                int successCount = 0;
                int failedCount = 0;
                int cacheFailedCount = 0;
                
                startTime = DateTime.Now;

                // Saving this entry to the database also flushes it to the new log file at once.
                WriteLog(LogKind.UserOperator, "批量删除开始执行\r\n", "", ModuleName, TaskId, DataAreaCode, true, context);
                bool isUseBizFilterDataAccessModel = false;
               // Classified for all forms up front; a form whose table kinds are not all Protocol
               // is counted as skipped and not deleted.
               var isBizDictionary= GetIsBizDictionary(FormIds);
                foreach (var formId in FormIds)
                {
                    // Per-form state: the failed flag and message gather errors from all regions
                    // of this form.
                    bool isDeleteFormCacheFailed = false;
                    string DeleteFormFailedMessage = string.Empty;
                    var curForm = controller.QueryFormById(formId);
                    var formDataRegions = GetDataRegions(formId);
                    if (formDataRegions == null || formDataRegions.Count == 0)
                    {
                        continue;
                    }
                    if (!isBizDictionary[formId])
                    {
                        cacheFailedCount++;
                        WriteLog(LogKind.Warning, "【" + curForm.Title + "】删除跳过：【" + curForm.Title + "】不允许删除", "", ModuleName, TaskId, DataAreaCode, false, context);
                        continue;
                    }

                    // Each region is deleted separately with its own query, so one region can fail
                    // while the others still succeed.
                    foreach (var region in formDataRegions)
                    {
               
                        //构建查询条件
                        var helper = DefaultDataAccessProvider.NewDataQuery(context);
                        helper.DataAreaCode = DataAreaCode;
                        helper.DefaultTaskId = TaskId;
                        IList<DataLinkDefine> links = _runTimeViewControl.GetAllLinksInRegion(region.ID);

                        List<DataLinkDefine> datalinks = new List<DataLinkDefine>();
                        Dictionary<int, int> linkIndexs = new Dictionary<int, int>();
                        // A region with no links builds no query and deletes nothing, so it
                        // neither fails nor changes the form's result.
                        if (links != null && links.Count >= 1)
                        {
                            foreach (var link in links)
                            {
                                // When read-only filtering is on, read-only links are left out of
                                // the query columns and the flag switches to the delete routine
                                // that respects them.
                                if (DataOptions.FilterReadOnlyLink && link.EditMode == DataLinkEditMode.ReadOnly)
                                {
                                    //只读单元格不参与编辑过滤
                                    isUseBizFilterDataAccessModel = true;
                                    continue;
                                }
                                helper.AddColumn(link);
                                int index = helper.AddColumn(link);
                                linkIndexs.Add(link.ID, index);
                                datalinks.Add(link);
                            }
                            // Limits the delete to the selected entities and the single target
                            // period; without these filters the delete would cover every entity
                            // and period of the region.
                            helper.SetDimensionFilterValueList(GetEntityDimension(context), Entitys);
                            helper.SetDimensionFilterValueList(PeriodDimension, new List<string> { Period });

                            #region 保存数据
                            try
                            {
                                //正常情况，走if
                                //表计默认不走只读控制，if条件不成立，走else里面的业务数据批量删除删除
                                if (DataOptions.FilterReadOnlyLink)
                                {
                                    // If every link was read-only, no columns remain and no delete
                                    // is issued for this region.
                                    if (datalinks.Count != 0 && linkIndexs.Count != 0)
                                    {
                                        if (isUseBizFilterDataAccessModel)
                                        {
                                            //有只读单元格，指标的情况
                                            DataInputCommon.DeleteData(context, helper, datalinks, linkIndexs);
                                        }
                                        else
                                        {
                                            //批量删除【普通表格删除方法】
                                            var _dataUpdator = helper.OpenForUpdate(context, true);
                                            using (_dataUpdator)
                                            {
                                                _dataUpdator.DeleteAll();
                                                _dataUpdator.CommitChanges();
                                            }

                                        }
                                    }

                                }
                                else
                                {
                                    //表计的情况，无只读情况，无需控制
                                    var _dataUpdator = helper.OpenForUpdate(context, true);

                                    using (_dataUpdator)
                                    {
                                        //批量删除，依据过滤条件进行删除
                                        _dataUpdator.DeleteAll();
                                        _dataUpdator.CommitChanges();
                                    }
                                 
                                }



                            }
                            catch (ROLDataException)
                            {
                                //当前form拒绝删除，记录失败信息并结束该表单的删除
                                isDeleteFormCacheFailed = true;
                                DeleteFormFailedMessage = DeleteFormFailedMessage + "【" + curForm.Title + "】不允许删除";

                                // A ROLDataException stops this form's remaining regions, while
                                // other exceptions only fail the current region and the loop goes
                                // on.
                                break;
                            }
        
                            catch (Exception e)
                            {
                                //当前区域删除失败，记录失败信息，继续删除后续区域
                                isDeleteFormCacheFailed = true;
                               // Drops the form title from the region title to shorten the
                               // message; for form "A" and region "A-detail" the message names
                               // "-detail".
                               if(region.Title.Contains(curForm.Title))
                               {
                               DeleteFormFailedMessage = DeleteFormFailedMessage + string.Format("区域【{0}】删除失败，失败原因：{1}", region.Title.Replace(curForm.Title, ""), e.Message);
                               
                               }
                               else
                               {
                                  DeleteFormFailedMessage = DeleteFormFailedMessage + string.Format("区域【{0}】删除失败，失败原因：{1}", region.Title, e.Message);
                               }

                            }
                            #endregion
                          
                        }
                    }
                    // One failed region marks the whole form as failed, but the regions that did
                    // succeed stay deleted.
                    if (isDeleteFormCacheFailed)
                    {
                        failedCount++;
                        // Written as a plain file entry and not saved to the database, so its text
                        // is kept in the buffer until the size threshold or the next database save
                        // flushes it.
                        WriteLog(LogKind.Exception, "【" + curForm.Title + "】删除失败：" + DeleteFormFailedMessage, "", ModuleName, TaskId, DataAreaCode, false, context);
                    }
                    else
                    {
                        successCount++;
                        WriteLog(LogKind.UserOperator, "【" + curForm.Title + "】删除成功", "", ModuleName, TaskId, DataAreaCode, false, context);
                    }

                }
                //写批量删除完成日志
                string endInfo;
                string seconds;
                DateTime endTime = DateTime.Now;
                TimeSpan waste = endTime.Subtract(startTime);
                // Whole seconds rounded from the elapsed time; 12.6 seconds becomes 13.
                int days = Convert.ToInt32(waste.TotalSeconds);
                seconds = days.ToString();
                LogCache.Append("\r\n");
                endInfo = string.Format("批量删除完成，共花费{0}秒，共删除{1}家单位的{2}个表单，删除成功{3}个，删除失败{4}个，跳过删除{5}个",
                                        seconds, this.Entitys.Count, batchDeleteFormCount, successCount, failedCount,cacheFailedCount);
                // Saved to the database, which flushes all buffered form results to the file
                // before the detail log is written.
                WriteLog(LogKind.UserOperator, endInfo, "", ModuleName, TaskId, DataAreaCode, true, context);
                // Adds the database entry listing entities and forms; it goes to the database only
                // and not to the file.
                DeleteFinishedLog(context);
                LogCache.Length = 0;
            }
            catch (Exception e)
            {
                // Any uncaught failure, including errors from setup or the detail log, is logged
                // as an exception with line breaks removed, and the log text records that the
                // batch failed.
                WriteLog(LogKind.Exception, RemoveNewLineOp(e.Message), RemoveNewLineOp(e.StackTrace), ModuleName, TaskId, DataAreaCode, true, context);
            }
            finally
            {
                //关闭所有流
                if (writer != null)
                {
                    // The writer is closed first so its buffered bytes reach the stream before the
                    // stream itself is closed.
                    writer.Close();
                }
                writer = null;
                if (fileStream != null)
                {
                    fileStream.Close();
                }
               
            }
        }
        /// <summary>
        /// 判断formIds对应的form是不是业务表
        /// false为非业务表，true为业务表
        /// </summary>
        /// <param name="formIds"></param>
        /// <returns></returns>
        private Dictionary<int, bool> GetIsBizDictionary(List<int> formIds)
        {
            // A form maps to true only when every table definition has Protocol kind, and a form
            // with no tables also maps to true. A form ID listed twice makes Add throw, and
            // Delete's outer catch logs it.
            Dictionary<int, bool> formIdIsBizDictionary = new Dictionary<int, bool>();

            foreach (var formId in formIds)
            {

                ICollection<TableDefine> tableDefines = this._dataDefineRuntimeController.QueryTableDefineByForm(formId);
                bool isBizTable = true;
                foreach (var tableDefine in tableDefines)
                {
                    // The first non-Protocol table settles the form as false, and the break stops
                    // the scan.
                    if (tableDefine.Kind != TableKind.Protocol)
                    {
                        isBizTable = false;
                        formIdIsBizDictionary.Add(formId, false);
                        break;
                    
                    }
                   
                }
                if (isBizTable)
                {
                      formIdIsBizDictionary.Add(formId, true);
                }
            }
            return formIdIsBizDictionary;
        
        }
        /// <summary>
        /// 获取实体视图实体表
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private int GetEntityViewId(CaltaFen.Nep.IContext context)
        {
            // Gives the ID of the task's entity view, which GetEntityTable uses to read entity
            // titles.
            var entityViewDefine = QueryCommon.GetEntityViewDefine(TaskId, context);
            return entityViewDefine.ID;
        }

           /// <summary>
           /// 根据实体id，获取实体表
           /// </summary>
           /// <param name="rolContext"></param>
           /// <param name="entityViewId"></param>
           /// <returns></returns>
        private IEntityTable GetEntityTable(CaltaFen.Nep.IContext rolContext, int entityViewId)
        {
            // Any failure while reading the entity table returns null, so the detail log falls
            // back to entity codes only.
            IEntityTable entityTable = null;
            try
            {
                EntityViewDefine define = EntityUtil.GetEntityViewDefine(entityViewId);
                // The query is scoped to the same period, task and data area as the delete, so
                // titles match what was deleted.
                IEntityQuery query = EntityQueryManager.NewEntityQuery(rolContext, define, Period, null, TaskId);
                query.DataAreaCode = DataAreaCode;
                entityTable = query.ExecuteReader(rolContext);
            }
            catch (System.Exception)
            {
                return null;
            }
            return entityTable;
        }

        /// <summary>
        /// 删除完成以后，写批量删除详细日志信息
        /// 列出被删单位编码和名称，目标时期，方案ID，表单名称和表单编码
        /// </summary>
        /// <param name="iContext"></param>
        private void DeleteFinishedLog(IContext iContext)
        {
            // Builds one detail text with the task, period, each entity as its code in brackets
            // followed by its title, and each form as its title in brackets followed by its code,
            // with items separated by 、.
            var sbDetail = new StringBuilder(ConvertRolContext.ToString(iContext, ModuleName, "批量删除详细信息：任务ID："));
            sbDetail.Append(TaskId).Append("，时期：").Append(Period).Append("；")
                .Append("选择的实体：");
         
            //根据实体表输出实体名称，查不到实体表时只输出实体编码
            int  entityViewId=  GetEntityViewId(iContext);
            IEntityTable entityTable = GetEntityTable(iContext, entityViewId);
            if (entityTable != null)
            {
                // The entity table is disposed after lookups; entities not found are still listed
                // by their code.
                using (entityTable)
                {
                    foreach (string entityId in Entitys)
                    {
                        IDataRow row = entityTable.FindByEntityKey(entityId);
                        if (row != null)
                        {
                            sbDetail.Append("【").Append(entityId).Append("】").Append(row.Title).Append("、");
                        }
                        else
                        {
                            sbDetail.Append("【").Append(entityId).Append("】").Append("、");
                        }
                    }
                }


            }
            else
            {
                foreach (string entityId in Entitys)
                {
                    sbDetail.Append("【").Append(entityId).Append("】").Append("、");
                }
            }
            // Removes the separator left after the last entity.
            sbDetail.Length -= "、".Length;
            sbDetail.Append("；");
            sbDetail.Append("表单列表：");
            foreach (var formId in FormIds)
            {
                var formdefine = controller.QueryFormById(formId);
                // A form that no longer resolves is listed by its numeric ID so the log still
                // accounts for it.
                if (formdefine != null)
                {
                    sbDetail.Append("【").Append(formdefine.Title).Append("】").Append(formdefine.Code).Append("、");
                }
                else
                {
                    //如果查到的东西为空，以【formId】的形式显示。
                    sbDetail.Append("【").Append(formId).Append("】").Append("、");
                
                }
               
            }
           
            // Removes the separator left after the last form before the text is saved.
            sbDetail.Length -= "、".Length;
            var ctx = CaltaFen.Nep.Context.GetRolContext(iContext);
            iContext.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.UserOperator, "批量删除详细信息", sbDetail.ToString(), ctx.UserID, ModuleName, TaskId, DataAreaCode));
        }


        /// <summary>
        /// 将错误信息里的换行符去掉，防止调度截断
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string RemoveNewLineOp(string input)
        {          
            // CR becomes a space and LF is removed, so CRLF ends up as one space and the message
            // stays on a single line.
            return input.Replace("\r", " ").Replace("\n", "");
        }

        /// <summary>
        /// 根据删除范围 获取需要删除的区域
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private IList<DataRegionDefine> GetDataRegions(int formId)
        {
            // Returns every region of the form; there is no narrowing by scope here.
            IList<DataRegionDefine> regions = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController()
                .GetAllRegionsInForm(formId); 
            return regions;
        }


        /// <summary>
        /// Checks the inputs and opens the log file. It returns false when there are no forms or no
        /// folder can be found for the default path, and in both cases no stream is opened.
        /// </summary>
        private bool CheckArgs()
        {
            if (FormIds == null || FormIds.Count == 0)
            {
                return false;
            }
            if (string.IsNullOrEmpty(LogPath))
            {
                string temp = null;
                // Prefers the web application's physical path when running under a request, and
                // otherwise uses the process base directory.
                if (HttpContext.Current != null && HttpContext.Current.Request != null)
                {
                    temp = HttpContext.Current.Request.PhysicalApplicationPath;
                }
                else if (AppDomain.CurrentDomain.BaseDirectory != null)
                {
                    temp = AppDomain.CurrentDomain.BaseDirectory;
                }
                if (string.IsNullOrEmpty(temp))
                {
                    return false;
                }
                // With a base of D:\app\ and Order 42, the log becomes
                // D:\app\Data\TmpFile\BatchDelete\42\BatchDeleteLog.txt, and the folder is created
                // if it is missing.
                string path = Path.Combine(InitLogPath(temp), Order);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                LogPath = Path.Combine(path, FileName);
            }

            // Opened for writing with read and write sharing, so other readers can follow the log
            // while the batch runs.
            fileStream = new FileStream(LogPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
            writer = new StreamWriter(fileStream);
            
            return true;
        }

        /// <summary>
        /// Joins the base directory and the subfolder without adding a separator, so it relies on
        /// the base path already ending in one.
        /// </summary>
        private string InitLogPath(string temp)
        {
            string s = string.Format("{0}{1}", temp, "Data\\TmpFile");
            return string.Format("{0}{1}{2}", s, Path.DirectorySeparatorChar, "BatchDelete");
        }
        #endregion
    }
}
