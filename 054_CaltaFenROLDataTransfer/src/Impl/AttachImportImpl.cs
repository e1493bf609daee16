/*
 * Imports attachment fields from zip archives in a data folder into data tables. ImportBlobFile
 * lists archives whose names match the attachment pattern and collects the attachment-type fields,
 * from the ServerXmlCach when one was given or else from the parsed server XML. It splits each
 * archive name on '_' into entity key, field full name and business key values. An archive for a
 * known field whose entity is not listed as invalid is unzipped into its own numbered folder and
 * loaded as a string, a BlobFile or a BlobFiles by field type; SetValue writes it into the
 * matching row and CloseBlob closes its streams. Task code, period, task id and entity dimension
 * are looked up once and cached on the instance, and failures are reported through the RecordLog
 * event.
 */
using System.IO;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using CaltaFen.Library;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.PublicClass;
using System.Collections;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.DataTransfer.Impl
{
    public class AttachImportImpl : Interface.IAttachImport
    {
        #region 本类的lottary event代理
        /// <summary>
        /// Raised by Log for each log entry; with no subscriber, entries are dropped.
        /// </summary>
        public event RecordLogInfo RecordLog;
        private void Log(LogInfoForShow logInfo)
        {
            if (RecordLog != null)
            {
                RecordLog(this, logInfo);
            }
        }
        #endregion

        #region 私有
        /// <summary>
        /// When set, the task code, period and field list come from this cache instead of from the
        /// XML at _serverXmlPath.
        /// </summary>
        private ServerXmlCach _Cach;
        private readonly string _dataFolder;
        private readonly string _dataArea;
        private readonly string _serverXmlPath;
        private Interface.IServerParseXml _serverParseXml;
        private string _taskSign;
        /// <summary>
        /// -1 means the task id has not been looked up yet.
        /// </summary>
        private int _taskId = -1;
        private string _period;
        /// <summary>
        /// Counter that UnZipFile increments so every archive gets its own extraction folder.
        /// </summary>
        private int _order;
        private string _entityDimension;

        #endregion

        #region 公有

        public AttachImportImpl(ServerXmlCach cach, string serverXmlPath, string dataFolder, string dataArea)
        {
            _Cach = cach;
            _serverXmlPath = serverXmlPath;
            _dataFolder = dataFolder;
            _dataArea = dataArea;
        }

        //参数实例化
        public Interface.IServerParseXml serverParseXml
        {
            get
            {
                // Parsed from _serverXmlPath on first use, unless a value was assigned through the
                // setter.
                if (_serverParseXml == null)
                {
                    _serverParseXml = TransferBusiness.TransferFactory.GetServerParseXmlObject(_serverXmlPath);
                }
                return _serverParseXml;
            }
            set { _serverParseXml = value; }
        }

        //获得任务编码
        //首先从_Cach参数中取，如果为空
        //再从指定的文件中取
        private string taskSign
        {
            get
            {
                // Looked up again while the stored value is null or empty: from the cache's root
                // info if there is a cache, otherwise from the parsed XML.
                if (String.IsNullOrEmpty(_taskSign))
                {
                    if (_Cach != null)
                    {
                        _taskSign = _Cach.RootInfo.TaskSign;
                    }
                    else
                    {
                        _taskSign = serverParseXml.GetRootInfo().TaskSign;
                    }
                }
                return _taskSign;
            }
        }

        /// <summary>
        /// 获取任务ID
        /// </summary>
        /// <returns></returns>
        private int GetTaskId()
        {
            // Resolves the task definition by taskSign once through the runtime view controller
            // and caches its ID.
            if (_taskId == -1)
            {
                var vc = Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                var taskDefie = vc.QueryTaskDefineByCode(taskSign);
                _taskId = taskDefie.ID;
            }
            return _taskId;
        }

        //时期
        //首先从_Cach参数中取，如果为空
        //再从指定的文件中取
        private string period
        {
            get
            {
                if (String.IsNullOrEmpty(_period))
                {
                    if (_Cach != null)
                    {
                        _period = _Cach.RootInfo.Period;
                    }
                    else
                    {
                        _period = serverParseXml.GetRootInfo().Period;
                    }
                }
                return _period;
            }
        }

        /// <summary>
        /// 获取附件压缩文件路径
        /// </summary>
        /// <param name="dataFileFolder">附件存储路径</param>
        /// <returns>附件压缩文件路径</returns>
        public string[] GetAllAttachFilePath(string dataFileFolder)
        {
            // A missing folder throws DataUpDownLoadException instead of returning an empty list.
            if (!Directory.Exists(dataFileFolder))
            {
                throw new DataUpDownLoadException("文件夹或文件不存在");
            }
            // Matches top-level .zip names that have an underscore, a bracketed part and another
            // underscore. For example, E01_TB[FD]_5.zip is split by GetFileInfosInFileName into
            // E01, TB[FD] and 5.
            string filter = "*_*[*]_*.zip";
            return Directory.GetFiles(dataFileFolder, filter, SearchOption.TopDirectoryOnly);
        }

        //获得所有附件类型字段信息
        public Dictionary<string, ServerFieldInfo> GetAttachFieldInfo(string xmlPath)
        {
            // Queries the XML at xmlPath, not _serverXmlPath, for attachment field nodes, and
            // returns null when none match. Dictionary.Add throws if two fields share a full name.
            string xPath = GetAttachXPath();
            List<ServerFieldInfo> fieldInfos = TransferBusiness.TransferFactory.GetServerParseXmlObject(xmlPath).GetTheFieldInfo(xPath);
            if (fieldInfos == null || fieldInfos.Count == 0) return null;
            Dictionary<string, ServerFieldInfo> attachFieldDic = new Dictionary<string, ServerFieldInfo>(fieldInfos.Count);
            foreach (ServerFieldInfo fieldInfo in fieldInfos)
            {
                attachFieldDic.Add(fieldInfo.FieldFullName, fieldInfo);
            }
            return attachFieldDic;
        }

        //获得所有附件类型字段信息
        public Dictionary<string, ServerFieldInfo> GetAttachFieldInfo(Interface.IServerParseXml xmlImpl)
        {
            string xPath = GetAttachXPath();
            List<ServerFieldInfo> fieldInfos = xmlImpl.GetTheFieldInfo(xPath);
            if (fieldInfos == null || fieldInfos.Count == 0) return null;
            Dictionary<string, ServerFieldInfo> attachFieldDic = new Dictionary<string, ServerFieldInfo>(fieldInfos.Count);
            foreach (ServerFieldInfo fieldInfo in fieldInfos)
            {
                attachFieldDic.Add(fieldInfo.FieldFullName, fieldInfo);
            }
            return attachFieldDic;
        }

        //获得所有附件类型字段信息
        public Dictionary<string, ServerFieldInfo> GetAttachFieldInfo(ServerXmlCach cach)
        {
            // Unlike the XML overloads, this one returns an empty dictionary rather than null when
            // no field qualifies.
            Dictionary<string, ServerFieldInfo> attachFieldDic = new Dictionary<string, ServerFieldInfo>();
            foreach (ServerTableInfo info in cach.TableInfos)
            {
                foreach (ServerFieldInfo fieldInfo in info.Fields)
                {
                    // Keeps fields whose type is ft_Text or any type ordered after it in the enum.
                    if (fieldInfo.DbType >= FieldInfoDbType.Type.ft_Text)
                    {
                        attachFieldDic.Add(fieldInfo.FieldFullName, fieldInfo);
                    }
                }
            }
            return attachFieldDic;
        }

        /// <summary>
        /// 附件类型指标的Xpath
        /// </summary>
        /// <returns></returns>
        private string GetAttachXPath()
        {
            // Builds the XPath from the tables path, the XieXian and Star parts, and an fd element
            // filter.
            var xPathSB = new System.Text.StringBuilder();
            xPathSB.Append(ServerXmlNode.GetTablesPath()).Append(ServerXmlNode.XieXian).Append(ServerXmlNode.Star).Append(ServerXmlNode.XieXian).Append("fd");
            // Keeps only fd nodes whose T attribute is numerically at least 16.
            xPathSB.Append("[number(@").Append("T").Append(")>=16]");
            return xPathSB.ToString();
        }

        /// <summary>
        /// 获得clob字符
        /// </summary>
        /// <param name="folderPath">文件路径</param>
        /// <returns>clob字符</returns>
        public string GetClobString(string folderPath)
        {
            // Only the first file of the folder is read, as UTF-8 text.
            string[] fileNames = Directory.GetFiles(folderPath);
            if (fileNames == null || fileNames.Length == 0) return null;
            string dataString = string.Empty;
            try
            {
                dataString = File.ReadAllText(fileNames[0], System.Text.Encoding.UTF8);
            }
            catch (Exception)
            {
                // Any read failure yields null, and SetValue then writes nothing for this archive.
                return null;
            }
            return dataString;
        }

        /// <summary>
        /// 根据文件路径获取blobFile对象
        /// </summary>
        /// <param name="folderPath">文件路径</param>
        /// <returns>BlobFile对象</returns>
        public BlobFile GetBlobFile(string folderPath)
        {
            // Wraps only the first file; the section holds an open FileStream that CloseBlob later
            // closes.
            string[] fileNames = Directory.GetFiles(folderPath);
            if (fileNames == null || fileNames.Length == 0) return null;
            BlobFile blobFile = new BlobFile();
            var file = new FileInfo(fileNames[0]);
            var blobSection = new ROL.DataAccess.Blob.BlobSection();
            blobSection.FileName = file.Name;
            blobSection.ModifyTime = DateTime.Now.ToString();
            blobSection.DataStream = new FileStream(fileNames[0], FileMode.Open);
            blobFile.File = blobSection;
            return blobFile;
        }

        /// <summary>
        /// 根据文件路径获取blobFiles对象
        /// </summary>
        /// <param name="folderPath">文件路径</param>
        /// <returns>blobFiles对象</returns>
        public BlobFiles GetBlobFiles(string folderPath)
        {
            // Every file becomes a section with its open stream; an empty folder returns null and
            // this object is dropped.
            var result = new BlobFiles();
            string[] fileNames = Directory.GetFiles(folderPath);
            if (fileNames == null || fileNames.Length == 0) return null;
            foreach (var fileName in fileNames)
            {
                var blobSection = new DataAccess.Blob.BlobSection();
                var fileInfo = new FileInfo(fileName);
                blobSection.FileName = fileInfo.Name;
                blobSection.ModifyTime = DateTime.Now.ToString();
                // GetExtension keeps the leading dot, for example .pdf.
                blobSection.DataType = Path.GetExtension(fileInfo.Name);
                blobSection.DataStream = new FileStream(fileName, FileMode.Open);
                result.AddFile(blobSection);
            }
            return result;
        }

        private static readonly char[] FileNameSplit = new char[] { '_' };
        /// <summary>
        /// Positions of the parts in a split archive name; index 2 onward holds the business key
        /// values.
        /// </summary>
        private enum ZipNameInfo : byte
        {
            EntityKey = 0,
            FieldFullName = (byte)1,
            PrimaryKey = (byte)2,
        }
        private string[] GetFileInfosInFileName(string filePath)
        {
            string zipFileName = Path.GetFileNameWithoutExtension(filePath);
            return zipFileName.Split(FileNameSplit);
        }

        /// <summary>
        /// 导入附件
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="entityErrorInfos">实体错误信息</param>
        public void ImportBlobFile(IContext context, InvalidEntityErrorInfos entityErrorInfos)
        {
            // Throws when _dataFolder does not exist, and returns quietly when it holds no
            // matching archive.
            var attachFilePaths = GetAllAttachFilePath(_dataFolder);
            if (attachFilePaths == null || attachFilePaths.Length == 0) return;

            Dictionary<string, ServerFieldInfo> fieldInfoDictionary = null;
            if (_Cach != null)
            {
                fieldInfoDictionary = GetAttachFieldInfo(_Cach);
            }
            else
            {
                fieldInfoDictionary = GetAttachFieldInfo(serverParseXml);
            }

            bool hasErr = false;
            foreach (var filePath in attachFilePaths)
            {
                string[] fileInfos = GetFileInfosInFileName(filePath);
                ServerFieldInfo fieldInfo = null;
                // Skips, without a log entry, archives whose field part is not an attachment field
                // or whose entity is in the error set.
                fieldInfoDictionary.TryGetValue(fileInfos[(int)ZipNameInfo.FieldFullName], out fieldInfo);
                if (fieldInfo == null || IsInEntityErrorInfo(fileInfos, entityErrorInfos)) continue;

                object attchData = null;

                try
                {
                    // ft_Text loads a string, ft_Picture a single BlobFile and ft_Binary a
                    // BlobFiles; any other type skips the archive before it is unzipped.
                    switch (fieldInfo.DbType)
                    {
                        case FieldInfoDbType.Type.ft_Text:
                            attchData = GetClobString(UnZipFile(filePath));
                            break;
                        case FieldInfoDbType.Type.ft_Picture:
                            attchData = GetBlobFile(UnZipFile(filePath));
                            break;
                        case FieldInfoDbType.Type.ft_Binary:
                            attchData = GetBlobFiles(UnZipFile(filePath));
                            break;
                        default:
                            continue;
                    }
                    // Streams are closed after writing and also in the catch block, so a failed
                    // write still releases the extracted files.
                    SetValue(attchData, context, fieldInfo, fileInfos);
                    CloseBlob(attchData, fieldInfo.DbType);
                }
                catch (Exception ex)
                {
                    // The detailed message with path and stack trace is logged hidden from the UI;
                    // one visible summary entry follows after the loop.
                    hasErr = true;
                    //记录错误日志
                    var messageBuilder = new System.Text.StringBuilder(300);
                    messageBuilder.Append("zipFilePath:").Append(filePath).Append(";message:").Append(ex.Message).Append(";;Stack:").Append(ex.StackTrace);
                    LogInfoForShow logInfo = new LogInfoForShow(Definitions.LogKind.TransError, ResAttachTransfer.AttachImport, messageBuilder.ToString());
                    logInfo.IsShowInUi = false;
                    Log(logInfo);
                    CloseBlob(attchData, fieldInfo.DbType);
                }
            }

            // Only one visible error entry is raised, however many archives failed.
            if (hasErr)
            {
                var logInfo = new CaltaFen.ROL.BLL.LogInfoForShow(Definitions.LogKind.TransError, ResAttachTransfer.AttachImport, ResAttachTransfer.ImportAttachError);
                logInfo.IsShowInUi = true;
                Log(logInfo);
            }
        }

        /// <summary>
        /// 是否是错误实体信息中的实体
        /// </summary>
        /// <param name="nameInfos">从压缩包信息中通过特定分隔字符获取到的信息数组</param>
        /// <param name="entityErrorInfos">错误实体集合</param>
        /// <returns>是错误实体返回true,否则返回false</returns>
        private bool IsInEntityErrorInfo(string[] nameInfos, InvalidEntityErrorInfos entityErrorInfos)
        {
            // A null or empty error set excludes nothing.
            if (entityErrorInfos == null || entityErrorInfos.Count == 0) return false;
            string entityKey = nameInfos[(int)ZipNameInfo.EntityKey];
            return entityErrorInfos.IsEntityKeyExist(entityKey);
        }

        /// <summary>
        /// 关闭blob类型的stream
        /// </summary>
        /// <param name="blob">blob对象</param>
        /// <param name="type">对象类型</param>
        void CloseBlob(object blob, FieldInfoDbType.Type type)
        {
            // Null data, such as an empty folder or a text read that failed, has nothing to close.
            if (blob == null) return;
            switch (type)
            {
                //附件
                case FieldInfoDbType.Type.ft_Binary:
                    // Closes each section's stream before disposing the container.
                    var blobFilesCloseTemp = blob as BlobFiles;
                    if (blobFilesCloseTemp == null) return;
                    for (int i = 0; i < blobFilesCloseTemp.FileCount; i++)
                    {
                        var blobSectionTemp = blobFilesCloseTemp[i];
                        if (blobSectionTemp.DataStream != null)
                        {
                            blobFilesCloseTemp[i].DataStream.Close();
                        }
                    }
                    blobFilesCloseTemp.Dispose();
                    break;
                case FieldInfoDbType.Type.ft_Picture: //图片
                    var blobFileCloseTemp = blob as BlobFile;
                    if (blobFileCloseTemp == null) return;
                    var blobSectionImgTemp = blobFileCloseTemp.File;
                    if (blobSectionImgTemp.DataStream != null)
                    {
                        blobSectionImgTemp.DataStream.Close();
                    }
                    blobFileCloseTemp.Dispose();
                    break;
                // Text data is a plain string and has no stream to close.
                case FieldInfoDbType.Type.ft_Text:
                    return;
                // Any other field type throws DataUpDownLoadException.
                default:
                    throw new DataUpDownLoadException("指标类型错误");
            }
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="zipFile">压缩文件路径</param>
        /// <returns>解压后文件路径</returns>
        private string UnZipFile(string zipFile)
        {
            // Extracts into {_dataFolder}{separator}{_order}_{fieldFullName}. With folder data,
            // order 0 and field TB[FD] that is data/0_TB[FD], and the next call uses 1, so
            // archives for the same field never share a folder.
            var zipNameInfos = GetFileInfosInFileName(zipFile);
            string fieldFullName = zipNameInfos[(int)ZipNameInfo.FieldFullName];
            const string direcFormat = "{0}{1}{2}_{3}";
            string directPath = string.Format(direcFormat, _dataFolder, Path.DirectorySeparatorChar, _order++, fieldFullName);
            SharpZipLibHelper.Decompress(zipFile, directPath);
            return directPath;
        }

        private string GetEntityDimension(IContext context)
        {
            // Looked up once per instance from the task code and the first context given; later
            // contexts reuse the stored value.
            if (String.IsNullOrEmpty(_entityDimension))
            {
                _entityDimension = XmlDataTransform.GetEntityDimension(taskSign, context);
            }
            return _entityDimension;
        }

        /// <summary>
        /// 通过参数设置附件字段
        /// </summary>
        /// <param name="blob">blob对象</param>
        /// <param name="rolContext">数据库连接上下文</param>
        /// <param name="fieldInfo">字段信息</param>
        /// <param name="nameInfos">命名信息集</param>
        private void SetValue(object blob, IContext rolContext, ServerFieldInfo fieldInfo, string[] nameInfos)
        {
            if (blob == null) return;
            // When a relation field name is present, that field is written instead of the
            // archive's own field.
            string fieldFullName = (string.IsNullOrEmpty(fieldInfo.RelationFieldFullName)) ? fieldInfo.FieldFullName : fieldInfo.RelationFieldFullName;
            FieldDefine fieldDefine = XmlDataTransform.GetFieldDefineByFullName(rolContext, fieldFullName, GetTaskId());
            // Returns silently when no field definition is found for that name.
            if (fieldDefine == null) return;
            FieldDefine[] primaryFields = XmlDataTransform.GetTableBizFieldDefine(fieldInfo.TableCode, GetTaskId());
            // The archive name must hold exactly one value per business key field after the entity
            // key and the field name. With two key fields it must split into four parts; otherwise
            // nothing is written.
            if (nameInfos.Length - 2 != primaryFields.Length) return;
            string entityKey = nameInfos[(byte)ZipNameInfo.EntityKey];
            DataAccess.IDataQuery dataQuery = DataAccess.DefaultDataAccessProvider.NewDataQuery(rolContext);
            foreach (FieldDefine priFieldDefine in primaryFields)
            {
                dataQuery.AddColumn(priFieldDefine);
            }
            dataQuery.AddColumn(fieldDefine);
            // Restricts the query to the archive's entity and the instance's period within
            // _dataArea.
            dataQuery.MasterKeys = new com.miletra.expression.common.NameValueSet();
            dataQuery.MasterKeys[GetEntityDimension(rolContext)] = entityKey;
            dataQuery.MasterKeys["时期"] = period;
            dataQuery.DataAreaCode = _dataArea;
            using (DataAccess.IDataTable rolDataTable = dataQuery.ExecuteQuery(rolContext))
            {
                {
                    // Builds a key set over the table's row dimensions, which the loop below fills
                    // from the archive name.
                    com.miletra.expression.common.DimValueSet keys = new com.miletra.expression.common.DimValueSet(rolDataTable.RowDimensions);
                    int j = 2;
                    // Name parts are taken in order from index 2, but only for key fields whose
                    // dimension is a row dimension. Integer fields go through Convert.ToInt32,
                    // which throws on non-numeric text, so that archive is logged as failed.
                    foreach (FieldDefine field in primaryFields)
                    {
                        string dim = rolDataTable.GetFieldDimensionName(field);
                        if (keys.Dimensions.Contains(dim))
                        {
                            object value = nameInfos[j++];
                            if (field.Type == FieldType.Integer)
                                value = Convert.ToInt32(value);
                            rolDataTable.SetKey(keys, field, value);
                        }
                    }
                    // Updates the existing row for these keys, or appends a new row when none
                    // exists.
                    DataAccess.IDataRow dataRow = rolDataTable.FindRow(keys);
                    if (dataRow == null)
                    {
                        dataRow = rolDataTable.AppendRow(keys);
                    }
                    dataRow.SetValue(fieldDefine, blob);
                    // Saves the row change before the using block disposes the table.
                    rolDataTable.CommitChanges(false);
                }
            }
        }
        #endregion
    }
}
