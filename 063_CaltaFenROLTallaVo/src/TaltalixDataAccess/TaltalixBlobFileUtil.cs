/*
 * Exports the five mapping blobs of one scheme into a folder as fixed-name files, loading all five
 * through the scheme access before writing any of them.
 */
using System.IO;
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.Authority;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess
{
    /// <summary>
    /// 保存指定方案的数据库大对象到文件夹。
    /// </summary>
    public class TaltalixBlobFileUtil
    {
        internal const string EntityMapFileName = "MapCompanyList.ini";
        internal const string FormMapFileName = "FormMap.ini";
        internal const string FieldMapFileName = "FieldMap.ini";
        internal const string FormulaMapFileName = "FormulaMap.ini";
        internal const string PeriodMapFileName = "NBRolPeriodMap.ini";

        /// <summary>
        /// The folder must already exist, and each file is written under its constant name, so
        /// exporting two schemes to one folder leaves only the second scheme's files.
        /// </summary>
        public static void SaveTaltalixMapFiles(IContext context, Guid schemeGuid, string folder)
        {
            var schemeAccess = TaltalixAccessFactory.GetTaltalixSchemeAccess(true);
            var entityBuff = schemeAccess.QuerySchemeEntityMap(context, schemeGuid);
            var fieldBuff = schemeAccess.QuerySchemeFieldMap(context, schemeGuid);
            var formBuff = schemeAccess.QuerySchemeFormMap(context, schemeGuid);
            var formulaBuff = schemeAccess.QuerySchemeFormulaMap(context, schemeGuid);
            var periodBuff = schemeAccess.QuerySchemePeriodMap(context, schemeGuid);

            SaveMapFile(entityBuff, folder, EntityMapFileName);
            SaveMapFile(fieldBuff, folder, FieldMapFileName);
            SaveMapFile(formulaBuff, folder, FormulaMapFileName);
            SaveMapFile(formBuff, folder, FormMapFileName);
            SaveMapFile(periodBuff, folder, PeriodMapFileName);
        }

        /// <summary>
        /// 保存指定的数据库大对象到对应的文件夹中
        /// </summary>
        private static void SaveMapFile(byte[] fileBuff, string saveFolder, string fileName)
        {
            // File.WriteAllBytes creates or overwrites the file, and throws if fileBuff is null or
            // the folder is missing.
            string fullFileName = Path.Combine(saveFolder, fileName);
            File.WriteAllBytes(fullFileName, fileBuff);
        }
    }
}
