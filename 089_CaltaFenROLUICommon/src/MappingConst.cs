/*
 * Builds file paths inside a MappingTemp folder under Data\TmpFile in the application base
 * directory, creating that folder on any lookup where it is missing. Random .ini names come from
 * fresh GUIDs. The log (.txt) and value (.ini) paths for one import share the same GUID-based name
 * and differ only in extension.
 */
namespace CaltaFen.ROL.UI.Common
{
    using System;
    using System.IO;


    public class MappingConst
    {
        static string GetTempFolderPath()
        {
            string baseDic = AppDomain.CurrentDomain.BaseDirectory;
            string dataDic = Path.Combine(baseDic, "Data");
            string tempFileDic = Path.Combine(dataDic, "TmpFile"); ;
            string dataTempDic = Path.Combine(tempFileDic, "MappingTemp");

            if (!Directory.Exists(dataTempDic))
            {
                // CreateDirectory also creates any missing Data and TmpFile parent folders.
                Directory.CreateDirectory(dataTempDic);
            }
            return dataTempDic;
        }
        public static string GetTempFilePath()
        {
            string dataTempDic = GetTempFolderPath();

            // The N format is 32 hex digits without hyphens, so each call yields a new name.
            string fileName = Guid.NewGuid().ToString("N") + ".ini";

            string newFilePath = Path.Combine(dataTempDic, fileName);
            return newFilePath;
        }

        public static string GetImportLogPath(Guid guid)
        {
            // The Guid overloads use the upper-case N form, while the string overloads append the
            // extension to the text unchanged, so both must receive the same form to address the
            // same file.
            string guidStr = guid.ToString("N").ToUpper();
            return GetImportLogPath(guidStr);
        }

        public static string GetImportLogPath(string guid)
        {
            string dataTempDic = GetTempFolderPath();

            string fileName = guid + ".txt";

            string newFilePath = Path.Combine(dataTempDic, fileName);
            return newFilePath;
        }


        public static string GetImportValuePath(Guid guid)
        {
            string guidStr = guid.ToString("N").ToUpper();
            return GetImportValuePath(guidStr);
        }

        public static string GetImportValuePath(string guid)
        {
            string dataTempDic = GetTempFolderPath();

            string fileName = guid + ".ini";

            string newFilePath = Path.Combine(dataTempDic, fileName);
            return newFilePath;
        }
    }
}
