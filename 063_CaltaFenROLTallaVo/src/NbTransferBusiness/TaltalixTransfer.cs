/*
 * Base class for this module's transfers, adding a scheme field and static helpers for locating
 * folders and preparing data files. GetRootFolder picks the download or upload root from
 * TaltalixDownConst by order, and GetClientXml appends MapClient.xml to that root.
 * ConvertCharacter moves data from a sibling Temp folder into the data folder, re-encoding text
 * files and moving zip files unchanged.
 */
using System;
using System.IO;
using System.Text;

using CaltaFen.ROL.DataTransfer;
using CaltaFen.JavaLib;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.Framework.Log;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Gather;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.TallaVo.Common;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    public abstract class TaltalixTransfer : Transfer
    {
        /// <summary>
        /// Not assigned in this class; derived transfers fill it.
        /// </summary>
        protected TaltalixSchemeBaseInfo _taltalixScheme;

        protected TaltalixTransfer(string credential, string module, string ip)
            : base(credential, module, ip)
        {
        }

        public static string GetRootFolder(string order, bool isUp)
        {
            if (!isUp)
            {
                return TaltalixDownConst.GetDownLoadRootFolder(order);
            }
            return TaltalixDownConst.GetUploadRootFolder(order);
        }

        public static string GetClientXml(string order, bool isUp)
        {
            string rootFolder = GetRootFolder(order, isUp);
            return Path.Combine(rootFolder, "MapClient.xml");
        }

        public static void ConvertCharacter(string dataFolderName, string characterEncoding)
        {
            // The caller's value is replaced, so source text files are always read as UTF-8.
            characterEncoding = "UTF-8";
            if (string.IsNullOrEmpty(characterEncoding))
            {
                return;
            }

            if (!Directory.Exists(dataFolderName))
            {
                throw new DataUpDownLoadException("文件夹或文件不存在");
            }

            // Trimming a trailing separator lets LastIndexOf find the parent's separator, e.g.
            // C:\a\Data\ gives parent C:\a and temp folder C:\a\Temp. A name with no separator
            // makes Substring throw.
            if (dataFolderName[dataFolderName.Length - 1] == Path.DirectorySeparatorChar)
            {
                dataFolderName = dataFolderName.Substring(0, dataFolderName.Length - 1);
            }
            string parentFolder = dataFolderName.Substring(0, dataFolderName.LastIndexOf(Path.DirectorySeparatorChar));
            string tempDataFolder = string.Format("{0}{1}Temp", parentFolder, Path.DirectorySeparatorChar);

            // The Temp folder must exist or GetFiles throws; only its top-level .txt files are
            // read.
            string[] fileNames = Directory.GetFiles(tempDataFolder, "*.txt");
            Encoding srcEncoding = Encoding.GetEncoding(characterEncoding);
            // Copies line by line into the system default encoding, overwriting any same-named
            // file in the data folder and writing Environment.NewLine endings.
            Encoding destEncoding = Encoding.Default;
            foreach (var srcFileName in fileNames)
            {
                string fileName = Path.GetFileName(srcFileName);
                string desFileName = string.Format("{0}{1}{2}", dataFolderName, Path.DirectorySeparatorChar, fileName);
                using (StreamReader sr = new StreamReader(srcFileName, srcEncoding))
                {
                    using (StreamWriter sw = new StreamWriter(desFileName, false, destEncoding))
                    {
                        while (true)
                        {
                            string str = sr.ReadLine();
                            if (str == null)
                            {
                                break;
                            }

                            sw.WriteLine(str);
                        }
                    }
                }
            }

            // Zip files are moved without re-encoding; File.Move throws if a file of that name is
            // already in the data folder.
            string[] shpFilePaths = Directory.GetFiles(tempDataFolder, "*.zip");
            foreach (var srcShpFilePath in shpFilePaths)
            {
                string shpFileName = Path.GetFileName(srcShpFilePath);
                string destShpFilePath = Path.Combine(dataFolderName, shpFileName);
                File.Move(srcShpFilePath, destShpFilePath);
            }
        }
    }
}
