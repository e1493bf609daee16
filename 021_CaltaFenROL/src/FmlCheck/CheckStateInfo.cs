/*
 * Holds the check states for one task, period, data area and check time as a set of CheckStateItem
 * values, which CheckResultStateDb reads through GetValue. Items are identified by period, entity,
 * scheme and form id, so the pass flag can change without changing identity.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.FmlCheck
{
    public class CheckStateInfo
    {
        internal const int EntityPassFormId = 1;
        private readonly HashSet<CheckStateItem> _stateItems;
        internal static readonly int BjgsFormId;

        public int TaskId { get; private set; }
        public string Period { get; private set; }
        public string DataArea { get; private set; }

        public DateTime CheckTime { get; private set; }

        public CheckStateInfo(int taskId, string period, string dataArea, DateTime checkTime)
        {
            TaskId = taskId;
            Period = period;
            DataArea = dataArea;
            CheckTime = checkTime;
            _stateItems = new HashSet<CheckStateItem>();
        }

        public HashSet<CheckStateItem> GetValue()
        {
            return _stateItems;
        }

        /// <summary>
        /// The first add for a key wins; a later call with the same key and a different pass flag
        /// is ignored.
        /// </summary>
        public void AddItem(string period, string entityKey, int formulaScheme, int formId, PassOrNoPass isPass)
        {
            var item = new CheckStateItem(period, entityKey, formulaScheme, formId);
            if (_stateItems.Contains(item))
                return;
            item.SetIsPassValue(isPass);
            _stateItems.Add(item);
        }

        /// <summary>
        /// HashSet.Add keeps an existing equal element, so the old item is removed before the new
        /// one with the updated flag is added. Keys that are not present are left alone.
        /// </summary>
        public void SetIsPassValue(string period, string entityKey, int formulaScheme, int formId, PassOrNoPass isPass)
        {
            var item = new CheckStateItem(period, entityKey, formulaScheme, formId);
            if (_stateItems.Contains(item))
            {
                item.SetIsPassValue(isPass);
                _stateItems.Remove(item);
                _stateItems.Add(item);
            }
        }
    }
}
