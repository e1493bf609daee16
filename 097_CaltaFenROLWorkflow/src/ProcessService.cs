/*
 * Queries and deletes the process instances of a named engine. Each query builds a storage filter
 * on workflow guid and state, runs it through the engine's query service, and keeps only the
 * processes whose parameters match via ProcessParameters. QueryLivingProcesses also wraps each
 * result as a ProcessInfo. Deletion of a batch runs inside one storage transaction.
 */
using System;
using System.Collections.Generic;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.object_Renamed;
using com.miletra.dna.workflow.storage;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// The server's process service (ServiceFactory.ProcessService, found by LateBindingManager):
    /// loads process instances through 100's WorkflowEngine and selects them through its query
    /// storage, by workflow and state, then by their parameters.
    /// </summary>
    public class ProcessService : IProcessService
    {
        public ProcessInstance QueryProcess(string workflowEngineName, Guid processGuid)
        {
            // Process guids go to the engine in "N" form, without hyphens.
            return ServiceFactory.WorkflowEngineService().GetWorkflowEngine(workflowEngineName).loadProcessInstance(processGuid.ToString("N"));
        }

        public IList<ProcessInstance> QueryWorkflowProcesses(string workflowEngineName, Guid worflowGuid, IDictionary<string, string> processParameters)
        {
            // Workflow guids are written in "D" form, with hyphens, unlike the "N" form used for
            // process guids.
            return Select(workflowEngineName, "p.PI_WORKFLOWGUID='" + worflowGuid.ToString("D") + "'", processParameters);
        }

        public IList<ProcessInstance> QueryWorkflowProcessesBy(string workflowEngineName, Guid worflowGuid, EnumProcessState processState, IDictionary<string, string> processParameters)
        {
            // The state is compared by its numeric Value.
            return Select(workflowEngineName, "p.PI_WORKFLOWGUID='" + worflowGuid.ToString("D") + "' and p.PI_STATE=" + processState.Value, processParameters);
        }

        /// <summary>
        /// The processes of the data-input engine (ServiceFactory.FormReportEngineName, the one the
        /// server runs) not yet ended: initiated, active or suspended.
        /// </summary>
        public IList<Facade.IProcessInfo> QueryLivingProcesses(IDictionary<string, string> processParameters)
        {
            List<Facade.IProcessInfo> living = new List<Facade.IProcessInfo>();
            // The three state values are joined into one IN list; the engine here is always
            // FormReportEngineName.
            foreach (ProcessInstance process in Select(ServiceFactory.FormReportEngineName, "p.PI_STATE in (" + EnumProcessState.INITIATED.Value + ", "
                + EnumProcessState.ACTIVE.Value + ", " + EnumProcessState.SUSPENDED.Value + ")", processParameters))
                living.Add(new Facade.ProcessInfo(process));
            return living;
        }

        /// <summary>The processes with their items and all that hangs on them, all or none.</summary>
        public void DeleteProcessForAll(string workflowEngineName, List<Guid> processGuids)
        {
            EngineStorage storage = ServiceFactory.WorkflowEngineService().GetWorkflowEngine(workflowEngineName).StorageManager.EngineStorage;
            // One transaction covers every delete, so a failure part way through leaves none of
            // them deleted.
            storage.beginTransaction();
            try
            {
                foreach (Guid processGuid in processGuids)
                    storage.deleteProcessInstance(processGuid.ToString("N"));
                storage.commit();
            }
            catch
            {
                // The transaction is rolled back before the rethrow, so the caller still sees the
                // original exception.
                storage.rollback();
                throw;
            }
            finally
            {
                // The storage is closed on success and on failure alike.
                storage.close();
            }
        }

        private static IList<ProcessInstance> Select(string workflowEngineName, string filter, IDictionary<string, string> processParameters)
        {
            WorkflowEngine engine = ServiceFactory.WorkflowEngineService().GetWorkflowEngine(workflowEngineName);
            List<ProcessInstance> processes = new List<ProcessInstance>();
            foreach (ProcessInstance process in engine.StorageManager.QueryService.queryInstances(filter, engine.EnvFactory.createWorkflowEnv()))
            {
                // Parameter matching runs in memory, after the storage query, once for every
                // process returned.
                if (ProcessParameters.Match(engine, process.Guid, processParameters))
                    processes.Add(process);
            }
            return processes;
        }
    }
}
