/*
 * Serves attachment requests for one data cell. The caller puts the task, link, entity keys and
 * row key into the provider and triggers an action by name. Each action checks those inputs with
 * InitProviderValue, then LoadAttachedFilesFromDB resolves the link to a field and region, builds
 * a query narrowed by any multi-dimension settings, and reads the cell's BlobFiles. Querying
 * returns file metadata without content, single download writes one file to a temporary .dat file,
 * and bulk download zips all files. Results go back through provider keys: a file list, a GUID
 * naming the temporary file, or an alert message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.ResourceManager;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model.Types;
using System.Windows.Forms;
using CaltaFen.ROL.BLL.MultiDimInput;
using ICSharpCode.SharpZipLib.Zip;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class AttachManageModel : Model
    {
        /// <summary>
        /// An unrecognized action name does nothing; results are reported only through provider
        /// keys, never through a return value.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case AttachManageConst.Action_QueryAttachedFiles:
                    QueryAttachedFiles();
                    break;
                case AttachManageConst.Action_DownloadAttachedFiles:
                    DownloadAttachedFiles();
                    break;
                case AttachManageConst.Action_DownloadOneFile:
                    DownloadOneFile();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes the attachment whose GUID matches CurrentFile to TmpFile\TmpDownloadFile under a
        /// fresh GUID name. It publishes that GUID as FileGuid so the caller can find
        /// '&lt;guid&gt;.dat'; the temporary file is not removed here.
        /// </summary>
        private void DownloadOneFile()
        {
            int taskId = 0;
            int linkId = 0;
            NameValueSet entityKeys = null;
            string areaCode = string.Empty;
            string rowKeyData = string.Empty;
            bool isFixed = false;
            FileItem currentFile = null;
            // Passing true also requires CurrentFile, so currentFile is non-null past this point.
            if (!InitProviderValue(ref taskId, ref linkId, ref entityKeys, ref areaCode, ref rowKeyData, ref isFixed, ref currentFile, true))
            {
                return;
            }
            BlobFiles blobFiles = LoadAttachedFilesFromDB(taskId, entityKeys, areaCode, linkId, isFixed, rowKeyData);
            
            // If there are no attachments, or the current file has no GUID, the method ends
            // without setting FileGuid.
            if (blobFiles == null || blobFiles.FileCount == 0 || string.IsNullOrEmpty(currentFile.FileGuid))
                return;
           
            using (blobFiles)
            {
                for (int i = 0; i < blobFiles.FileCount; i++)
                {
                    BlobSection blobSection = blobFiles[i];
                    // Only the first section with a matching GUID is written, because the break
                    // below ends the loop.
                    if (currentFile.FileGuid.Equals(blobSection.FileGuid))
                    {
                        string strDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\TmpFile\TmpDownloadFile");
                        if (!Directory.Exists(strDirectory))
                        {
                            Directory.CreateDirectory(strDirectory);
                        }
                        string strGuid = Guid.NewGuid().ToString();
                        string strPath = Path.Combine(strDirectory, string.Format("{0}.dat", strGuid));
                        if (File.Exists(strPath))
                        {
                            File.Delete(strPath);
                        }
                        byte[] bytesData = GetFileData(blobSection);

                        using (FileStream fs = new FileStream(strPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                        {
                            fs.Write(bytesData, 0, bytesData.Length);
                            fs.Flush();
                            Provider[AttachManageConst.FileGuid] = strGuid;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the section's stream into one array in 2048-byte chunks, reading from the
        /// stream's current position. num is the chunk count rounded up. A length of 5000 gives 2
        /// full chunks plus 1, reading 2048, 2048 and 904 bytes at offsets 0, 2048 and 4096. A
        /// length of 4096 gives exactly 2 chunks, and a length of 0 gives no reads and an empty
        /// array.
        /// </summary>
        private static byte[] GetFileData(BlobSection blobSection)
        {
            // A missing section or stream yields an empty array, so the caller writes a zero-byte
            // file.
            if (blobSection == null || blobSection.DataStream == null)
                return new byte[0];
            long Length = blobSection.DataStream.Length;
            //每次读取2048Byte
            long num = Length % 2048 == 0 ? Length / 2048 : (Length / 2048) + 1;
            byte[] buffer = new byte[2048];

            byte[] buffer1 = new byte[Length];

            for (int i = 0; i < num; i++)
            {
                // Caps the last chunk at the bytes remaining, so the read never runs past Length.
                int readSize = (int)Math.Min(Length - (i * 2048), 2048);
               
                int len = blobSection.DataStream.Read(buffer, 0, readSize);

                Array.Copy(buffer, 0, buffer1, i * 2048, len);
            }
            return buffer1;
        }

        /// <summary>
        /// Packs every attachment of the cell into one zip and publishes the zip's GUID as
        /// FileGuid. It then deletes the staging folder of extracted files but keeps the zip
        /// itself.
        /// </summary>
        private void DownloadAttachedFiles()
        {
            int taskId = 0;
            int linkId = 0;
            NameValueSet entityKeys = null;
            string areaCode = string.Empty;
            string rowKeyData = string.Empty;
            bool isFixed = false;
            if (!InitProviderValue(ref taskId, ref linkId, ref entityKeys, ref areaCode, ref rowKeyData, ref isFixed))
            {
                return;
            }
            
            BlobFiles blobFiles = LoadAttachedFilesFromDB(taskId, entityKeys, areaCode, linkId, isFixed, rowKeyData);
            // When there are no attachments, nothing is zipped and FileGuid is left unchanged.
            if (blobFiles == null || blobFiles.FileCount == 0)
                return;
            string strDirectory;
            string strGuid;
            using (blobFiles)
            {
                CreateZipFile(blobFiles, out strDirectory, out strGuid);
                Provider[AttachManageConst.FileGuid] = strGuid;
                if (Directory.Exists(strDirectory)) Directory.Delete(strDirectory, true);
            }
        }

        /// <summary>
        /// Builds the zip path in TmpDownloadFile from a new GUID. Each section's content is
        /// written as a separate file into a timestamped staging folder under
        /// TmpFile\AttachedFiles, and that folder is then zipped. Both the staging folder and the
        /// GUID are returned, so the caller can delete the folder and report the zip.
        /// </summary>
        private void CreateZipFile(BlobFiles blobFiles, out string directory, out string fileGuid)
        {
            string downloadTmpDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\TmpFile\TmpDownloadFile");
            if (!Directory.Exists(downloadTmpDir))
            {
                Directory.CreateDirectory(downloadTmpDir);
            }
            fileGuid = Guid.NewGuid().ToString();
            string strPath = Path.Combine(downloadTmpDir, string.Format("{0}.dat", fileGuid));
            if (File.Exists(strPath))
            {
                File.Delete(strPath);
            }
            //查询数据，写入指定附件的文件夹下。
            directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\TmpFile\AttachedFiles");
            directory = Path.Combine(directory, DateTime.Now.ToString("yyyy-MM-dd hh_mm_ss"));
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            for (int i = 0; i < blobFiles.FileCount; i++)
            {
                BlobSection blobSection = blobFiles[i];
                
                if (blobSection != null)
                {
                    // Only the name part of the stored file name is kept, so every file lands flat
                    // in the staging folder, and sections with the same name map to the same path.
                    string strFilePath = Path.Combine(directory, Path.GetFileName(blobSection.FileName));
                
                    using (FileStream fs = new FileStream(strFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
                    {
                        // A section without a stream still produces an empty file, so it still
                        // appears in the zip.
                        if (blobSection.DataStream == null)
                        {
                            byte[] tempData = new byte[0];
                            fs.Write(tempData, 0, tempData.Length);
                        }
                        else
                        {
                            byte[] data = new byte[8192];
                            int size;
                            // Copies the stream in 8192-byte blocks until Read returns 0.
                            while ((size = blobSection.DataStream.Read(data, 0, data.Length)) > 0)
                            {
                                fs.Write(data, 0, size);
                            }
                        }
                    }
                }
            }
            FastZip fastZipPackage = new FastZip();
            // The true argument includes subfolders, and the empty filter string adds no file
            // filter.
            fastZipPackage.CreateZip(strPath, directory, true, string.Empty);
        }

        /// <summary>
        /// Publishes one metadata-only FileItem per non-null section under the BlobFiles key. If
        /// loading yields null, the key is not written, so any earlier list stays; a cell with zero
        /// files yields an empty list.
        /// </summary>
        private void QueryAttachedFiles()
        {
            int taskId = 0;
            int linkId = 0;
            NameValueSet entityKeys = null;
            string areaCode = string.Empty;
            string rowKeyData = string.Empty;
            bool isFixed = false;
            if (!InitProviderValue(ref taskId, ref linkId, ref entityKeys, ref areaCode, ref rowKeyData, ref isFixed))
            {
                return;
            }
            BlobFiles blobFiles = LoadAttachedFilesFromDB(taskId, entityKeys, areaCode, linkId, isFixed, rowKeyData);
            if (blobFiles == null)
                return;

            List<FileItem> files = null;
            using (blobFiles)
            {
                files = new List<FileItem>(blobFiles.FileCount);
                for (int i = 0; i < blobFiles.FileCount; i++)
                {
                    BlobSection blobSection = blobFiles[i];
                    if (blobSection != null)
                    {
                        FileItem fileItem = GetFileItem(blobSection);
                        files.Add(fileItem);

                    }
                }
                Provider[AttachManageConst.BlobFiles] = files;
            }
        }

        /// <summary>
        /// Maps a stored section to an item marked Original with empty content. The size comes from
        /// the stream's length, and the section's modify time becomes the creation time.
        /// </summary>
        private FileItem GetFileItem(BlobSection blobSection)
        {
            FileItem fileItem = new FileItem(blobSection.FileGuid, blobSection.FileName, blobSection.Description, FileItemState.Original);
            fileItem.BytesData = new byte[0];//这里不加载附件内容。
            fileItem.FileSize = blobSection.DataStream == null ? 0 : blobSection.DataStream.Length;
            fileItem.CreatedTime = blobSection.ModifyTime;
            return fileItem;
        }

        
        /// <summary>
        /// Resolves the cell's attachment value in order: link definition, field from the link
        /// expression, entity and period keys, data query, blank-row check, row key, then the row
        /// itself. It returns null at the first step that fails. Otherwise it returns the BlobFiles
        /// object held in that row for the link, which callers dispose.
        /// </summary>
        private BlobFiles LoadAttachedFilesFromDB(int taskId, NameValueSet entityKeys, string areaCode, int linkId, bool isFixed, string rowKey)
        {
            #region BLL中读取数据的方法。
            IRunTimeViewController designRunTime = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IDataDefinitionsRuntimeController dataDefinitionRunTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            DataLinkDefine dataLinkDefine = designRunTime.QueryDataLinkDefine(linkId);
            if (dataLinkDefine == null) return null;
            int value;
            FieldDefine fieldDefine = null;
            // The link expression must be a plain integer field ID; any other text leaves
            // fieldDefine null and ends the lookup.
            if (int.TryParse(dataLinkDefine.LinkExpression, out value))
            {
                fieldDefine = dataDefinitionRunTimeController.QueryFieldDefine(value);
            }
            if (fieldDefine == null)
                return null;
            // The same helper gives the entity dimension name when passed false and the period
            // dimension name when passed true.
            string entityDim = DataInputCommon.GetEntityDimName(Context, taskId, false);
            string periodDim = DataInputCommon.GetEntityDimName(Context, taskId, true);
            
            DimensionSet dims = entityKeys.GetDimensions();

            string entityKey = String.Empty;
            string periodKey = String.Empty;
            if (dims.Contains(entityDim))
            {
                entityKey = entityKeys[entityDim].ToString();
            }
            if (dims.Contains(periodDim))
            {
                periodKey = entityKeys[periodDim].ToString();
            }
            // Both keys are required, since the data query below is built from the period key and
            // the entity key.
            if (string.IsNullOrEmpty(entityKey) || string.IsNullOrEmpty(periodKey))
                return null;

            // The query covers only this single link definition.
            IList<DataLinkDefine> dataLinkDefines = new List<DataLinkDefine>() { dataLinkDefine };
            Dictionary<int, int> dataLinkOffSetDic = new Dictionary<int, int>();
            Dictionary<int, int> unitDataLinkOffSetDic = new Dictionary<int, int>();
            
            IDataQuery dataQuery = DataInputCommon.GetDataQuery(Context, taskId, periodKey, areaCode, entityKey, dataLinkDefines, ref dataLinkOffSetDic, ref unitDataLinkOffSetDic);
            if (dataQuery == null)
                return null;
            DataRegionDefine dataRegionDefine = designRunTime.QueryDataRegionDefine(dataLinkDefine.DataRegionID);
            #endregion

            #region 多维数据。
            //多维的附加对dataQuery的影响。
            List<MultiDimItem> multiDimSet = new List<MultiDimItem>();
            // A missing value, or one of the wrong type, under either key falls back to an empty
            // list or dictionary, so the multi-dimension step still runs with no settings.
            if (Provider[AttachManageConst.MultiDimSet] != null && Provider[AttachManageConst.MultiDimSet] is List<MultiDimItem>)
            {
                multiDimSet = (List<MultiDimItem>)(Provider[AttachManageConst.MultiDimSet]);
            }
            //注册过多维的空白行。
            Dictionary<int, bool> registerNewRecordMark = new Dictionary<int, bool>();
            if (Provider[AttachManageConst.RegNewRecordMark] != null && Provider[AttachManageConst.RegNewRecordMark] is Dictionary<int, bool>)
            {
                registerNewRecordMark = (Dictionary<int, bool>)(Provider[AttachManageConst.RegNewRecordMark]);
            }
            bool _GMN = false;
            if (registerNewRecordMark.ContainsKey(dataRegionDefine.ID))
            {
                _GMN = registerNewRecordMark[dataRegionDefine.ID];
            }

            // A region flagged true in the blank-row mark dictionary returns null before any row
            // is queried.
            if (_GMN == true)
            {
                return null;
            }

            // Narrows dataQuery to the region's multi-dimension values before the row is read.
            MultiDimHelper.UpdateDataQuery(dataQuery, Context, dataRegionDefine.ID, multiDimSet, false);
            #endregion

            #region 查询数据
            DimValueSet dimValueSet = null;
            // List regions pass a null key set to the row query. Other regions parse the row key
            // string into dimension values, and an empty parse result ends with null.
            if (dataRegionDefine.RegionKind != DataRegionKind.List)
            {
                NameValueSet nvSet = new NameValueSet();
                nvSet.ParseString(rowKey);
                if (nvSet.Count <= 0)
                {
                    return null;
                }
                dimValueSet = nvSet.ToDimValueSet();
            }

            IDataRow dataRow = DataInputCommon.QueryRowDataByKey(dimValueSet, Context, dataQuery, fieldDefine.TableName);
            if (dataRow == null)
                return null;
            // The cell value for this link is read as an object and cast to BlobFiles.
            BlobFiles blobFiles = (BlobFiles)(dataRow.GetValue(dataLinkDefine).AsObject);
            return blobFiles;
            #endregion
        }

        

        /// <summary>
        /// Overload for the query and zip actions; it passes isDownload as false, so CurrentFile is
        /// not checked.
        /// </summary>
        private bool InitProviderValue(ref int taskId, ref int linkId, ref NameValueSet entityKeys, ref string areaCode, ref string rowKeyData, ref bool isFixed)
        {
            FileItem fileItem = null;
            return InitProviderValue(ref taskId, ref linkId, ref entityKeys, ref areaCode, ref rowKeyData, ref isFixed, ref fileItem, false);
        }

        /// <summary>
        /// Reads the inputs from the provider in a fixed order and stops at the first missing or
        /// invalid one, writing an alert under AlertMsg and returning false. Task and link IDs must
        /// parse as integers from their string form, and EntityKeys must be a NameValueSet. Area
        /// code and row key default to empty, and CurrentFile is required only when isDownload is
        /// true.
        /// </summary>
        private bool InitProviderValue(ref int taskId, ref int linkId, ref NameValueSet entityKeys, ref string areaCode, ref string rowKeyData, ref bool isFixed, ref FileItem fileItem, bool isDownload)
        {
            if (Provider[AttachManageConst.TaskId] == null || !int.TryParse(Provider[AttachManageConst.TaskId].ToString(), out taskId))
            {
                Provider[AttachManageConst.AlertMsg] = "获取任务Id失败，无法读取附件列表。";
                return false;
            }

            if (Provider[AttachManageConst.LinkId] == null || !int.TryParse(Provider[AttachManageConst.LinkId].ToString(), out linkId))
            {
                Provider[AttachManageConst.AlertMsg] = "获取数据链接Id失败，无法读取附件列表。";
                return false;
            }

            entityKeys = Provider[AttachManageConst.EntityKeys] as NameValueSet;

            if (entityKeys == null)
            {
                Provider[AttachManageConst.AlertMsg] = "获取单位时期失败，无法读取附件列表。";
                return false;
            }
            areaCode = Provider[AttachManageConst.AreaCode] == null ? string.Empty : Provider[AttachManageConst.AreaCode].ToString();
            rowKeyData = Provider[AttachManageConst.RowKeyData] == null ? string.Empty : Provider[AttachManageConst.RowKeyData].ToString();
            if (Provider[AttachManageConst.IsFixed] != null)
            {
                // A value that does not parse as a boolean leaves isFixed false, since TryParse
                // sets its output to false on failure.
                bool.TryParse(Provider[AttachManageConst.IsFixed].ToString(), out isFixed);
            }
            if (isDownload)
            {
                fileItem = Provider[AttachManageConst.CurrentFile] as FileItem;
                if (fileItem == null)
                {
                    Provider[AttachManageConst.AlertMsg] = "获取当前附件失败失败，无法下载附件。";
                    return false;
                }
            }
            return true;
        }

    }
}
