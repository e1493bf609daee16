/*
 * Keeps a saved row and column for each form id in a process-wide dictionary, backed by
 * lockHead.cache in the application's base directory. The file is read lazily the first time
 * either method runs. SetLockHeadCache updates the dictionary under _lockObj and then starts a
 * thread that rewrites the whole file from it. GetLockHeadCache parses the stored text back into
 * two integers. Each file line has the form key;row|col.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;

namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    internal class LockHeadHelper
    {
        //保存在程序目录下的cache文件名称
        private const string CACHEFILENAME = "lockHead.cache";
        /// <summary>
        /// Keys are form ids as decimal strings and values are "row|col"; form 12 at row 3, column
        /// 2 maps "12" to "3|2".
        /// </summary>
        private static Dictionary<string, string> _cache = new Dictionary<string, string>();
        private static bool _loaded;
        private static object _lockObj = new object();

        private static void CheckLoad()
        { 
            if(_loaded){
                return;
            }
            //得到exe文件的目录
            try
            {
                string cacheFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CACHEFILENAME);
                if (File.Exists(cacheFileName))
                {
                    using (FileStream fs = new FileStream(cacheFileName, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                        {
                            while (!sr.EndOfStream)
                            {
                                string line = sr.ReadLine();
                                if (!string.IsNullOrEmpty(line))
                                {
                                    // A line without ';' makes arr[1] throw. The catch then ends
                                    // loading with _loaded still false, so the next call reads the
                                    // file again.
                                    string[] arr = line.Split(';');
                                    string key = arr[0].Trim();
                                    // On a reread, keys loaded earlier are skipped rather than
                                    // added twice. If the file lists a key more than once, the
                                    // first line read is kept and later ones are ignored.
                                    if (!_cache.ContainsKey(key))
                                    {
                                        _cache.Add(key, arr[1].Trim());
                                    }
                                }
                            }
                        }
                    }
                }
                // Also reached when the file does not exist, so a missing file counts as loaded
                // with an empty cache.
                _loaded = true;
            }
            catch { }
        }

        /// <summary>
        /// 更新缓存记录到本地，本操作在子线程里面完成处理
        /// </summary>
        private static void UpdateCache()
        {
            // Each call starts a new thread. The threads queue on _lockObj, and each writes the
            // whole dictionary as it stands when it gets the lock.
            Thread th = new Thread(UpdateCacheBackground);
            th.Start();
        }

        private static void UpdateCacheBackground()
        {
            string cacheFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CACHEFILENAME);
            try
            {
                lock (_lockObj)
                {
                    using (FileStream fs = new FileStream(cacheFileName, FileMode.Create, FileAccess.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
                        {
                            foreach (KeyValuePair<string, string> item in _cache)
                            {
                                sw.WriteLine(item.Key + ";" + item.Value);
                            }
                            sw.Flush();
                        }
                    }
                }
            }
            catch{}            
        }

        /// <summary>
        /// 设定表只读区域的锁定位置
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        internal static void SetLockHeadCache(int formId, int row, int col)
        {
            lock (_lockObj)
            {
                CheckLoad();
                if (!_cache.ContainsKey(formId.ToString()))
                {
                    _cache.Add(formId.ToString(), row + "|" + col);
                }
                else
                {
                    _cache[formId.ToString()] = row + "|" + col;
                }
            }
            // The dictionary is changed before the save starts, so the thread writes the new
            // value. CheckLoad is called first, so a save made before any lookup keeps the
            // entries already in the file.
            UpdateCache();
        }

        /// <summary>
        /// 得到Grid表只读区的锁定位置
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        internal static bool GetLockHeadCache(int formId, out int row, out int col)
        {
            CheckLoad();

            // int.TryParse sets its output to 0 on failure, so when the row parses but the column
            // does not, row keeps its parsed value while the method returns false.
            row = col = 0;
            string lhc;
            bool ret = _cache.TryGetValue(formId.ToString(), out lhc);
            if (ret)
            {
                // Example: a stored "3|2" splits into "3" and "2", giving row 3, col 2 and true; a
                // form with no entry returns false with both values at 0.
                string[] arr = lhc.Split('|');
                if (!int.TryParse(arr[0], out row))
                {
                    return false;
                }
                if (!int.TryParse(arr[1], out col))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
