/*
 * Caches a lookup from old expression text to new expression text, read once from an .xls workbook
 * with NPOI and kept in a static dictionary. A ReaderWriterLockSlim guards it. Init loads under
 * the write lock, GetNbExprByRoExpr calls Init and then scans under the read lock, and
 * ClearCacheByExcel empties the map under the write lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CaltaFen.Nep;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace CaltaFen.ROL.DataTransfer.ErrorExplain
{
    /// <summary>
    /// 从ExcelFml-Map中加载
    /// </summary>
    public static class FmlMapByExcelCache
    {
        #region 字段

        private static readonly ReaderWriterLockSlim FmlMapExcleLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Keys are the cell text of column A.
        /// </summary>
        private static Dictionary<string, string> _fmlMap;
        #endregion

        #region 方法
        /// <summary>
        /// Set only after a load finishes, so an exception while reading leaves it false and the
        /// next call retries with a new dictionary.
        /// </summary>
        private static bool _isInit = false;
        /// <summary>
        /// Loads Data/TmpFile/TaltalixDownLoad/FmlMap.xls only once. Column A is the old expression and
        /// column B the new one. The first row wins for duplicate keys. A missing file leaves the
        /// map null, and every lookup then fails.
        /// </summary>
        private static void Init()
        {
            FmlMapExcleLock.EnterWriteLock();//写锁定
            try
            {
                if (_isInit)
                {
                    return;
                }

                //exe目录
                string executablePath = AppDomain.CurrentDomain.BaseDirectory;
                string strPath = Path.Combine(executablePath, "Data");
                strPath = Path.Combine(strPath, "TmpFile");
                strPath = Path.Combine(strPath, "TaltalixDownLoad");
                string fileName = Path.Combine(strPath, "FmlMap.xls");

                FileInfo fileInfo = new FileInfo(fileName);
                if (fileInfo.Exists)
                {
                    _fmlMap = new Dictionary<string, string>();//保存了fml
                    using (FileStream fileStream = new FileStream(fileInfo.FullName, FileMode.Open))
                    {
                        HSSFWorkbook workbook = new HSSFWorkbook(fileStream);
                        ISheet sheet = workbook.GetSheetAt(0);
                        for (int rowNum = 0; rowNum <= sheet.LastRowNum; rowNum++)
                        {
                            IRow row = sheet.GetRow(rowNum);
                            if (row != null && row.GetCell(0) != null && row.GetCell(1) != null)
                            {
                                // Cells are turned into strings by concatenating them with
                                // string.Empty.
                                if (!_fmlMap.ContainsKey(row.GetCell(0) + string.Empty))
                                {
                                    _fmlMap.Add(row.GetCell(0) + string.Empty, row.GetCell(1) + string.Empty);
                                }
                            }
                        }
                        workbook = null;
                        sheet = null;
                    }
                }

                _isInit = true;
            }
            finally
            {
                // Released on every path, so a file that cannot be read does not leave the lock held.
                FmlMapExcleLock.ExitWriteLock();
            }
        }

        public static bool GetNbExprByRoExpr(string roExpr, out string nbExpr)
        {
            // Init runs before the read lock is taken. ReaderWriterLockSlim without recursion
            // throws if a thread holding a read lock asks for the write lock.
            Init();
            FmlMapExcleLock.EnterReadLock();//读锁定

            if (roExpr == null || _fmlMap == null)
            {
                nbExpr = string.Empty;
                FmlMapExcleLock.ExitReadLock();
                return false;
            }

            // This is a linear scan rather than a dictionary lookup so that matching can ignore
            // case (ordinal): "SUM(A)" finds the key "sum(a)".
            foreach (KeyValuePair<string, string> item in _fmlMap)
            {
                if (string.Compare(roExpr, item.Key, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    nbExpr = item.Value;
                    FmlMapExcleLock.ExitReadLock();
                    return true;
                }
            }

            nbExpr = string.Empty;
            FmlMapExcleLock.ExitReadLock();
            return false;
        }

        /// <summary>
        /// Empties the map but leaves _isInit true, so Init does not reload and later lookups
        /// return false.
        /// </summary>
        public static void ClearCacheByExcel()
        {
            FmlMapExcleLock.EnterWriteLock();
            if (_fmlMap != null)
                _fmlMap.Clear();
            FmlMapExcleLock.ExitWriteLock();
        }
        #endregion



    }
}
