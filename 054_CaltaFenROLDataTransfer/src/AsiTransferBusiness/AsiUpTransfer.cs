/*
 * Reads the Asi file line by line, splits each line on commas into values matched by position to
 * the Asc parameter's fields, and feeds those values to InsertToTables, which writes them into the
 * storage tables for the task, period and data area. Each line's entity key comes from a DWZDM
 * column and is translated through the entity map when the map has an entry for it. A line is
 * rejected with LineEnd(true) when its key is missing, when it is not among the chosen entities in
 * filtered mode, or when an earlier line already used it; otherwise the key and the period are
 * added and LineEnd(false) accepts it. Finish runs only when at least one line was accepted, and
 * every log ends up in LogInfos.
 */
using CaltaFen.Nep;
using System.IO;
using CaltaFen.ROL.DataTransfer.AscParam;
using System;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer.AscParamMap;
using CaltaFen.ROL.DataTransfer.PublicClass;

namespace CaltaFen.ROL.DataTransfer.AsiTransferBusiness
{
    /// <summary>
    /// Asi上传
    /// </summary>
    internal class AsiUpTransfer : AsiTransfer
    {
        /// <summary>
        /// The only separator, so a value inside a line cannot itself contain a comma.
        /// </summary>
        private static readonly char[] _Split = ",".ToCharArray();
        private bool _isOnlyUpChooseEntitys;
        /// <summary>
        /// Set only when the map file exists in the Asi root; otherwise InsertToTables receives
        /// null.
        /// </summary>
        private AsiSjEntityMap _asiSjEntityMap;
        public AsiUpTransfer(string credential, int taskId, string period, string dataArea, List<string> entitys, bool isOnlyUpChooseEntitys, List<FormDefine> formDefines, string module, string ip)
            : base(credential, taskId, period, dataArea, entitys, formDefines, module, ip)
        {
            _isOnlyUpChooseEntitys = isOnlyUpChooseEntitys;
        }

        /// <summary>
        /// 当导入被取消时
        /// </summary>
        protected override void JobCanceled()
        {
            // Cancellation is not handled; any cancel request ends with NotSupportedException.
            throw new NotSupportedException("Asi上传不支持取消。");
        }

        /// <summary>
        /// 处理的任务类型
        /// </summary>
        public override ROL.DataTransfer.JobType JobType
        {
            get { return ROL.DataTransfer.JobType.AsiUp; }
        }

        /// <summary>
        /// 生成Asi相关的数据
        /// </summary>
        protected override void GenerateData(IContext context)
        {

        }

        /// <summary>
        /// 数据到库
        /// </summary>
        protected override void DataToDb(IContext context)
        {
            // Fails before any file is opened when none of the fields belongs to a storage table.
            if (_ascParamAdapter.AllTableInfos.Count == 0)
            {
                throw new ArgumentException("Asc参数中的所有指标不在网报的任何存储表中。");
            }

            string sjEntityMapFilePath = GetAsiSjEntityMapFileInAsiRoot();
            if (File.Exists(sjEntityMapFilePath))
            {
                _asiSjEntityMap = new AsiSjEntityMap(GetAsiSjEntityMapFileInAsiRoot());
            }

            var fieldInfos = _ascParamAdapter.FieldInfos;
            TableDefine dwTDef = XmlDataTransform.GetEntityTableDefine(_taskId, context);
            //初始化并检验
            InsertToTables tableInfos = new InsertToTables(dwTDef, _ascParamAdapter.DwmcFieldInfo, _ascParamAdapter.AscDwzdmFieldInfo, _ascParamAdapter.DwmcValueSourceFieldDefine, _taskId, _period, _dataArea, _ascTransferConfig.EntityUpdateMode, _asiSjEntityMap,_ascTransferConfig.CheckParent);
            // Subscribed before any columns are added, so logs raised while columns are added and
            // checked are also collected.
            tableInfos.RecordLog += InsertToTablesOnRecordLog;
            //添加列, 忽略不存在的指标
            foreach (var fieldInfo in fieldInfos)
            {
                // Only fields found in a storage table are registered, but unfound fields still
                // take a position in every line.
                if (fieldInfo.HasFindRoField)
                {
                    tableInfos.AddAsiFieldInfoWithTableInfo(fieldInfo);
                }
            }
            //记录列添加结束，
            tableInfos.AddAsiFieldInfoEnd();

            //如果为选中的单位与网报单位取交集来上传，则取得选中的单位

            HashSet<string> hashChoosedEntitys = null;
            if (_isOnlyUpChooseEntitys)
            {
                // Built only in filtered mode; otherwise it stays null and is never read, because
                // the check below tests the flag first.
                hashChoosedEntitys = new HashSet<string>(_entityKeys);
            }

            //获得Asi文件的路径, 此Asi文件与Asc参数是对应的
            string asiFilePath = GetAsiFileInAsiRoot();

            int okCount = 0;

            //开始写值
            using (StreamReader asiReader = new StreamReader(asiFilePath, System.Text.Encoding.Default))
            {
                string lineContent;

                // Starts at -1 and is incremented before use, so the first line has index 0.
                int lineIndex = -1;


                //为什么要用此变量？在某些时候，主代码mapping后有可能，最后不同的主代码映射成了相同的值
                Dictionary<string, int> dwzdmValueConflict = new Dictionary<string, int>();

                //用于存储split出来的值
                string[] ceilValue;

                while ((lineContent = asiReader.ReadLine()) != null)
                {
                    if (string.IsNullOrEmpty(lineContent))
                    {
                        // An empty line ends reading altogether, so any lines after it are
                        // ignored.
                        break;
                    }

                    //行加1
                    lineIndex++;

                    //split
                    ceilValue = lineContent.Split(_Split);
                    // A line whose value count differs from the field count is logged and skipped
                    // without LineEnd. For example, with 4 fields the line "a,b,c" gives 3 values
                    // and is skipped.
                    if (ceilValue.Length != fieldInfos.Count)
                    {
                        LogValuesCountIsNotEqualFieldCount(ceilValue.Length, fieldInfos.Count, lineIndex);
                        continue;
                    }

                    int ceilIndex = -1; //先自加
                    string dwzdmValue = null;
                    foreach (string ceilStr in ceilValue)
                    {
                        ceilIndex++; //先做加的操作，后做其它

                        AsiFieldInfoWithTableInfo fieldInfo = fieldInfos[ceilIndex];

                        // Values of fields that have no storage field are dropped.
                        if (!fieldInfo.HasFindRoField)//如果此因子无指标（检测过程中也打印错误Log）
                        {
                            continue;
                        }

                        //因为主代表包含在第一个表中，所以直接添加，否则还要到现在的列中查找
                        if (fieldInfo.TableInfos.DwzdmField.ID == fieldInfo.FieldDefine.ID)
                        {
                            // The value of a table's own DWZDM field is stored in its mapped form
                            // when the map has an entry, and otherwise as read; either way it
                            // becomes the line's key.
                            if (_entityMap != null && _entityMap.TryGetJqrnEntityKeyByAscEntityKey(ceilStr, out dwzdmValue))
                            {
                                tableInfos.AddDwzdmValue(fieldInfo, dwzdmValue);//主代表的值除了添加，还要记录，因为行结束时要检测是否有主代码的值
                            }
                            else
                            {
                                dwzdmValue = ceilStr;
                                tableInfos.AddDwzdmValue(fieldInfo, ceilStr);//主代表的值除了添加，还要记录，因为行结束时要检测是否有主代码的值
                            }
                        }
                        else
                        {
                            // The value is stored raw; if this is the Asc key field, it also
                            // becomes the line's key.
                            tableInfos.AddAsiFieldInfoValues(fieldInfo, ceilStr);

                            if (fieldInfo.FieldInfo == _ascParamAdapter.AscDwzdmFieldInfo)
                            {
                                dwzdmValue = ceilStr;
                                // A failed lookup still assigns the out value, so dwzdmValue is
                                // reset to the raw cell text.
                                if (_entityMap != null && !_entityMap.TryGetJqrnEntityKeyByAscEntityKey(ceilStr, out dwzdmValue))
                                {
                                    dwzdmValue = ceilStr;
                                }
                            }
                        }
                    }

                    // dwzdmValue holds the last key found in the line; a missing one rejects the
                    // line.
                    if (string.IsNullOrEmpty(dwzdmValue))//为空则跳过此行, 在AddAsiFieldInfoEnd里已经对为空的单位进行提示
                    {
                        LogCanntFindDwzdmValue(lineIndex);
                        tableInfos.LineEnd(true, context);
                    }
                    else if (_isOnlyUpChooseEntitys && !(hashChoosedEntitys.Contains(dwzdmValue)))
                    {
                        LogUserNotChooseEntitys(dwzdmValue);
                        tableInfos.LineEnd(true, context);
                    }
                    else if (dwzdmValueConflict.TryGetValue(dwzdmValue, out ceilIndex))
                    {
                        // ceilIndex is reused as the out variable and now holds the line index
                        // that first used this key.
                        LogEntityKeyIsExistInBefore(dwzdmValue, lineIndex, ceilIndex);
                        tableInfos.LineEnd(true, context);
                    }
                    else
                    {
                        // The first line with a given key wins; later lines with the same key are
                        // rejected above.
                        dwzdmValueConflict.Add(dwzdmValue, lineIndex);
                        tableInfos.AddDwzdmValue(dwzdmValue);
                        // Every accepted line is stored under the current period.
                        tableInfos.AddSqValue(_period);
                        tableInfos.LineEnd(false, context);
                        okCount++;
                    }
                }


                // When no line was accepted, an error is logged and Finish is never called.
                if (okCount == 0)
                {
                    LogNoAnyDwCanImport();
                }
                else
                {
                    tableInfos.Finish(context);
                }
            }
        }
        /// <summary>
        /// 记录因为有在单位属于本次选择的单位但上传的单位在之前已经确定
        /// </summary>
        /// <param name="dwzdmValue"></param>
        /// <param name="lineIndex"></param>
        /// <param name="existConflictLineIndex"></param>
        private void LogEntityKeyIsExistInBefore(string dwzdmValue, int lineIndex, int existConflictLineIndex)
        {
            // Shown in the UI with the key, the line that first used it and the current line.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Warning, ResAsiUpTransfer.AsiUp, string.Format(ResAsiUpTransfer.EntityConflictInAsiFile, dwzdmValue, existConflictLineIndex, lineIndex));
            logInfo.IsShowInUi = true;
            LogInfos.Add(logInfo);
        }
        /// <summary>                                  
        /// 记录因为有在单位不属于本次选择的单位
        /// </summary>
        /// <param name="dwzdmValue"></param>
        private void LogUserNotChooseEntitys(string dwzdmValue)
        {
            // Kept out of the UI, since every filtered line produces one of these entries.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Warning, ResAsiUpTransfer.AsiUp, string.Format(ResAsiUpTransfer.EntityNotChoosed, dwzdmValue));
            logInfo.IsShowInUi = false;
            LogInfos.Add(logInfo);
        }
        /// <summary>
        /// 记录找不到单位
        /// </summary>
        private void LogNoAnyDwCanImport()
        {
            // Shown in the UI when not a single line was accepted.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Error, ResAsiUpTransfer.AsiUp, ResAsiUpTransfer.NoAnyDwCanImport);
            logInfo.IsShowInUi = true;
            LogInfos.Add(logInfo);
        }
        /// <summary>
        /// 记录写入存储表时产生的日志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="logInfo"></param>
        private void InsertToTablesOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            // Forwards logs from InsertToTables into this transfer's LogInfos.
            LogInfos.Add(logInfo);
        }
        /// <summary>
        /// 记录寻找不到Dwzdm的值
        /// </summary>
        /// <param name="lineIndex"></param>
        private void LogCanntFindDwzdmValue(int lineIndex)
        {
            // The line index in the message counts from 0.
            LogInfoForShow logInfoForShow = new LogInfoForShow(LogKind.Error, ResAsiUpTransfer.AsiUp, string.Format(ResAsiUpTransfer.CanntFindDwzdmInRowIndex, lineIndex));
            LogInfos.Add(logInfoForShow);
        }
        /// <summary>
        /// 记录行中值的数目与指标数目不一致
        /// </summary>
        /// <param name="valuesLength"></param>
        /// <param name="fieldCount"></param>
        /// <param name="lineIndex"></param>
        private void LogValuesCountIsNotEqualFieldCount(int valuesLength, int fieldCount, int lineIndex)
        {
            // The message carries the line index, the number of values found and the number of
            // fields expected.
            LogInfoForShow tmpLog = new LogInfoForShow(LogKind.Error, ResAsiUpTransfer.AsiUp, string.Format(ResAsiUpTransfer.FieldCountNotEqualValueCountInRow, lineIndex, valuesLength, fieldCount));
            LogInfos.Add(tmpLog);
        }

        protected override string AsiDesStr
        {
            get
            {
                return ResAsiUpTransfer.AsiUp;
            }
        }
    }
}
