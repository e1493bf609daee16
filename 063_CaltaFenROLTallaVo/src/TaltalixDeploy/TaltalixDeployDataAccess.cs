/*
 * Keeps task folders on local disk in step with task archives and scheme mapping blobs stored in
 * the database. Tasks are restored by downloading a zip blob, writing it beside the task folder
 * and extracting it with SharpZipLib, and saved back by zipping the folder and updating the task
 * row; scheme mapping blobs are read into memory streams or replaced from local files.
 * CheckAllLocalTask and CheckLocalTaskInScheme both lead into DownLoadTaskFilesFormDb, which
 * serializes downloads on one static lock and skips tasks whose folder already exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaltaFen.Nep;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixTask;
using CaltaFen.ROL.TallaVo.Common;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.Authority;
using ICSharpCode.SharpZipLib.Zip;
using System.Globalization;
using System.Threading;

namespace CaltaFen.ROL.TallaVo.TaltalixDeploy
{
	/// <summary>
	/// JIO数据访问类
	/// </summary>
	public class TaltalixDeployDataAccess
	{
		/// <summary>
		/// Shared by every call in the process, so only one task download runs at a time, whichever
		/// task it is.
		/// </summary>
		private static object _downloadTaskFolderFormDbLock = new object();

		/// <summary>
		/// 检查任务是否存在于本地文件夹中
		/// </summary>
		/// <param name="taskInfo"></param>
		/// <returns></returns>
		public static bool CheckLocalTaskFolderExist(TaltalixTaskBaseInfo taskInfo)
		{
			if (taskInfo == null)
			{
				throw new ArgumentNullException("taskInfo");
			}

			// Only the folder's presence is tested; an empty folder still counts as present.
			string taskFolderAbsolutePath = TaltalixDownConst.GetTheTaskAbsolutePath(
				taskInfo.GetRelatedTaskDir(), false);
			if (Directory.Exists(taskFolderAbsolutePath) == false)
			{
				return false;
			}

			return true;
		}

		public static bool CheckAllLocalTask(IContext rolContext)
		{
			if (rolContext == null || rolContext.Dao == null)
			{
				throw new ArgumentNullException("rolContext");
			}

			List<string> unMatchedTaskFolderPath = null;
			// Maps each task from the database to the parent of its task folder, then compares
			// those parents with the top-level directories under the task root.
			IList<TaltalixTaskBaseInfo> tasks = TaltalixAccessFactory.GetTaltalixTaskAccess().QueryTaskBaseInfo(rolContext);

			Dictionary<string, TaltalixTaskBaseInfo> taskFolderPath2TaskBaseInfo =
				new Dictionary<string, TaltalixTaskBaseInfo>(tasks.Count);
			string taskFolderAbsolutePath = null;
			DirectoryInfo taskFolderInfo = null, taskParentFolder = null;

			foreach (TaltalixTaskBaseInfo task in tasks)
			{
				taskFolderAbsolutePath = TaltalixDownConst.GetTheTaskAbsolutePath(
					task.GetRelatedTaskDir(), false);
				taskFolderInfo = new DirectoryInfo(taskFolderAbsolutePath);
				taskParentFolder = taskFolderInfo.Parent;
				// Keyed by the parent folder's full path; two tasks with the same parent make Add
				// throw ArgumentException.
				taskFolderPath2TaskBaseInfo.Add(taskParentFolder.FullName, task);
			}

			string taskDir = TaltalixDownConst.GetTaskFolder();
			string[] taskDirs = Directory.GetDirectories(taskDir);

			unMatchedTaskFolderPath = new List<string>(taskDirs.Length);
			TaltalixTaskBaseInfo taskBaseInfo = null;
			for (int i = 0; i < taskDirs.Length; i++)
			{
				string arg = taskDirs[i];
				// Directory paths are matched by exact string equality against
				// DirectoryInfo.FullName, so a directory counts as matched only when both paths
				// are spelled identically.
				if (!taskFolderPath2TaskBaseInfo.TryGetValue(arg, out taskBaseInfo))
				{
					unMatchedTaskFolderPath.Add(arg);
				}
				else
				{
					taskBaseInfo = null;
				}
			}

			// Every task known to the database is passed on; DownLoadTaskFilesFormDb returns at
			// once for tasks whose folder already exists.
			foreach (var item in taskFolderPath2TaskBaseInfo)
			{
				if (item.Value != null)
				{
					DownLoadTaskFilesFormDb(item.Value, rolContext);
				}
			}

			#region 删除没有关联的任务文件夹

			TimeSpan expireTimeSpan = new TimeSpan(2, 0, 0, 0);//两天
			foreach (string folderPath in unMatchedTaskFolderPath)
			{
				DirectoryInfo unmatchFolderInfo = new DirectoryInfo(folderPath);
				DateTime folderGreatestLastWriteTimeUtc = unmatchFolderInfo.LastWriteTimeUtc;
				DateTime nowUtc = DateTime.UtcNow;
				TimeSpan unmatchTimeSpan = nowUtc - folderGreatestLastWriteTimeUtc;
				// An unmatched folder is removed only when its last write is older than
				// expireTimeSpan and its name is longer than six characters; for example a
				// 36-character folder last written three days ago is deleted with all its
				// contents, while one written yesterday is kept.
				if (unmatchTimeSpan > expireTimeSpan
					&& unmatchFolderInfo.Name.Length > 6)//提高安全系数，和数据库创建guid时保持一致
				{
					Directory.Delete(folderPath, true);
				}
			}

			#endregion 删除没有关联的任务文件夹

			// Returns true whenever it completes; failures surface as exceptions.
			return true;
		}

		public static bool CheckLocalTaskInScheme(Guid schemeGuid, IContext rolContext)
		{
			// A null result throws ArgumentException before any task is looked up.
			TaltalixSchemeBaseInfo schemeBaseInfo = TaltalixAccessFactory.GetTaltalixSchemeAccess(true).QuerySchemeBaseInfo(rolContext, schemeGuid);
			if (schemeBaseInfo == null)
			{
				throw new ArgumentException(
					string.Format("不存在方案【{0}】，或者对此方案无权限。", schemeGuid));
			}

			TaltalixTaskBaseInfo reportTaskBaseInfo = TaltalixAccessFactory.GetTaltalixTaskAccess().QueryTaskBaseInfo(rolContext, schemeBaseInfo.NbTaskGuid);
			if (reportTaskBaseInfo == null)
			{
				throw new ArgumentException(
					string.Format("任务【{0}】不存在。", schemeBaseInfo.NbTaskGuid));
			}

			// Defaults to the NbTaskGuid task; a second lookup and download happen only when
			// TransTaskGuid names a different task.
			TaltalixTaskBaseInfo transTaskBaseInfo = reportTaskBaseInfo;
			string reportTaskFolderPath = TaltalixDownConst.GetTheTaskAbsolutePath(
				reportTaskBaseInfo.GetRelatedTaskDir(), false);
			if (!Directory.Exists(reportTaskFolderPath))
			{
				DownLoadTaskFilesFormDb(reportTaskBaseInfo, rolContext);
			}

			if (schemeBaseInfo.NbTaskGuid != schemeBaseInfo.TransTaskGuid)
			{
				transTaskBaseInfo = TaltalixAccessFactory.GetTaltalixTaskAccess().QueryTaskBaseInfo(
					rolContext, schemeBaseInfo.TransTaskGuid);
				if (transTaskBaseInfo == null)
				{
					throw new ArgumentException(
						string.Format("任务【{0}】不存在。", schemeBaseInfo.TransTaskGuid));
				}

				string transTaskFolderPath = TaltalixDownConst.GetTheTaskAbsolutePath(
					transTaskBaseInfo.GetRelatedTaskDir(), false);
				if (!Directory.Exists(transTaskFolderPath))
				{
					DownLoadTaskFilesFormDb(transTaskBaseInfo, rolContext);
				}
			}

			return true;
		}

		public static void DownLoadTaskFilesFormDb(
			TaltalixTaskBaseInfo taskInfo, IContext rolContext)
		{
			if (taskInfo == null)
			{
				throw new ArgumentNullException("taskInfo");
			}

			if (rolContext == null || rolContext.Dao == null)
			{
				throw new ArgumentNullException("rolContext");
			}

			string taskFolderAbsolutePath = TaltalixDownConst.GetTheTaskAbsolutePath(
				taskInfo.GetRelatedTaskDir(), false);
			// This first check lets the common case of an existing folder return without taking
			// the lock.
			if (Directory.Exists(taskFolderAbsolutePath))
			{
				return;
			}

			// Folder existence is checked again inside the lock, because another thread may have
			// finished the same download while this one waited.
			lock (_downloadTaskFolderFormDbLock)
			{
				if (Directory.Exists(taskFolderAbsolutePath))
				{
					return;
				}

				DirectoryInfo taskFolderInfo = new DirectoryInfo(taskFolderAbsolutePath);
				DirectoryInfo taskParentFolderInfo = taskFolderInfo.Parent;

				// The empty task folder is created before extraction; it is removed again if the
				// download or unzip fails, so later calls do not treat it as present.
				Directory.CreateDirectory(taskParentFolderInfo.FullName);
				try
				{
					Directory.CreateDirectory(taskFolderAbsolutePath);

					// Every download writes to the same task.zip name in the parent folder, which
					// the lock keeps from being written by two downloads at once within this
					// process.
					string zipFilePath = Path.Combine(taskParentFolderInfo.FullName, @"task.zip");

					byte[] zipContent = TaltalixAccessFactory.GetTaltalixTaskAccess().QueryTaskZip(rolContext, taskInfo.TaskGuid);

					File.WriteAllBytes(zipFilePath, zipContent);

					SharpZipLibHelper.FastUnZipFile(zipFilePath, taskFolderAbsolutePath);

					File.Delete(zipFilePath);
				}
				catch
				{
					if (Directory.Exists(taskFolderAbsolutePath))
					{
						Directory.Delete(taskFolderAbsolutePath, true);
					}
					throw;
				}
			}
		}

		public static void SaveTaskFilesToDb(TaltalixTaskBaseInfo taskInfo, IContext rolContext)
		{
			if (taskInfo == null)
			{
				throw new ArgumentNullException("taskInfo");
			}

			if (rolContext == null || rolContext.Dao == null)
			{
				throw new ArgumentNullException("rolContext");
			}

			string taskFolderAbsolutePath = TaltalixDownConst.GetTheTaskAbsolutePath(
				taskInfo.GetRelatedTaskDir(), true);

			DirectoryInfo taskFolderInfo = new DirectoryInfo(taskFolderAbsolutePath);
			DirectoryInfo taskParentFolderInfo = taskFolderInfo.Parent;
			string zipFilePath = Path.Combine(taskParentFolderInfo.FullName, @"taskToDb.zip");

			// Zips the whole task folder recursively into taskToDb.zip beside it; the existence
			// check below turns a missing archive into FileNotFoundException.
			SharpZipLibHelper.FastZipFile(taskFolderAbsolutePath, zipFilePath);

			if (File.Exists(zipFilePath) == false)
			{
				throw new FileNotFoundException(
					string.Format("任务{0}对应的任务文件夹压缩失败", taskInfo.GetDisplayTitle()));
			}

			byte[] zipContent = File.ReadAllBytes(zipFilePath);

			// The temporary archive is deleted once its bytes are in memory and before the update,
			// so it is gone even if the update fails.
			File.Delete(zipFilePath);

			int effectedCount = TaltalixAccessFactory.GetTaltalixTaskAccess().UpdateTaskInfo(rolContext, taskInfo, zipContent);
			// The update must touch exactly one row; zero or several rows raise
			// ApplicationException.
			if (effectedCount != 1)
			{
				throw new System.ApplicationException(string.Format("保存任务{0}的任务文件夹到数据库时出错", taskInfo.GetDisplayTitle()));
			}
		}

		public static Stream GetFieldMappingDataFromDb(Guid schemeGuid, IContext context)
		{
			MemoryStream fieldMappingStream = null;
			try
			{
				byte[] fieldMappingContent = TaltalixAccessFactory.GetTaltalixSchemeAccess(true).QuerySchemeFieldMap(context, schemeGuid);

				fieldMappingStream = new MemoryStream();
				// Write leaves Position at the end of the data, so a caller must set Position to 0
				// before reading; the caller owns and must dispose the returned stream.
				fieldMappingStream.Write(fieldMappingContent, 0, fieldMappingContent.Length);

				return fieldMappingStream;
			}
			catch (Exception ex)
			{
				// On failure the stream, if it was already created, is closed before the exception
				// is thrown on.
				if (fieldMappingStream != null)
				{
					fieldMappingStream.Close();
				}
				throw ex;
			}
		}

		public static Stream GetFormMappingDataFromDb(Guid schemeGuid, IContext context)
		{
			MemoryStream formMappingStream = null;
			try
			{
				// Same pattern as GetFieldMappingDataFromDb, reading the scheme's form map into a
				// stream left positioned at its end.
				byte[] formMappingContent = TaltalixAccessFactory.GetTaltalixSchemeAccess(true).QuerySchemeFormMap(context, schemeGuid);

				formMappingStream = new MemoryStream();
				formMappingStream.Write(formMappingContent, 0, formMappingContent.Length);

				return formMappingStream;
			}
			catch (Exception ex)
			{
				if (formMappingStream != null)
				{
					formMappingStream.Close();
				}
				throw ex;
			}
		}

		public static Stream GetEntityMappingDataFromDb(Guid schemeGuid, IContext context)
		{
			MemoryStream entityStream = null;
			try
			{
				// Reads the entity map into the same kind of stream, also positioned at its end.
				byte[] formMappingContent = TaltalixAccessFactory.GetTaltalixSchemeAccess(true).QuerySchemeEntityMap(context, schemeGuid);

				entityStream = new MemoryStream();
				entityStream.Write(formMappingContent, 0, formMappingContent.Length);

				return entityStream;
			}
			catch (Exception ex)
			{
				if (entityStream != null)
				{
					entityStream.Close();
				}
				throw ex;
			}
		}

		public static Stream GetFormulaMappingDataFromDb(Guid schemeGuid, IContext context)
		{
			MemoryStream formulaStream = null;
			try
			{
				byte[] formulaContent = TaltalixAccessFactory.GetTaltalixSchemeAccess(true).QuerySchemeFormulaMap(context, schemeGuid);

				formulaStream = new MemoryStream();
				formulaStream.Write(formulaContent, 0, formulaContent.Length);

				return formulaStream;
			}
			catch (Exception ex)
			{
				if (formulaStream != null)
				{
					formulaStream.Close();
				}
				throw ex;
			}
		}

		public static Stream GetPeriodMappingDataFromDb(Guid schemeGuid, IContext context)
		{
			MemoryStream periodStream = null;
			try
			{
				byte[] periodContent = TaltalixAccessFactory.GetTaltalixSchemeAccess(true).QuerySchemePeriodMap(context, schemeGuid);

				periodStream = new MemoryStream();
				periodStream.Write(periodContent, 0, periodContent.Length);

				return periodStream;
			}
			catch (Exception ex)
			{
				if (periodStream != null)
				{
					periodStream.Close();
				}
				throw ex;
			}
		}

		/// <summary>
		/// The source file is deleted after the database update, so if the update fails the
		/// file is kept.
		/// </summary>
		public static void SaveFieldMappingFileToDb(string fieldMappingFilePath, Guid schemeGuid, IContext rolContext)
		{
			CheckArgument(fieldMappingFilePath, schemeGuid, rolContext);

			// The whole file is read into memory before the update call.
			byte[] formMappingContent = File.ReadAllBytes(fieldMappingFilePath);
			TaltalixAccessFactory.GetTaltalixSchemeAccess(true).UpdateSchemeFieldMap(rolContext, formMappingContent, schemeGuid);
			File.Delete(fieldMappingFilePath);
		}

		public static void SaveFormMappingFileToDb(string formMappingFilePath, Guid schemeGuid, IContext rolContext)
		{
			CheckArgument(formMappingFilePath, schemeGuid, rolContext);

			// Same sequence as SaveFieldMappingFileToDb: validate, read, update the form map, then
			// delete the local file.
			byte[] formMappingContent = File.ReadAllBytes(formMappingFilePath);
			TaltalixAccessFactory.GetTaltalixSchemeAccess(true).UpdateSchemeFormMap(rolContext, formMappingContent, schemeGuid);
			File.Delete(formMappingFilePath);
		}

		public static void SaveEntityMappingFileToDb(string entityMapFilePath, Guid schemeGuid, IContext rolContext)
		{
			// Validation fails before any read, so a bad argument leaves both the file and the
			// database unchanged.
			CheckArgument(entityMapFilePath, schemeGuid, rolContext);

			byte[] entityContent = File.ReadAllBytes(entityMapFilePath);
			TaltalixAccessFactory.GetTaltalixSchemeAccess(true).UpdateSchemeEntityMap(rolContext, entityContent, schemeGuid);
			File.Delete(entityMapFilePath);
		}

		public static void SaveFormulaMappingFileToDb(string formulaPath, Guid schemeGuid, IContext rolContext)
		{
			CheckArgument(formulaPath, schemeGuid, rolContext);

			byte[] formulaContent = File.ReadAllBytes(formulaPath);
			TaltalixAccessFactory.GetTaltalixSchemeAccess(true).UpdateSchemeFormulaMap(rolContext, formulaContent, schemeGuid);
			File.Delete(formulaPath);
		}

		public static void SavePeriodMappingFileToDb(string periodPath, Guid schemeGuid, IContext rolContext)
		{
			CheckArgument(periodPath, schemeGuid, rolContext);

			byte[] periodContent = File.ReadAllBytes(periodPath);
			TaltalixAccessFactory.GetTaltalixSchemeAccess(true).UpdateSchemePeriodMap(rolContext, periodContent, schemeGuid);
			File.Delete(periodPath);
		}
		
		/// <summary>
		/// 检查参数是否正确
		/// </summary>
		/// <param name="path"></param>
		/// <param name="schemeGuid"></param>
		/// <param name="rolContext"></param>
		private static void CheckArgument(string path, Guid schemeGuid, IContext rolContext)
		{
			// Checks run in order: path text, empty Guid, context and its DAO, then file existence
			// on disk.
			if (string.IsNullOrEmpty(path))
			{
				throw new ArgumentNullException("path");
			}

			if (schemeGuid == Guid.Empty)
			{
				throw new ArgumentException("Guid为空");
			}

			if (rolContext == null || rolContext.Dao == null)
			{
				throw new ArgumentNullException("rolContext");
			}

			if (File.Exists(path) == false)
			{
				// A missing file raises ArgumentException with a FileNotFoundException, carrying
				// the path, as its inner exception.
				throw new ArgumentException("", new FileNotFoundException("文件不存在。", path));
			}
		}

		/// <summary>
		/// SharpZipLib的帮助类
		/// </summary>
		public class SharpZipLibHelper
		{
			public static void FastZipFile(string sourFolderPath, string zipFileName)
			{
				//临时更改线程语言，主要为了sharpziplib，处理反斜杠路径，不然就会出错
				CultureInfo temp = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");

				FastZip fastZip = new FastZip();
				// Recurses into subfolders with no file filter, so every file under sourFolderPath
				// goes into the archive.
				fastZip.CreateZip(zipFileName, sourFolderPath, true, null);

				Thread.CurrentThread.CurrentCulture = temp;
			}

			public static void FastUnZipFile(string zipFileName, string desFolderPath)
			{
				//临时更改线程语言，主要为了sharpziplib，处理反斜杠路径，不然就会出错
				CultureInfo temp = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");

				FastZip fastZip = new FastZip();
				// Extracts every entry into desFolderPath, with no file filter.
				fastZip.ExtractZip(zipFileName, desFolderPath, null);

				Thread.CurrentThread.CurrentCulture = temp;
			}
		}
	}
}
