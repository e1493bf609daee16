using System.Collections.Generic;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.storage;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// The parameters of the processes that the process and work-item services select by (task,
    /// period, data area, unit, form ...), read from the engine's storage.
    /// </summary>
    internal static class ProcessParameters
    {
        /// <summary>Whether the process has each of the parameters with that value (no parameters: any process).</summary>
        internal static bool Match(WorkflowEngine engine, string processGuid, IDictionary<string, string> parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return true;
            EngineStorage storage = engine.StorageManager.EngineStorage;
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                if (storage.readParameter(parameter.Key, processGuid) != parameter.Value)
                    return false;
            }
            return true;
        }

        /// <summary>All the process's parameters (those of the engine's database storage).</summary>
        internal static IDictionary<string, string> Read(WorkflowEngine engine, string processGuid)
        {
            return ((DbEngineStorage)engine.StorageManager.EngineStorage).readParameters(processGuid);
        }

        /// <summary>Each item with its process and the process's parameters, in step with the items.</summary>
        internal static IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> Of(WorkflowEngine engine, IList<WorkItem> items)
        {
            var known = new Dictionary<string, KeyValuePair<ProcessInstance, IDictionary<string, string>>>();
            var result = new List<KeyValuePair<ProcessInstance, IDictionary<string, string>>>(items.Count);
            foreach (WorkItem item in items)
            {
                ProcessInstance process = item.getProcessInstance();
                KeyValuePair<ProcessInstance, IDictionary<string, string>> pair;
                if (!known.TryGetValue(process.Guid, out pair))
                    known[process.Guid] = pair = new KeyValuePair<ProcessInstance, IDictionary<string, string>>(process, Read(engine, process.Guid));
                result.Add(pair);
            }
            return result;
        }
    }
}
