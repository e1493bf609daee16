/*
 * Caches mappings from formula id to new expression in a static dictionary guarded by one
 * ReaderWriterLockSlim. Init fills it once: from the database table through FmlMapDb when that
 * table exists, otherwise from FmlMap.txt under the executable's Data folder. The public add and
 * lookup methods call Init first and take the lock themselves afterwards, because Init holds the
 * write lock for its whole run and the lock is not recursive. The other methods update, delete or
 * clear entries, and ClearFmlMap() also resets the init flag so the next Init reloads.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using System;

namespace CaltaFen.ROL.DataTransfer.ErrorExplain
{
    /// <summary>
    /// 从数据库或Txt中加载
    /// </summary>
    public static class FmlMapCache
    {
        #region 字段
        /// <summary>
        /// Stays null when no source yields an entry. Callers use MapIsNull to treat that as "no
        /// mappings".
        /// </summary>
        private static Dictionary<int, string> _fmlMap;
        private static bool _isInit = false;//初始化加载的状态
        private static readonly ReaderWriterLockSlim FmlMapLock = new ReaderWriterLockSlim();
        #endregion

        #region 方法


        public static void Init(IContext context)
        {
            FmlMapLock.EnterWriteLock();
            try
            {
                if (!_isInit)
                {
                    FmlMapDb db = new FmlMapDb(context.Dao);
                    if (db.IsExistFmlTransformTb())
                    {
                        int[] fmlIds;
                        string[] nbExprs;
                        db.SelectMapFromDb(out fmlIds, out nbExprs);

                        // Empty arrays leave the map as it was, possibly null.
                        if (fmlIds.Length != 0 && nbExprs.Length != 0)
                        {
                            for (int i = 0, len = fmlIds.Length; i < len; i++) // fmlIds.Length = nbExprs.Length
                            {
                                AddFmlMap(fmlIds[i], nbExprs[i]);
                            }
                        }
                    }
                    else//ROL进行map转化表保存完毕之后，删除加载txt，所以下面这段加载在经历上面转存之后为过渡段。如果转存有问题，直接退出。
                    {
                        FileInfo file = new FileInfo(GetFileTxtName());
                        if (file.Exists)
                        {
                            using (StreamReader sr = new StreamReader(file.FullName, Encoding.Default))
                            {
                                while (sr.Peek() >= 0)
                                {
                                    string roNbstr = sr.ReadLine();
                                    // Each line has the form "id=expression"; lines without '='
                                    // are skipped.
                                    if (roNbstr != null && roNbstr.Contains("="))
                                    {
                                        string fmlIdStr = roNbstr.Split('=')[0];
                                        // The expression starts after the first '=', so it may
                                        // itself contain '=': "12=A=B" gives id 12 and "A=B".
                                        int ind = fmlIdStr.Length + 1;
                                        string nbExpr = roNbstr.Substring(ind);
                                        // A non-numeric id makes Convert.ToInt32 throw. The catch
                                        // below then empties the map and clears the flag before
                                        // rethrowing.
                                        int fmlId = Convert.ToInt32(fmlIdStr);
                                        AddFmlMap(fmlId, nbExpr);
                                    }
                                }
                            }
                        }
                    }

                    // Reached even when nothing was loaded, so a missing table and file are not
                    // retried. ClearFmlMap() resets the flag only when a map exists.
                    _isInit = true;
                }
            }
            catch (Exception e)
            {
                // Clearing the flag lets a later Init try again.
                _isInit = false;
                if (_fmlMap != null)
                {
                    _fmlMap.Clear();
                }
                throw e;//不重新抛的话，上层调用认为执行成功
            }
            finally
            {
                FmlMapLock.ExitWriteLock();//写锁定
            }
        }

        private static string GetFileTxtName()
        {
            string executablePath = AppDomain.CurrentDomain.BaseDirectory;
            string strPath = Path.Combine(executablePath, "Data");
            strPath = Path.Combine(strPath, "TmpFile");
            strPath = Path.Combine(strPath, "TaltalixDownLoad");
            string fileName = Path.Combine(strPath, "FmlMap.txt");
            return fileName;
        }

        public static void AddFmlMap(int fmlId, string nbExpr, IContext context)
        {
            // Init is called before the write lock, not inside it, so the non-recursive lock is
            // never entered twice.
            Init(context);
            FmlMapLock.EnterWriteLock();
            AddFmlMap(fmlId, nbExpr);
            FmlMapLock.ExitWriteLock();//写锁定
        }

        private static void AddFmlMap(int fmlId, string nbExpr)
        {
            // The caller must hold the write lock. An id already present keeps its first
            // expression; UpdataMap replaces one.
            if (_fmlMap == null)
            {
                _fmlMap = new Dictionary<int, string>();
            }
            if (!_fmlMap.ContainsKey(fmlId))
            {
                _fmlMap.Add(fmlId, nbExpr);
            }
        }

        public static bool UpdataMap(int fmlId, string nbExpr)
        {
            // Only ids already present are replaced. An unknown id returns false and is not added.
            if (!MapIsNull() && IsContainsKey(fmlId))
            {
                FmlMapLock.EnterWriteLock();
                _fmlMap.Remove(fmlId);
                _fmlMap.Add(fmlId, nbExpr);
                FmlMapLock.ExitWriteLock();
                return true;
            }
            return false;
        }


        /// <summary>
        /// 判断字典中是否存在指定键
        /// </summary>
        /// <param name="key">要判断的键名</param>
        public static bool IsContainsKey(int key)
        {
            bool flag = false;
            FmlMapLock.EnterReadLock();
            // Needs a non-null map; UpdataMap checks MapIsNull before calling this.
            flag = _fmlMap.ContainsKey(key);
            FmlMapLock.ExitReadLock();
            return flag;
        }


        public static bool DeleteFmlMap(int fmlId)
        {
            if (MapIsNull())
            {
                return false;
            }
            bool isExist = false;
            FmlMapLock.EnterWriteLock();
            // Returns whether the id was present.
            isExist = _fmlMap.Remove(fmlId);
            FmlMapLock.ExitWriteLock();
            return isExist;
        }


        /// <summary>
        /// 清除方案对应的公式映射
        /// </summary>
        /// <param name="schemeIds"></param>
        public static void ClearFmlMap(int[] schemeIds)
        {
            if (!MapIsNull())
            {
                // Scheme ids are gathered into a set so each membership test below takes constant
                // time.
                HashSet<int> setIds = new HashSet<int>();
                foreach (var sId in schemeIds)
                {
                    if (!setIds.Contains(sId))
                    {
                        setIds.Add(sId);
                    }
                }
                // The controller is fetched before the lock. Each mapped formula id is then
                // resolved to its scheme definition under the write lock.
                IFormulaDefinitionsController runtimeController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
                FmlMapLock.EnterWriteLock();
                HashSet<int> formIdsMapScheme = new HashSet<int>();
                foreach (KeyValuePair<int, string> kvp in _fmlMap)
                {
                    FormulaSchemeDefine formulaSchemeDefine = runtimeController.QueryFormulaSchemeDefine(kvp.Key);
                    if (formulaSchemeDefine != null)
                    {
                        if (setIds.Contains(formulaSchemeDefine.ID))
                        {
                            if (!formIdsMapScheme.Contains(kvp.Key))
                            {
                                formIdsMapScheme.Add(kvp.Key);
                            }
                        }
                    }
                }
                // Removal waits until after the loop because changing a Dictionary while
                // enumerating it throws InvalidOperationException.
                foreach (int id in formIdsMapScheme)
                {
                    _fmlMap.Remove(id);
                }
                FmlMapLock.ExitWriteLock();
            }
        }

        public static void ClearFmlMap()
        {
            if (!MapIsNull())
            {
                FmlMapLock.EnterWriteLock();
                // Resetting the flag makes the next Init reload from the table or the text file.
                _isInit = false;
                _fmlMap.Clear();
                FmlMapLock.ExitWriteLock();
            }
        }

        public static bool MapIsNull()
        {
            bool flag = false;
            FmlMapLock.EnterReadLock();
            flag = _fmlMap == null;
            FmlMapLock.ExitReadLock();
            return flag;
        }

        /// <summary>
        /// 判断公式映射表或Txt文件是否存在
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static bool TbOrTxtIsExist(IContext context)
        {
            // Checks the same two sources that Init reads, without loading anything.
            FmlMapDb db = new FmlMapDb(context.Dao);
            FileInfo file = new FileInfo(GetFileTxtName());
            if (db.IsExistFmlTransformTb() || file.Exists)
            {
                return true;
            }
            return false;

        }
        #endregion



        public static bool GetNbExprByFmlId(int fmlId, out string nbExpr, IContext context)
        {
            Init(context);
            // When Init built no map, the result is false with an empty string.
            if (MapIsNull())
            {
                nbExpr = string.Empty;
                return false;
            }
            bool flag = false;
            FmlMapLock.EnterReadLock();
            // When the id is absent, TryGetValue leaves nbExpr null, not empty.
            flag = _fmlMap.TryGetValue(fmlId, out nbExpr);
            FmlMapLock.ExitReadLock();//读锁定
            return flag;
        }


    }
}
