/*
 * Keeps surveys in the shared CacheMgr store under keys built from CacheName plus the survey id,
 * and records which keys it added so they can all be dropped together. Every operation runs under
 * one lock object, so the key set and the cache calls made through this instance do not
 * interleave. CacheName and Time feed into every key and expiry, so they are set before entries
 * are added.
 */
using System;
using CaltaFen.ROL.Survey.Definition;
using System.Collections.Generic;
using CaltaFen.Framework.Cache;

namespace CaltaFen.ROL.Survey.Cache
{
    /// <summary>
    /// 封装问卷的缓存策略
    /// </summary>
    internal class SurveyCache
    {
        // 用于锁定操作
        private object _lockObj = new object();

        // 已缓存问卷的所有键
        private HashSet<string> _cachedKeys = new HashSet<string>();

        #region 属性

        internal string CacheName { get; set; }

        /// <summary>
        /// Expiry passed to CacheMgr; it stays TimeSpan.Zero until Time is set.
        /// </summary>
        private TimeSpan _timeSpan;

        /// <summary>
        /// Time is stored as a TimeSpan and read back as whole seconds, so setting 90 gives a
        /// 90-second span that reads back as 90.
        /// </summary>
        internal int Time
        {
            get
            {
                return (int)_timeSpan.TotalSeconds;
            }
            set
            {
                _timeSpan = TimeSpan.FromSeconds(value);
            }
        }
        #endregion


        internal SurveyCache()
        { }

        #region 操作

        /// <summary>
        /// The key is plain concatenation: CacheName "Survey" and id 12 give "Survey12".
        /// </summary>
        private string GetKey(int id)
        {
            return CacheName + id;
        }


        internal void AddSurvey(int id, SurveyBase survey)
        {
            // The key is recorded so that ResetCache can remove it later; the add itself is
            // done under the lock.
            string key = GetKey(id);
            lock (_lockObj)
            {
                // 记录键
                _cachedKeys.Add(key);
                CacheMgr.Add(key, survey, _timeSpan);
            }
        }

        internal void UpdateSurvey(int id, SurveyBase survey)
        {
            LockAction(id, () =>
            {
                string key = this.GetKey(id);
                CacheMgr.Update(key, survey, this._timeSpan);
            });
        }

        internal void DelSurvey(int id)
        {
            string key = this.GetKey(id);
            LockAction(id, () =>
            {
                CacheMgr.Remove(key);
                // 移除键
                this._cachedKeys.Remove(key);
            });
        }

        internal SurveyBase QuerySurvey(int id)
        {
            lock (_lockObj)
            {
                // A null result is what SurveyRuntimeCtrl treats as a miss, after which it loads
                // the form and adds the survey.
                return (SurveyBase)CacheMgr.Get(this.GetKey(id));
            }
        }
        #endregion

        #region 帮助方法
        private void LockAction(int id, Action action)
        {
            lock (_lockObj)
            {
                action.Invoke();
            }
        }

        public void ResetCache()
        {
            lock (_lockObj)
            {
                // Every recorded key is removed and the set is then cleared inside the same lock,
                // so AddSurvey and DelSurvey cannot change the set while it is being walked.
                foreach (var key in _cachedKeys)
                {
                    CacheMgr.Remove(key);
                }
                _cachedKeys.Clear();

            }
        }
        #endregion


    }
}
