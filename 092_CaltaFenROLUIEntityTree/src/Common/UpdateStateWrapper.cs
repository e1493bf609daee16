/*
 * Caches data upload states per entity key for one task, period and data area, so repeated lookups
 * do not call DataUploadManager again.
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.UI.EntityTree.Common
{
    public class UpdateStateWrapper
    {
        private int _taskId;
        private string _period;
        private string _dataAreaCode;

        private Dictionary<string, RolDataState> _stateCache = new Dictionary<string, RolDataState>();

        public UpdateStateWrapper(int taskId, string period, string dataAreaCode)
        {
            _taskId = taskId;
            _period = period;
            _dataAreaCode = dataAreaCode;
        }

        public void Init(List<string> entityKeys)
        {
            List<RolDataState> states =
                DataUploadManager.Instance.GetEntitiesState(_taskId, _period, _dataAreaCode, entityKeys);
            for (int i = 0; i < entityKeys.Count; i++)
            {
                // States are paired with keys by index, so GetEntitiesState must return one state
                // per key in the same order. A duplicate key keeps the later state.
                _stateCache[entityKeys[i]] = states[i];
            }
        }

        public RolDataState GetUpdateState(string entityKey)
        {
            RolDataState state;
            if (!_stateCache.TryGetValue(entityKey, out state))
            {
                // A cache miss fetches that single key's current state and stores it for later
                // calls.
                state = DataUploadManager.Instance.GetCurrentState(_taskId, _period, _dataAreaCode, entityKey);
                _stateCache.Add(entityKey, state);
            }

            return state;
        }
    }
}
