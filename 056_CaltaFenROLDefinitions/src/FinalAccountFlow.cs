/*
 * Holds two flags and a record id for a final-account task in two dictionaries: a bool dictionary
 * for the flags and a string dictionary for the audit record id. Getters fill in a default entry
 * (false, or "0") when their key is missing. Setters add or replace the entry, so the dictionaries
 * can be serialized or passed back holding the current values. Dictionaries given to the
 * constructors are used directly, not copied.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 财务扩展任务扩展属性_决算任务
    /// </summary>
    public class FinalAccountFlow
    {        
        /// <summary>
        /// 是否为上级退回任务
        /// </summary>
        public const string IsInspectionTaskName = "IsInspectionTask";

        /// <summary>
        /// 是否为批复任务
        /// </summary>
        public const string IsRescriptumTaskName = "IsRescriptumTask";

        /// <summary>
        /// 审核记录表ID
        /// </summary>
        public const string SHJLBIdName = "SHJLBId";

        /// <summary>
        /// 字典存储元素
        /// </summary>
        private readonly Dictionary<string, bool> _jsonData;

        /// <summary>
        /// Separate string store for SHJLBIdName. The id is kept as text and parsed again on each
        /// read.
        /// </summary>
        private readonly Dictionary<string, string> _jsonSHJLData;

        /// <summary>
        /// 无参构造
        /// </summary>
        public FinalAccountFlow()
        {
            _jsonData = new Dictionary<string, bool>();
            _jsonSHJLData = new Dictionary<string, string>();
        }

        /// <summary>
        /// 带参构造
        /// </summary>
        /// <param name="jsonData"></param>
        public FinalAccountFlow(Dictionary<string, bool> jsonData)
        {
            // Uses the caller's flag dictionary and starts the id store empty, so SHJLBID reads 0
            // until it is set.
            _jsonData = jsonData;

            _jsonSHJLData = new Dictionary<string, string>();
        }

        /// <summary>
        /// 带参构造
        /// </summary>
        /// <param name="jsonData"></param>
        /// <param name="jsonSHJLData"></param>
        public FinalAccountFlow(Dictionary<string, bool> jsonData, Dictionary<string, string> jsonSHJLData)
        {
            // Both stores are the caller's own objects. A null argument makes the matching
            // property accesses throw.
            _jsonData = jsonData;

            _jsonSHJLData = jsonSHJLData;
        }

        /// <summary>
        /// 是否为上级退回任务
        /// </summary>
        public bool IsInspectionTask
        {
            get
            {
                bool r;
                if (_jsonData.TryGetValue(IsInspectionTaskName, out r))
                {
                    return r;
                }
                // A missing flag reads as false and is written back, so the key exists afterwards.
                r = false;
                _jsonData[IsInspectionTaskName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(IsInspectionTaskName))
                {
                    _jsonData[IsInspectionTaskName] = value;
                }
                else
                {
                    _jsonData.Add(IsInspectionTaskName, value);
                }
            }
        }

        /// <summary>
        /// 是否为批复任务
        /// </summary>
        public bool IsRescriptumTask
        {
            // Same get-or-insert-false and add-or-replace pattern as IsInspectionTask, on
            // IsRescriptumTaskName.
            get
            {
                bool r;
                if (_jsonData.TryGetValue(IsRescriptumTaskName, out r))
                {
                    return r;
                }
                r = false;
                _jsonData[IsRescriptumTaskName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(IsRescriptumTaskName))
                {
                    _jsonData[IsRescriptumTaskName] = value;
                }
                else
                {
                    _jsonData.Add(IsRescriptumTaskName, value);
                }
            }
        }

        /// <summary>
        /// 审核记录表ID 
        /// </summary>
        public int SHJLBID
        {
            get
            {
                string result;
                int defaultRes;
                if (_jsonSHJLData.TryGetValue(SHJLBIdName, out result))
                {
                    try
                    {
                        // Convert.ToInt32 turns a stored null into 0. Text that is not an integer,
                        // or lies outside the Int32 range, throws, and the catch turns that into 0
                        // without changing the stored text. For example, "42" reads as 42, while
                        // "abc" reads as 0 and stays stored as "abc".
                        defaultRes = Convert.ToInt32(result);
                    }
                    catch (Exception)
                    {
                        defaultRes = 0;
                    }
                }
                else
                {
                    // Only the missing-key case writes back a default, the text "0".
                    _jsonSHJLData[SHJLBIdName] = "0";
                    return 0;
                }                
                return defaultRes;
            }
            set
            {
                if (_jsonSHJLData.ContainsKey(SHJLBIdName))
                {
                    // Stored through int.ToString, so 7 becomes "7" and reads back as 7.
                    _jsonSHJLData[SHJLBIdName] = value.ToString();
                }
                else
                {
                    _jsonSHJLData.Add(SHJLBIdName, value.ToString());
                }
            }
        }


    }
}
