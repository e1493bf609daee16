/*
 * Keeps, for one server, four synchronization permission flags per task id and period, and stages
 * changes to them in separate insert and update queues instead of editing the loaded map. The Can*
 * methods look up the task id, then the period, and return one flag, answering true when either
 * key is absent. Each Force* method passes a flag index to Force, which decides whether a change
 * needs queuing and in which queue. ForceInsertInfo and ForceUpdateInfo seed a queued entry with a
 * copy of the current flags from GetConfigInfoArray and then overwrite one flag. Callers read the
 * queues through ConfigInfoNeedInsert and ConfigInfoNeedUpdate.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 服务器之间的任务设置
    /// </summary>
    public class ServerTaskConfig
    {
        /// <summary>
        /// The configInfo map is kept by reference, not copied, so later changes the caller makes
        /// to it are seen by the Can* checks. A null map is replaced by an empty one, under which
        /// every check answers true.
        /// </summary>
        public ServerTaskConfig(string serverCode, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, bool[]>> configInfo)
        {
            // Both queues start empty on each instance, so pending changes live only as long as
            // this object.
            _configInfoNeedInsert = new Dictionary<int, Dictionary<string, bool[]>>();
            _configInfoNeedUpdate = new Dictionary<int, Dictionary<string, bool[]>>();
            ServerCode = serverCode;
            _configInfo = configInfo;
            if (_configInfo == null)
            {
                _configInfo = new Dictionary<int, Dictionary<string, bool[]>>();
            }
        }

        #region 成员

        /// <summary>
        /// These are the positions of the four flags within each bool[] in the loaded map and in
        /// both queues. A loaded array must hold at least SynchTagCount entries, since the checks
        /// and GetConfigInfoArray index into it directly.
        /// </summary>
        public const int SynchOutLockTagIndex = 0;
        public const int SynchInLockTagIndex = 1;
        public const int SynchOutUploadStateTagIndex = 2;
        public const int SynchInUploadStateTagIndex = 3;

        public const int SynchTagCount = 4;

        /// <summary>
        /// This is the value a flag takes when no entry exists. Force relies on it being true when
        /// it skips queuing an allow for an absent entry.
        /// </summary>
        public const bool DefaultState = true;

        /// <summary>
        /// 获取或设置本服务器的服务器编码
        /// </summary>
        public string ServerCode { get; private set; }

        /// <summary>
        /// Loaded flags, keyed by task id and then period. No method here writes to it, so it keeps
        /// the state from before any Force call.
        /// </summary>
        private readonly Dictionary<int, Dictionary<string, bool[]>> _configInfo;

        /// <summary>
        /// Holds entries absent from the loaded map that have been blocked at least once, keyed
        /// like _configInfo.
        /// </summary>
        private Dictionary<int, Dictionary<string, bool[]>> _configInfoNeedInsert;

        /// <summary>
        /// Holds entries present in the loaded map whose flags were forced, each as the full
        /// four-flag array rather than only the changed flag.
        /// </summary>
        private Dictionary<int, Dictionary<string, bool[]>> _configInfoNeedUpdate;


        #endregion

        #region 属性
        public Dictionary<int, Dictionary<string, bool[]>> ConfigInfoNeedInsert
        {
            get
            {
                // Both dictionary levels are new, so a caller can add or remove keys without
                // touching the queue. The bool[] values are the same array objects, so writing
                // into one changes the queued entry.
                var dic = new Dictionary<int, Dictionary<string, bool[]>>();
                foreach (var item in _configInfoNeedInsert)
                {
                    Dictionary<string, bool[]> dicHis = new Dictionary<string, bool[]>();
                    foreach (var periodItem in item.Value)
                    {
                        dicHis.Add(periodItem.Key, periodItem.Value);
                    }
                    dic.Add(item.Key, dicHis);
                }
                return dic;
            }
        }
        /// <summary>
        /// Makes the same two-level copy as ConfigInfoNeedInsert, over the update queue.
        /// </summary>
        public Dictionary<int, Dictionary<string, bool[]>> ConfigInfoNeedUpdate
        {
            get 
            {
                var dic = new Dictionary<int, Dictionary<string, bool[]>>();
                foreach (var item in _configInfoNeedUpdate)
                {
                    Dictionary<string, bool[]> dicHis = new Dictionary<string, bool[]>();
                    foreach (var periodItem in item.Value)
                    {
                        dicHis.Add(periodItem.Key, periodItem.Value);
                    }
                    dic.Add(item.Key, dicHis);
                }
                return dic;
            }
        }
        #endregion

        #region 方法
        #region 操作的公开方法
        /// <summary>
        /// 强制关闭或开启同步数据的分发功能，只能由系统超级管理员设置
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="allowSynch"></param>
        public void ForceSynchOutConfig(int taskId, string period, bool allowSynch)
        {
            Force(taskId, period, SynchOutLockTagIndex, allowSynch); 
        }

        /// <summary>
        /// 强制关闭或开启同步数据的结果数据，只能由系统超级管理员设置
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="allowSynch"></param>
        public void ForceSynchInConfig(int taskId, string period, bool allowSynch)
        {
            Force(taskId, period, SynchInLockTagIndex, allowSynch); 
        }

        /// <summary>
        /// 强制关闭或开启已上报数据的分发功能，只能由系统超级管理员设置
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="allowSynch"></param>
        public void ForceSynchOutUploadConfig(int taskId, string period, bool allowSynch)
        {
            Force(taskId, period, SynchOutUploadStateTagIndex, allowSynch); 
        }

        /// <summary>
        /// 强制关闭或开启已上报数据的结果数据，只能由系统超级管理员设置
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="allowSynch"></param>
        public void ForceSynchInUploadConfig(int taskId, string period, bool allowSynch)
        {
            Force(taskId, period, SynchInUploadStateTagIndex, allowSynch); 
        }

        /// <summary>
        /// 能否对未上报数据同步数据进行分发
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool CanSynchOut(int taskId, string period)
        {
            if (_configInfo==null)
            {
                throw new MultiStageException("未能获取初始值，不能进行当前判断。");
            }
            Dictionary<string, bool[]> dic;
            bool[] arrs;
            // A task id with no entry for this period falls through to the same true result as an
            // unknown task id.
            if (_configInfo.TryGetValue(taskId, out dic))
            {
                if (dic.TryGetValue(period, out arrs))
                {
                    return arrs[SynchOutLockTagIndex];
                }
            }
            // Answers true for unknown keys, matching DefaultState. An entry only blocks
            // synchronization when the loaded map holds false for it.
            return true;
        }

        /// <summary>
        /// 能否接收其他服务器的同步数据
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool CanSynchIn(int taskId, string period)
        {
            if (_configInfo == null)
            {
                throw new MultiStageException("未能获取初始值，不能进行当前判断。");
            }
            Dictionary<string, bool[]> dic;
            bool[] arrs;
            if (_configInfo.TryGetValue(taskId, out dic))
            {
                if (dic.TryGetValue(period, out arrs))
                {
                    return arrs[SynchInLockTagIndex];
                }
            }
            return true;
        }

        /// <summary>
        /// 能否对已上报数据同步数据进行分发
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool CanSynchOutUnUploadData(int taskId, string period)
        {
            if (_configInfo == null)
            {
                throw new MultiStageException("未能获取初始值，不能进行当前判断。");
            }
            Dictionary<string, bool[]> dic;
            bool[] arrs;
            if (_configInfo.TryGetValue(taskId, out dic))
            {
                if (dic.TryGetValue(period, out arrs))
                {
                    // Reads the outgoing upload-state flag at index 2.
                    return arrs[SynchOutUploadStateTagIndex];
                }
            }
            return true;
        }

        /// <summary>
        /// 能否接收其他服务器的已上报同步数据
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool CanSynchInUploadData(int taskId, string period)
        {
            if (_configInfo == null)
            {
                throw new MultiStageException("未能获取初始值，不能进行当前判断。");
            }
            Dictionary<string, bool[]> dic;
            bool[] arrs;
            if (_configInfo.TryGetValue(taskId, out dic))
            {
                if (dic.TryGetValue(period, out arrs))
                {
                    return arrs[SynchInUploadStateTagIndex];
                }
            }
            return true;
        }
        #endregion

        #region 私有相关操作
        /// <summary>
        /// Force only queues changes and never writes to _configInfo, so the Can* checks keep
        /// returning the loaded values. A stored entry is queued for update when its flag
        /// actually changes, or when an update for it is already pending. A missing entry is queued
        /// for insert when it is being blocked or already has a pending insert, because allowing it
        /// otherwise already matches the default.
        /// </summary>
        private void Force(int taskId, string period, int index, bool allow)
        {
            Dictionary<string, bool[]> dic;
            bool[] arrs;
            // Example: the loaded entry for task 5, period P1 is all true. ForceSynchOutConfig(5,
            // "P1", false) sees index 0 differ and queues an update copy with index 0 false. A
            // later call with true matches the loaded value but still finds the pending update, so
            // it sets the copy back to true, and the update queue then holds flags equal to the
            // loaded ones.
            if (_configInfo.TryGetValue(taskId, out dic))
            {
                if (dic.TryGetValue(period, out arrs))
                {
                    if (arrs[index] != allow || (_configInfoNeedUpdate.ContainsKey(taskId) && _configInfoNeedUpdate[taskId].ContainsKey(period)))
                    {
                        ForceUpdateInfo(taskId, period, index, allow);
                    }
                }
                else
                {
                    // When the task is known but the period is not, the entry is treated like an
                    // unknown task, and GetConfigInfoArray supplies the all-true default that is
                    // then overwritten.
                    if (allow == false || (_configInfoNeedInsert.ContainsKey(taskId) && _configInfoNeedInsert[taskId].ContainsKey(period)))
                    {
                        ForceInsertInfo(taskId, period, index, allow);
                    }
                }
            }
            else
            {
                // Example: for unknown task 7, ForceSynchInConfig(7, "P1", true) queues nothing.
                // With false it queues the insert [true, false, true, true]. A later call with
                // true sets that queued index back to true rather than removing the entry.
                if (allow == false || (_configInfoNeedInsert.ContainsKey(taskId) && _configInfoNeedInsert[taskId].ContainsKey(period)))
                {
                    ForceInsertInfo(taskId, period, index, allow);
                }
            }
        }

        /// <summary>
        /// 强制插入配置信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="allowSynch"></param>
        private void ForceInsertInfo(int taskId, string period, int index, bool allowSynch)
        {
            // Creates the per-task level on first use so the period lookup below cannot miss.
            if (!_configInfoNeedInsert.ContainsKey(taskId))
            {
                _configInfoNeedInsert.Add(taskId, new Dictionary<string, bool[]>());
            }
            if (!_configInfoNeedInsert[taskId].ContainsKey(period))
            {
                // The array is seeded only on the first change for this key, so later calls keep
                // flags set earlier and overwrite just one index.
                _configInfoNeedInsert[taskId].Add(period, GetConfigInfoArray(taskId, period));
            }
            _configInfoNeedInsert[taskId][period][index] = allowSynch;
        }
        /// <summary>
        /// 强制更新配置信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="allowSynch"></param>
        private void ForceUpdateInfo(int taskId, string period, int index, bool allowSynch)
        {
            if (!_configInfoNeedUpdate.ContainsKey(taskId))
            {
                _configInfoNeedUpdate.Add(taskId, new Dictionary<string, bool[]>());
            }
            if (!_configInfoNeedUpdate[taskId].ContainsKey(period))
            {
                // Seeds from GetConfigInfoArray, which builds a new array, so the update queue
                // does not share an array with _configInfo.
                _configInfoNeedUpdate[taskId].Add(period, GetConfigInfoArray(taskId, period));
            }
            _configInfoNeedUpdate[taskId][period][index] = allowSynch;
        }

        /// <summary>
        /// Returns a new array on each call. When task and period are found it is a four-element
        /// copy of the loaded flags, and only the first SynchTagCount elements of a longer array
        /// are copied. Otherwise every element is DefaultState.
        /// </summary>
        private bool[] GetConfigInfoArray(int taskId, string period)
        {
            Dictionary<string, bool[]> dic;
            bool[] arrs;
            if (_configInfo.TryGetValue(taskId, out dic))
            {
                if (dic.TryGetValue(period, out arrs))
                {
                    var tempArr = new bool[SynchTagCount]; ;
                    tempArr[SynchOutLockTagIndex] = arrs[SynchOutLockTagIndex];
                    tempArr[SynchInLockTagIndex] = arrs[SynchInLockTagIndex];
                    tempArr[SynchOutUploadStateTagIndex] = arrs[SynchOutUploadStateTagIndex];
                    tempArr[SynchInUploadStateTagIndex] = arrs[SynchInUploadStateTagIndex];
                    return tempArr;
                }
            }
            return new bool[SynchTagCount] { DefaultState, DefaultState, DefaultState, DefaultState };
        }

        #endregion
        #endregion
    }
}
