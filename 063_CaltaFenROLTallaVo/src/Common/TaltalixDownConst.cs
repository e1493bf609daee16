/*
 * Builds and creates the folder and file paths that the download and upload flows use, and stages
 * the mapping and settings INI files they exchange. Almost every path hangs off SaveDir, computed
 * once at type initialization as <BaseDirectory>\Data\TmpFile\TaltalixDownLoad. Beneath it are
 * NbExe for the tool, ServerTemp\<order> for downloads, TaskFolder\<order>\<task> for task
 * folders, and TaltalixUpFolder\<order> for uploads. Most Get… methods create a missing folder
 * before returning it, while the private properties only combine paths. The Prepare… methods copy
 * INI files between an order root and a task's PARA folder, and PrepareTableMapFile reads the form
 * map that PrepareFormMapFile puts in place.
 */
using System;

namespace CaltaFen.ROL.TallaVo.Common {
    using System.Collections.Generic;
    using System.IO;
    using CaltaFen.JavaLib.text;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Common.Mapping;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
    using CaltaFen.ROL.UI.Common.Mapping.Tool;
    using CaltaFen.Nep;

    public class TaltalixDownConst
    {

		#region Const

		/// <summary>
		/// Section name that SetTaskLinkIniFile writes in TaskLink.INI. The link number is the key
		/// for the folder entry, and each Ident* constant below becomes a
		/// "&lt;linkno&gt;_&lt;Ident&gt;" key in this section.
		/// </summary>
		public const string RelationTaskSection = "LinkTasks";
		
		public const string IdentDB = "DB";
		public const string IdentCur = "Cur";
		public const string IdentMap = "Map";
		public const string IdentLinkPeriod = "LinkPeriod";
        public const string IdentFlag = "Flag"; 

        public const string TaskInfoIni = "TaskInfo.ini";
		public const string TaskInfoSection = "TaskInfo";
		public const string TaskFlag = "TaskFlag";
        public const string FileFlag = "FileFlag";
		public const string TaskName = "TaskName";
		public const string TaskYear = "";
		public const string JsyySetion = "JSYY";
		public const string ParaVersion = "ParaVersion";
		
		public const string Inifile = "TaltalixInfo.ini";
		
		public const string ModuleName = "Jio下载模块";

        /// <summary>
        /// Private, so the file name is only reached through NbExeIniNameFilePath, which resolves
        /// to SaveDir\NbExe\NbExeName.ini.
        /// </summary>
        private const string NbExeIniFileName = "NbExeName.ini"; 
		
		//执行文件的名称
		public const string TaltalixExeName = "TaltalixToRolToolPrj.exe";

        public const string TaltalixExeFolder = "NbExe";
  
		public const string ClientXmlFileName = "MapClient.xml";

		public const string ClientXmlZipFileName = "MapClient.zip";

        public const string TaltalixSuffix = ".taltalix";
		
		public const string FormMapFileName = "FormMap.ini";
		public const string FormMapSection = "FormMap";

		private const string TaltalixUpFolder = "TaltalixUpFolder";

		private const string TaltalixUpFileName = "TaltalixUpFile.taltalix";

		public const string LogZipFileName = "Log.zip";

        public const string FmdmMapFile = "FMDMMap.ini";
        public const string FmdmMapSection = "FMMapSec";
        public const string TranNbRolSetFileName = "TransNbRolSet.ini";
        public const string NbRolSetFileName = "NBRolSet.ini";
        public const string NbRolSetPeriodSection = "Period";
        public const string NbRolSetTaskSection = "Task";
        public const string NbRolSetPeriodSetIdle = "Set";
        public const string NbRolSetTaskSQTypeIdle = "SQType";
        public const string NbRolSetTaskFileFlagIdle = "FileFlag";

        public const int TaltalixDownWaitingTime = 5000;
        public const int TaltalixDeployWaitingTime = 5000;

        public const int TaltalixCheckSpan = 500;


        public const int ThreadExistWaitingTime = 300000;




		#endregion

	    /// <summary>
	    /// Rewrites taskFolder\PARA\TaskLink.INI from scratch with one LinkTasks entry pointing at
	    /// transFolder. The PARA folder must already exist, otherwise WriteAllText throws
	    /// DirectoryNotFoundException.
	    /// </summary>
	    public static void SetTaskLinkIniFile(string taskFolder, string transFolder, string transFlag)
	    {
            string paraFolder = Path.Combine(taskFolder,"PARA");
            string tasklinkpath = Path.Combine(paraFolder, "TaskLink.INI");

            // Truncating first drops every earlier link, so the number chosen below starts from an
            // empty section.
            File.WriteAllText(tasklinkpath, string.Empty, System.Text.Encoding.Default);
            var iniFile = new IniFiles(tasklinkpath);

	        int linkno = 1;
	        // Looks for the first key from 1 to 99 with no value. The file was just emptied, so
	        // key 1 is normally free and linkno stays 1. If all 99 keys held values, linkno would
	        // also stay at 1.
	        for (int i = linkno; i < 100; i++)
	        {
                string val = iniFile.ReadString(TaltalixDownConst.RelationTaskSection, i.ToString(), string.Empty);
                if (string.IsNullOrEmpty(val))
                {
                    linkno = i;
                    break;
                }
	        }

	        // With linkno 1 the keys become "1_DB", "1_Cur", "1_Map", "1_LinkPeriod" and "1_Flag".
	        string indentDb = linkno + "_" + TaltalixDownConst.IdentDB;
            string indentCur = linkno + "_" + TaltalixDownConst.IdentCur;
            string indentMap = linkno + "_" + TaltalixDownConst.IdentMap;
            string indentLinkPeriod = linkno + "_" + TaltalixDownConst.IdentLinkPeriod;
            string indentFlag = linkno + "_" + TaltalixDownConst.IdentFlag; 

	        // Key "1" holds the folder and "1_Flag" holds transFlag. The DB, Cur, Map and
	        // LinkPeriod keys are written empty, so each key exists in the file.
	        iniFile.WriteString(TaltalixDownConst.RelationTaskSection, linkno.ToString(), transFolder);
            iniFile.WriteString(TaltalixDownConst.RelationTaskSection, indentFlag, transFlag);
            iniFile.WriteString(TaltalixDownConst.RelationTaskSection, indentDb, string.Empty);
            iniFile.WriteString(TaltalixDownConst.RelationTaskSection, indentCur, string.Empty);
            iniFile.WriteString(TaltalixDownConst.RelationTaskSection, indentMap, string.Empty);
            iniFile.WriteString(TaltalixDownConst.RelationTaskSection, indentLinkPeriod, string.Empty);
	    }

		/// <summary>
		/// 返回一个临时文件目录
		/// </summary>
		/// <param name="isCreateWhenNoDirecotry">当目录不存在时，是否创建目录</param>
		/// <returns></returns>
		public static string GetTmpFolder(bool isCreateWhenNoDirecotry)
		{
			// The root is the application's base directory, not the working directory, so the
			// result does not depend on where the process was started.
			string folderName = AppDomain.CurrentDomain.BaseDirectory;
			string tmpDataPath = Path.Combine(folderName, "Data");
			tmpDataPath = Path.Combine(tmpDataPath, "TmpFile");
			if (!Directory.Exists(tmpDataPath))
			{
				Directory.CreateDirectory(tmpDataPath);
			}
			return tmpDataPath;
		}

        /// <summary>
        /// 与任务Ini 文件相同的文件夹
        /// </summary> 
        private static readonly string SaveDir = Path.Combine(GetTmpFolder(true), "TaltalixDownLoad");

        /// <summary>
        /// SaveDir itself is fixed at type initialization. This call creates the folder again if it
        /// has been deleted since, and the property getters below do not.
        /// </summary>
        public static string GetSaveDir()
        {
            try
            {
                if (!Directory.Exists(SaveDir))
                {
                    Directory.CreateDirectory(SaveDir);
                }
                return SaveDir;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Yields the same path as NbExeFolder: SaveDir\NbExe.
        /// </summary>
        public static string TaltalixNbExeFolder
        {
            get { return Path.Combine(SaveDir, TaltalixExeFolder); }
        }

        public static string TaltalixNbExeLogFolder
        {
            get {
                return Path.Combine(TaltalixNbExeFolder, "Log"); 
                   }
        }

        /// <summary>
        /// Only builds the path. Neither NbExe nor the INI file is created here.
        /// </summary>
        public static string NbExeIniNameFilePath
        {
            get { return Path.Combine(NbExeFolder, NbExeIniFileName); }
        }

		//指标导入工具所在的目录
		public static string NbExeFolder
		{
			get { return Path.Combine(SaveDir, TaltalixExeFolder); }
		}

		//指标导入工具的路径
		public static string TaltalixNbExePath
		{
			get
			{
				// Resolves to SaveDir\NbExe\TaltalixToRolToolPrj.exe. The file's existence is not
				// checked.
				string exefolder = Path.Combine(SaveDir, TaltalixExeFolder);
				return Path.Combine(exefolder, TaltalixExeName);
			}
		}

		//测试cmd的路径
		public static string TaltalixCmdExePath
		{
			get
			{
				string exefolder = Path.Combine(SaveDir, TaltalixExeFolder);
				return Path.Combine(exefolder, "ProcessTest.exe");
			}
		}

		//测试test.exe扩展的路径
		public static string TaltalixTestExtPath
		{
			get
			{
				// TaltalixNbExeFolder is already absolute, so Path.Combine discards SaveDir. The result
				// is SaveDir\NbExe\Test.exe.
				string exefolder = Path.Combine(SaveDir, TaltalixNbExeFolder);
				return Path.Combine(exefolder, "Test.exe");
			}
		}

		//指标导入工具临时文件的目录获取
		//在调研客户下载的数据先临时放在这儿，然后再压缩
		private static string TaltalixServerFolderPath
		{
			// ServerTemp holds one subfolder per order, and the download helpers put server files,
			// logs and data there.
			get { return Path.Combine(SaveDir, "ServerTemp"); }
		}


        /// <summary>
        /// Creates ServerTemp on demand and returns it. The per-order subfolder is created by the
        /// callers that need it.
        /// </summary>
        public static string GetTaltalixServerDataFolder()
        {
            if (!Directory.Exists(TaltalixServerFolderPath))
            {
                Directory.CreateDirectory(TaltalixServerFolderPath);
            }
            return TaltalixServerFolderPath;
        }



		//客户端执行JIO指令文件获取
		public static string GetTaltalixParamFilePath(string relativeTaskFolderPath, string nbTaskSign, bool isCheckExist)
		{ 
			// Passing true makes a missing task folder throw TaltalixException, whatever
			// isCheckExist says. For example, relative "123\T1" with sign "S" gives
			// TaskFolder\123\T1\S.taltalix, and that file is checked only when isCheckExist is
			// set.
			string taskPath = GetTheTaskAbsolutePath(relativeTaskFolderPath, true);
			taskPath = Path.Combine(taskPath, nbTaskSign+TaltalixSuffix);
            if (isCheckExist && !File.Exists(taskPath))
            {
                throw new FileNotFoundException("", taskPath);
            }

			return taskPath;
		}



		//指标导入工具的脚本目录
		private static string ScriptFolder
		{
			get { return Path.Combine(SaveDir, "Script"); }
		}

		private static string TaskFolder
		{
			get { return Path.Combine(SaveDir, "TaskFolder"); }
		}

		public static string GetTaskFolder()
		{
			if (!Directory.Exists(TaskFolder))
			{
				Directory.CreateDirectory(TaskFolder);
			}
			return TaskFolder;
		}



		/// <summary>
		/// Reads the FormMap section of the order's FormMap.ini. The file lies under the upload or
		/// download root, chosen by isUp.
		/// </summary>
		public static Dictionary<string, string> GetFormMapInfosNbToRo(bool isUp, string order)
		{
			string formMapFilePath = GetFormMapFile(isUp, order);


			IniFiles iniReader = new IniFiles(formMapFilePath);

            System.Collections.Specialized.StringCollection TargetFormCode = new System.Collections.Specialized.StringCollection();
            // Loads only the key names of the section, and each value is then read one at a time
            // below.
            iniReader.ReadSection ( "FormMap", TargetFormCode );


			Dictionary<string, string> result = new Dictionary<string, string>(TargetFormCode.Count);
			string tarFormCode;
            foreach (var sourceFormCode in TargetFormCode)
			{
                tarFormCode = iniReader.ReadString("FormMap", sourceFormCode, string.Empty);
                if (!string.IsNullOrEmpty(tarFormCode))
				{
					// The map is inverted. An entry A=X yields result["X"]="A". Keys with empty
					// values are skipped, and if two keys map to the same target, the later key
					// read wins.
					result[tarFormCode] = sourceFormCode;
				} 
			}

			return result;
		}


		public static string GetTaskParentFolderByOrder(string order)
		{
			string taskFolder = GetTaskFolder();
			string orderFolder = Path.Combine(taskFolder, order);
			if (!Directory.Exists(orderFolder))
			{
				Directory.CreateDirectory(orderFolder);
			}
			return orderFolder;
		}

		public static string GetTheTaskRelativePath(string order)
		{
			// Takes the last path segment of the order's task folder and joins it to the order.
			// For example, ...\TaskFolder\123\T1 becomes "123\T1", the form that
			// GetTheTaskAbsolutePath expects.
			string tarTaskFolder = GetTheTaskAbsolutePathByOrder(order);
			int lastIndex = tarTaskFolder.LastIndexOf(Path.DirectorySeparatorChar);

			string tarTaskTitle = tarTaskFolder.Substring(lastIndex + 1, tarTaskFolder.Length - lastIndex - 1);

			return string.Format("{0}{1}{2}", order, Path.DirectorySeparatorChar, tarTaskTitle);
		}

		/// <summary>
		/// Takes the first subfolder under the order folder. When several exist, which one counts
		/// as first depends on the order Directory.GetDirectories returns them in. When none exist,
		/// TaltalixException is thrown.
		/// </summary>
		public static string GetTheTaskAbsolutePathByOrder(string order)
		{
			// Creates the order folder if it is missing, so that folder exists even when the
			// exception below is thrown.
			string orderFolder = GetTaskParentFolderByOrder(order);
			string[] dires = Directory.GetDirectories(orderFolder);
			if (dires == null || dires.Length == 0)
			{
				throw new TaltalixException("任务文件夹不存在");
			}
			return dires[0];
		}



		public static string GetTheTaskAbsolutePath(string relativePath, bool isCheckExist)
		{
			string taskFolder = GetTaskFolder();
			// Joins TaskFolder and relativePath as text. When isCheckExist is false, a missing
			// folder is returned without being created.
			string target = string.Format("{0}{1}{2}", taskFolder, Path.DirectorySeparatorChar, relativePath);

			if (!Directory.Exists(target))
			{
				if (isCheckExist)
				{
					throw new TaltalixException("任务文件不存在！");
				}
			}

			return target;
		}

		public static string GetTheTaskOrderPath(string relativaPath,bool isCheckExist)
		{
			string taskFolder = GetTaskFolder();
			// Keeps the text before the first separator, so "123\T1" yields "123". A path with no
			// separator gives IndexOf -1, and Substring then throws ArgumentOutOfRangeException.
			string orderName = relativaPath.Substring(0,relativaPath.IndexOf(Path.DirectorySeparatorChar));
			
			string target = string.Format("{0}{1}{2}", taskFolder, Path.DirectorySeparatorChar, orderName);

			if (!Directory.Exists(target))
			{
				if (isCheckExist)
				{
					throw new TaltalixException("任务父文件夹不存在，无法删除");
				}
			}

			return target;
		}

		#region Jio上传部分

		private static string _TaltalixUpTempFolder
		{
			get { return Path.Combine(SaveDir, "TaltalixUpTempFolder"); }
		}



		public static string GetTaltalixUpTempFolder()
		{
			try
			{
				if (!Directory.Exists(_TaltalixUpTempFolder))
				{
					Directory.CreateDirectory(_TaltalixUpTempFolder);
				}
				return _TaltalixUpTempFolder;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}



        public static string GetTaltalixUpTempFolder(string order)
		{
			try
			{
				// The _TaltalixUpTempFolder parent is created implicitly, because CreateDirectory
				// builds every missing level of the path.
				string tmpPath = string.Format(@"{0}{1}{2}", _TaltalixUpTempFolder , Path.DirectorySeparatorChar , order);
				if (!Directory.Exists(tmpPath))
				{
					Directory.CreateDirectory(tmpPath);
				}
				return tmpPath;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion

		#region 下载任务部分

		public static string GetDownLoadRootFolder(string order)
		{
			// Creates ServerTemp\<order>. This serves as the download root in GetLogPath,
			// GetFieldMapFile and the other isUp/isDownLoad choices.
			string dataFolder = Path.Combine(TaltalixServerFolderPath, order);
			if (!Directory.Exists(dataFolder))
			{
				Directory.CreateDirectory(dataFolder);
			}
			return dataFolder;
		}

        public static string GetOrderDataFileFolder(string order)
        {
            string rootDir = GetDownLoadRootFolder(order);
            // The subfolder name comes from the private DataFolderName field declared at the end
            // of the class, which is read at call time.
            string realDir = Path.Combine(rootDir, TaltalixDownConst.DataFolderName);
            if (!Directory.Exists(realDir))
            {
                Directory.CreateDirectory(realDir);
            }
            return realDir;
        }


        public static string GetDownTaskFolder(string relativeDir, string order, bool isCheckExist)
        {
            string tpath = GetTaltalixServerDataFolder();
            tpath = Path.Combine(tpath, order);
            // Only the last segment of relativeDir (DirectoryInfo.Name) is used. For example,
            // "123\T1" with order "123" gives ServerTemp\123\T1. ServerTemp is created here, but
            // the order and task folders are not.
            DirectoryInfo dir = new DirectoryInfo(relativeDir);
            string target = Path.Combine(tpath, dir.Name);
            if (isCheckExist && !Directory.Exists(target))
            {
                throw new TaltalixException("任务文件夹：" + target + "不存在");
            }
            return target;
        }

		public static string GetClientXmlPath(string taskPath)
		{
			string tarPath = Path.Combine(taskPath, ClientXmlFileName);
			if (!File.Exists(tarPath))
			{
				throw new TaltalixException(string.Format("路径{0}下客户端XML文件不存在，请检查",taskPath));
			}
			return tarPath;
		}

		//在下载时使用
		public static string GetTaltalixName(string roTaskSign)
		{
			return string.Format("{0}{1}", roTaskSign, TaltalixSuffix);
		}

		//服务端存放jio文件的路径
		public static string GetServerTaltalixPath(string order, string taskSign)
		{
			string orderPath = Path.Combine(TaltalixServerFolderPath, order);
			if (!Directory.Exists(orderPath))
			{
				Directory.CreateDirectory(orderPath);
			}

			// A null or empty taskSign falls back to a fixed file name in the same order folder.
			if (string.IsNullOrEmpty(taskSign))
				return Path.Combine(orderPath, string.Format("jio下载文件{0}",TaltalixSuffix));

			return Path.Combine(orderPath, string.Format("{0}{1}", taskSign, TaltalixSuffix));
		}

		public static string GetTaltalixDownServerXml(string order)
		{
			string orderPath = Path.Combine(TaltalixServerFolderPath, order);
			if (!Directory.Exists(orderPath)) Directory.CreateDirectory(orderPath);
			return Path.Combine(orderPath, TaltalixServerXmlName);
		}

		public static string GetTaltalixDownServerTxt(string order)
		{
			string orderPath = Path.Combine(TaltalixServerFolderPath, order);
			if (!Directory.Exists(orderPath)) Directory.CreateDirectory(orderPath);
			return Path.Combine(orderPath, ServerTxt);
		}



		public static Dictionary<string, string> GetEntityKeyDic(List<string> entitykeys)
		{
			// Maps each key to itself. A duplicate key makes Add throw ArgumentException, and a
			// null entry makes it throw ArgumentNullException.
			Dictionary<string, string> result = new Dictionary<string, string>(entitykeys.Count);
			foreach (var entitykey in entitykeys)
			{
				result.Add(entitykey, entitykey);
			}
			return result;
		}

		public static Dictionary<string, FormDefine> GetFormDefines(System.Collections.IList formIdObjs)
		{
			CaltaFen.ROL.Definitions.IRunTimeViewController viewcontroll = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			Dictionary<string, FormDefine> formMap = new Dictionary<string, FormDefine>(formIdObjs.Count);
			int roformId;
			FormDefine tempform;

			foreach (object formIdobj in formIdObjs)
			{
				// Each element must be convertible by Convert.ToInt32, for example a boxed int or
				// a numeric string. Anything else throws.
				roformId = Convert.ToInt32(formIdobj);
				tempform = viewcontroll.QueryFormById(roformId);
				// Results are keyed by form code, so when several ids share a code, the first form
				// queried is kept.
				if (!formMap.ContainsKey(tempform.Code))
				{
					formMap.Add(tempform.Code, tempform);
				}
			}
			return formMap;
		}

		public static Dictionary<string, FormDefine> GetFormDefines(List<int> formIds)
		{
			var viewcontroll = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			Dictionary<string, FormDefine> formMap = new Dictionary<string, FormDefine>(formIds.Count);
			FormDefine tempform;
			foreach (int roformId in formIds)
			{
				tempform = viewcontroll.QueryFormById(roformId);
				if (!formMap.ContainsKey(tempform.Code))
				{
					formMap.Add(tempform.Code, tempform);
				}
			}
			return formMap;
		}




		public static string GetUpRootPath()
		{
			// Uses GetSaveDir, not SaveDir, so the save folder is recreated before the upload root
			// is built under it.
			string rootPath = Path.Combine(GetSaveDir(), TaltalixUpFolder);
			if (!Directory.Exists(rootPath))
			{
				Directory.CreateDirectory(rootPath);
			}
			return rootPath;
		}



		public static string GetUploadRootFolder(string order)
		{
			string rootPath = Path.Combine(GetUpRootPath(), order);
			if (!Directory.Exists(rootPath))
			{
				Directory.CreateDirectory(rootPath);
			}
			return rootPath;
		}

        public static string GetEveryUpTaskPath(string order,string taskTitle)
        {
            string rootPath = Path.Combine(GetUploadRootFolder(order),taskTitle);
            if (!Directory.Exists(rootPath))
            {
                Directory.CreateDirectory(rootPath);
            }
            return rootPath;
        }

		public static string GetTaltalixUpFilePath(string order, bool isCheckExist)
		{
			// Returns the fixed upload file name in the order's upload root. The
			// FileNotFoundException is raised only when isCheckExist is set and the file is
			// missing.
			string rootPath = Path.Combine(GetUploadRootFolder(order), TaltalixUpFileName);
			if (isCheckExist && !File.Exists(rootPath))
			{
				throw new FileNotFoundException("Jio文件没有找到");
			}
			return rootPath;
		}

		public static string GetTaltalixUpFilePath(string order,string userName ,bool isCheckExist)
		{
			// With no user name this is the same as the two-argument overload. Otherwise the file
			// is named "<userName>.taltalix" in the same folder.
			if (string.IsNullOrEmpty(userName))
			{
				return GetTaltalixUpFilePath(order, isCheckExist);
			}
			else
			{
				string rootPath = Path.Combine(GetUploadRootFolder(order), userName+TaltalixSuffix);
				if (isCheckExist && !File.Exists(rootPath))
				{
					throw new FileNotFoundException("Jio文件没有找到");
				}
				return rootPath;
			}
			
		}

		public static string GetTaltalixUpCtrlFolder(string rootFile)
		{
			// rootFile is treated as a folder, and the Ctrl subfolder is created under it.
			string rootPath = Path.Combine(rootFile, CtrlFileFolder);
			if (!Directory.Exists(rootPath))
			{
				Directory.CreateDirectory(rootPath);
			}
			return rootPath;
		}

		//根据订单号获取已经存放且存在的数据文件夹
		public static string GetTaltalixUpDataFolderByOrder(string order)
		{
			string rootPath = Path.Combine(GetUploadRootFolder(order), DataFolderName);
			if (!Directory.Exists(rootPath))
			{
				Directory.CreateDirectory(rootPath);
			}
			return rootPath;
		}

        public static string GetTaltalixUpTempFolderByOrder(string order)
        {
            string rootPath = Path.Combine(GetUploadRootFolder(order), TempDataFolder);
            if (!Directory.Exists(rootPath))
            {
                Directory.CreateDirectory(rootPath);
            }
            return rootPath;
        }

		public static string GetTaltalixUpDataFolder(string rootFile)
		{
			string rootPath = Path.Combine(rootFile, DataFolderName);
			if (!Directory.Exists(rootPath))
			{
				Directory.CreateDirectory(rootPath);
			}
			return rootPath;
		}

		public static string GetTaltalixUpClientXml(string order, bool isCheckExist)
		{
			string rootPath = Path.Combine(GetUploadRootFolder(order), clientXml);
			if (isCheckExist && !File.Exists(rootPath))
			{
				throw new FileNotFoundException("客户端Xml文件没有找到");
			}
			return rootPath;
		}

		public static string GetTaltalixUpServerXml(string order, bool isCheckExist)
		{
			string rootPath = Path.Combine(GetUploadRootFolder(order), serverXml);
			if (isCheckExist && !File.Exists(rootPath))
			{
				throw new FileNotFoundException("服务端XML文件没有找到");
			}
			return rootPath;
		}

		public static string GetTaltalixUpServerTxt(string order, bool isCheckExist)
		{
			string rootPath = Path.Combine(GetUploadRootFolder(order), ServerTxt);
			if (isCheckExist && !File.Exists(rootPath))
			{
				throw new FileNotFoundException("服务端指标描述文本文件无法查找到");
			}
			return rootPath;
		}
		#endregion

		public static string[] GetLogFilePath(string order,bool isDownLoad)
		{
			// A null or empty order throws ArgumentException before any path is built. Only files
			// that exist are returned, so the array can be empty.
			if(string.IsNullOrEmpty(order)){throw new ArgumentException("任务号为空");}
            List<string> result = new List<string>();

            string jiolog,logpath; 
            if (isDownLoad)
            {
                // Downloads take their log from GenerateTaltalix, while uploads use TaltalixLog.txt in the
                // upload root. In both cases the tool's own log is appended when that file exists.
                jiolog = CaltaFen.ROL.TallaVo.DownLoad.GenerateTaltalix.GetLogTxt(order);
                if (File.Exists(jiolog))
                {
                    result.Add(jiolog);
                }
            }
            else
            {
                logpath = GetLogPath(order, false);
                if (File.Exists(logpath))
                {
                    result.Add(logpath);
                }

            }

            // The tool's log path comes from TaltalixConst. A null or empty path, or a file that
            // does not exist, is left out.
            string taltalixNbLog= TaltalixConst.GetNbExeLog(order);
            if(!string.IsNullOrEmpty(taltalixNbLog)&& File.Exists(taltalixNbLog))
            {
                result.Add(taltalixNbLog);
            }



			return result.ToArray();
		}

        public static string GetEventPath(string order)
        {
             string oRoot = GetUploadRootFolder(order);
             return Path.Combine(oRoot, "TaltalixEvent.txt");
        }


		public static string GetLogPath(string order, bool isDownLoad)
		{
			string root;
			if (!isDownLoad)
			{
				root = GetUploadRootFolder(order);
			}
			else
			{
				root = GetDownLoadRootFolder(order);
			}
			return Path.Combine(root, "TaltalixLog.txt");
		}

		//返回下载日志压缩文件的路径
		public static string GetLogFileZipPath(string order,bool isDownLoad)
		{
			// The empty-order check here throws ApplicationException, not the ArgumentException
			// used by GetLogFilePath. Either branch creates its root folder before it returns
			// Log.zip in it.
			if(string.IsNullOrEmpty(order)){throw new ApplicationException("任务号有误");}
			if (isDownLoad)
			{
				string tpath = GetDownLoadRootFolder(order);
				return Path.Combine(tpath, LogZipFileName);
			}
			else
			{
				string tpath = GetUploadRootFolder(order);
				return Path.Combine(tpath, LogZipFileName);
			} 
		}

		public static string GetCheckEntityErrorFile(string order)
		{
			string root = GetUploadRootFolder(order);
			return Path.Combine(root, CheckEntityErrorFile);
		}

		public static string GetFieldMapFile(bool isUp, string order)
		{
			// isUp selects the upload root, TaltalixUpFolder\<order>. Otherwise the download root,
			// ServerTemp\<order>, is used. The same choice is repeated by the map-file getters
			// below.
			var root = isUp ? GetUploadRootFolder(order) : GetDownLoadRootFolder(order);
			return Path.Combine(root, "FieldMap.ini");
		}

		public static string GetEntityMapFile(bool isUp, string order)
		{
			var root = isUp ? GetUploadRootFolder(order) : GetDownLoadRootFolder(order);
			return Path.Combine(root, "MapCompanyList.ini");
		}

		public static string GetFormulaMapFile(bool isUp, string order)
		{
			var root = isUp ? GetUploadRootFolder(order) : GetDownLoadRootFolder(order);
			return Path.Combine(root, "FormulaMap.ini");
		}



		public static string GetFormMapFile(bool isUp, string order)
		{
			var root = isUp ? GetUploadRootFolder(order) : GetDownLoadRootFolder(order);
			return Path.Combine(root, FormMapFileName);
		}

        public static string GetFmdmMapFile(bool isUp, string order)
        {
            var root = isUp ? GetUploadRootFolder(order) : GetDownLoadRootFolder(order);
            return Path.Combine(root, FmdmMapFile);
        }

        public static void PrepareTableMapFile(bool isUp, string order, string taskParaFolder,string transTaskParaFolder,int taskId,string  taskTitle)
        {
            // Reads the order's FormMap.ini if present, so that each form code can be swapped for
            // its mapped code. A missing file leaves every form under its own code.
            string tableMapFileName = GetFormMapFile(isUp, order);
                Dictionary<string, string> formMap = new Dictionary<string, string>();
                if (File.Exists(tableMapFileName))
                {
                    var iniReader = new IniReader(tableMapFileName);
                    // Keys are added one by one, so a duplicate key in the section throws
                    // ArgumentException.
                    List<CaltaFen.ROL.UI.Common.Mapping.MappingSource.KeyValue> keyvalues = iniReader.GetSectionValues(BaseMappingConst.FormMappingConst.IniSection); 
                    foreach (var item in keyvalues)
                    {
                        formMap.Add(item.Key, item.Value);
                    }
                }

            CaltaFen.ROL.Definitions.IRunTimeViewController viewController = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<FormDefine> formsInTask = viewController.QueryAllFormDefinesByTask(taskId);
            // Only a null list throws. An empty list writes a file with an empty FMMapSec section.
            if (formsInTask == null)
	        {
		        throw new NullReferenceException(string.Format("任务{0}下没有任何表单",taskTitle));
	        }

            Dictionary<string, string> tmpMap = new Dictionary<string, string>();
            foreach (FormDefine form in formsInTask)
            {
                var regions = viewController.GetAllRegionsInForm(form.ID);

                string formCode = form.Code;
                // A failed TryGetValue sets formCode to null, so the next line restores the form's
                // own code. Example: FormMap says F1=G1, so tables of F1 map to G1, while tables
                // of an unmapped F2 map to F2.
                if (!formMap.TryGetValue(form.Code, out formCode))
                {
                    formCode = form.Code;
                }

                foreach (var region in regions)
                {
                    var tables = viewController.GetAllTableDefineInRegion(region.ID);
                    foreach (var table in tables)
                    {
                        // Indexer assignment means a table code found in several forms keeps the
                        // form handled last.
                        tmpMap[table.Code] = formCode;
                    }
                }
            }
            
            string tableMapPath = TaltalixDownConst.GetFmdmMapFile(isUp, order);
            Dictionary<string, Dictionary<string, string>> maps = new Dictionary<string, Dictionary<string, string>>(1);
            maps.Add(FmdmMapSection, tmpMap);
            IniWrite.WriteAllValuesToFile(maps ,tableMapPath);
            // The order-root file is the master copy. It is copied into the task's PARA folder
            // and, if different, into the trans task's PARA folder, overwriting existing files.
            string tariniForTaskPara = Path.Combine(taskParaFolder, TaltalixDownConst.FmdmMapFile);
            File.Copy(tableMapPath,tariniForTaskPara, true);
            // An ordinal string comparison, so the same folder written two different ways, for
            // example with a trailing separator, is copied twice.
            if (taskParaFolder != transTaskParaFolder)
            {
                string transPara = Path.Combine(transTaskParaFolder, FmdmMapFile);
                File.Copy(tableMapPath,transPara,true);
            }

        }


        public static string GetNbRolSetIniFile(bool isUp, string order,bool isTrans)
        {
            var root = isUp ? GetUploadRootFolder(order) : GetDownLoadRootFolder(order);
            return Path.Combine(root, isTrans?TranNbRolSetFileName:NbRolSetFileName);
        }

        internal static void PrepareNbRolSetFile(bool isUp, string order, string taskParaFolder, string transTaskParaFolder
            , int taskId, string taskPeriodFormat, string transTaskPeriodFormat, IContext rolContext)
        {
            // If either format is empty, both are cleared, so the two files either both carry a
            // period format or neither does.
            if (string.IsNullOrEmpty(taskPeriodFormat) || string.IsNullOrEmpty(transTaskPeriodFormat))
            {
                taskPeriodFormat = string.Empty;
                transTaskPeriodFormat = string.Empty;
            }
            Dictionary<string, Dictionary<string, string>> para = GetNbRolSetIniInfo(taskPeriodFormat, taskId);

            var path = GetNbRolSetIniFile(isUp,order,false);
            var tarParaPath = Path.Combine(taskParaFolder,NbRolSetFileName);
            IniWrite.WriteAllValuesToFile(para, path);
            File.Copy(path,tarParaPath,true);

            // The first file has already been written with the task format. Mutating para
            // afterwards changes only the trans copy, which is saved as TransNbRolSet.ini in the
            // root but as NBRolSet.ini in the trans PARA folder.
            if (taskParaFolder != transTaskParaFolder)
            {
                // This indexer relies on GetNbRolSetIniInfo having created the Period section with
                // the Set key.
                para[NbRolSetPeriodSection][NbRolSetPeriodSetIdle] = transTaskPeriodFormat;
                string transPath = GetNbRolSetIniFile(isUp, order, true);
                string transTarParaPath = Path.Combine(transTaskParaFolder, NbRolSetFileName);
                IniWrite.WriteAllValuesToFile(para, transPath);
                File.Copy(transPath, transTarParaPath,true);
            }
        }

        public static Dictionary<string, Dictionary<string, string>> GetNbRolSetIniInfo(string taskPeriodFormat,
            int taskId)
        {
            // A null format becomes empty, so the Set value written to the INI is never null.
            if (string.IsNullOrEmpty(taskPeriodFormat))
            {
                taskPeriodFormat = string.Empty;
            }

            IRunTimeViewController viewContrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine task = viewContrl.QueryTaskDefine(taskId);
            if (task == null)
            {
                throw new NullReferenceException(string.Format("任务{0}不存在", taskId));
            }

            com.miletra.period.PeriodWrapper fromPeriodWrapper = new com.miletra.period.PeriodWrapper(task.FromPeriod);
            // SQType is the code of the period type of the task's FromPeriod, as given by
            // PeriodConsts.typeToCode.
            var toSQType = com.miletra.period.PeriodConsts.typeToCode(fromPeriodWrapper.Type);
            var tosQTypeStr = toSQType.ToString();

            Dictionary<string, Dictionary<string, string>> result 
                = new Dictionary<string, Dictionary<string, string>>(2);
            //周期
            var periodMap = new Dictionary<string, string>(1);
            periodMap.Add(NbRolSetPeriodSetIdle, taskPeriodFormat);
            result.Add(NbRolSetPeriodSection, periodMap);
            //任务
            var taskMap = new Dictionary<string,string>(2);
            // Two sections result. Period holds Set=<format>, and Task holds FileFlag (empty) and
            // SQType=<code>.
            taskMap.Add(NbRolSetTaskFileFlagIdle,string.Empty);
            taskMap.Add(NbRolSetTaskSQTypeIdle, tosQTypeStr);
            result.Add(NbRolSetTaskSection, taskMap);

            return result;
        }

		internal static void PrepareEntityMapFile(bool isUp, string order, string transTaskParaFolder)
		{
			string entityMapName = TaltalixDownConst.GetEntityMapFile(isUp, order);
			string tarParaPath = Path.Combine(transTaskParaFolder, "MapCompanyList.ini");
			bool existMap = true;

			// Synchronizes MapCompanyList.ini between the order root and the trans PARA folder. A
			// file that is missing or has zero length counts as absent.
			if (!File.Exists(entityMapName))
			{
				existMap = false;
			}
			else
			{
				var fileInfo = new FileInfo(entityMapName);
				//有可能为空文件，那么认为其不存在
				if (fileInfo.Length == 0)
				{
					existMap = false;
				}
			}

			bool existPara = true;
			if (!File.Exists(tarParaPath))
			{
				existPara = false;
			}
			else
			{
				var fileInfo = new FileInfo(tarParaPath);
				if (fileInfo.Length == 0)
				{
					existPara = false;
				}
			}

			// If the root map exists, it overwrites the PARA copy. Otherwise a PARA copy that
			// exists seeds the root. If neither exists, nothing is copied.
			if (!existMap)
			{
				if (existPara)
					File.Copy(tarParaPath, entityMapName, true);
			}

			if (existMap)
			{
				File.Copy(entityMapName, tarParaPath, true);
			}
		}



		/// <summary>
		/// 依据类型类型返回下载的文件的完整路径
		/// </summary>
		/// <param name="fileType">文件类型</param>
		/// <param name="order">订单号</param>
		/// <param name="fileName">本地文件名</param>
		/// <param name="downLoadFileName">下载文件的名称</param>
		/// <returns></returns>
		public static string GetFileFullPath(string fileType,string order, string fileName, string downLoadFileName)
		{
			switch (fileType)
			{
				// The type codes arrive as strings. Any value other than "1", "2" or "3" falls
				// through to NotSupportedException.
				case "1":
					//表示是数据文件
					string dataFolder = GetTaltalixServerDataFolder();
					string orderFolder = Path.Combine(dataFolder, order);
                    string filepath = Path.Combine(orderFolder, fileName);
					//重命名文件
                    string downfilepath = Path.Combine(orderFolder, downLoadFileName);
			        // Renames within ServerTemp\<order>, which this case does not create.
			        // File.Move throws if the source is missing or the destination name already
			        // exists.
			        File.Move(filepath, downfilepath);
					return downfilepath;
				case "2":
					//表示日志文件
					string downLogPath = GetLogFileZipPath(order,true);
					return downLogPath;
				case "3":
					//表示指标描述文件
					return GetTaltalixDownServerTxt(order);
				default:
					break;
			}

			throw new NotSupportedException(string.Format("不支持的文件类型{0}", fileType));
		}





		public static void PrepareFormMapFile(bool isUp, string order, string taskParaFolder)
		{
			string tarFormMapPath = GetFormMapFile(isUp, order);
			bool exist = true;
			// A FormMap.ini that is missing or empty in the order root is replaced from the task's
			// PARA folder. A non-empty one is never overwritten.
			if (!File.Exists(tarFormMapPath))
			{
				exist = false;
			}
			else
			{
				var fileInfo = new FileInfo(tarFormMapPath);
				if (fileInfo.Length == 0) exist = false;
			}

			// If the PARA folder has no FormMap.ini either, the root stays as it was, and
			// GetFormMapInfosNbToRo will then fail to find a usable file.
			if (!exist)
			{
				string paraFormMapPath = Path.Combine(taskParaFolder, FormMapFileName);
				if (File.Exists(paraFormMapPath))
				{
					File.Copy(paraFormMapPath, tarFormMapPath, true);
				}
			}
		}



		public static string GetTaskIniFile(bool isUp, string order)
		{
			var root = isUp ? GetUploadRootFolder(order) : GetDownLoadRootFolder(order);
			return Path.Combine(root, TaskInfoIni);
		}


		public static void PrepareTaskIniFile(bool isUp, string order, string taskPath)
		{
			string taskIniPath = Path.Combine(taskPath, TaskInfoIni);
			// The source taskPath\TaskInfo.ini must exist, otherwise File.Copy throws
			// FileNotFoundException.
			string tarTaskIni = TaltalixDownConst.GetTaskIniFile(isUp, order);
			// An existing TaskInfo.ini at the target is overwritten, so this can run again for
			// the same order root.
			File.Copy(taskIniPath, tarTaskIni, true);
		}




		#region 公用定义

		/// <summary>
		/// Backed by byte, with members numbered 1 to 6 and no member for 0.
		/// </summary>
		public enum TaltalixTaskType : byte
		{
			Down = 0x01,
			Deploy = 0x02,
			Search = 0x03,
			GetClientXml = 0x04,
            Up = 0x05,
			GetStatus = 0x06,
		}

		/// <summary>
		/// These field initializers run in textual order after SaveDir's, and they are read only
		/// when the path methods above are called. The fields that are not readonly can be
		/// reassigned at run time, and every later path built from them changes with them.
		/// </summary>
		public static readonly string TaltalixServerXmlName = "Server.xml";
		private static string CtrlFileFolder = "Ctrl";
		public static string serverXml = "Server.xml";
		private static string DataFolderName = "Data";
		private static readonly string TempDataFolder = "Temp";
		/// <summary>
		/// Holds the same file name as ClientXmlFileName, and serverXml holds the same name as
		/// TaltalixServerXmlName. The upload getters use the lower-case fields, while
		/// GetClientXmlPath and the download getters use the others.
		/// </summary>
		public static string clientXml = "MapClient.xml";
		public static readonly string ServerTxt = "Server.txt";
		public static string CheckEntityErrorFile = "CheckEntityError.txt";

        #endregion
    }
}
