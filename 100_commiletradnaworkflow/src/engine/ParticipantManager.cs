/*
 * Rebuilds the participant lists of work items kept in engine storage, choosing the items by user,
 * by workflow definition or by process. Each public entry point takes both storage interfaces from
 * the engine and throws if either is missing. It then opens a transaction on the engine storage
 * and commits after the refresh, or rolls back and rethrows on a StorageException. The private
 * overloads narrow step by step: processes become item lists in the active, inactive and suspended
 * states, lists become single items, and each item is cleared, re-initialized and saved. A null
 * user set refreshes every item; a non-null set refreshes only items that already list one of
 * those users.
 */
using System;
using System.Collections.Generic;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.orgauth;
using com.miletra.dna.workflow.storage;

namespace com.miletra.dna.workflow.engine
{
    /// <summary>工作项参与者管理</summary>
    public class ParticipantManager
    {
        /// <summary>刷新指定用户的工作项参与者</summary>
        public static void refreshParticipant(User[] users, WorkflowEnv env, WorkflowEngine engine)
        {
            WorkflowStorage storage = engine.StorageManager.WorkflowStorage;
            EngineStorage estorage = engine.StorageManager.EngineStorage;

            if (storage == null)
                throw new WorkflowEngineException("没有获取工作流存储接口");
            if (estorage == null)
                throw new WorkflowEngineException("没有获取引擎存储接口");

            // Holds user Guids, so duplicates collapse: users with Guids A, A, B give the set {A,
            // B}. An empty users array gives an empty set, which matches no item.
            SupportClass.SetSupport userSet = new SupportClass.HashSetSupport();
            for (int i = 0; i < users.Length; i++)
                userSet.Add(users[i].Guid);

            try
            {
                // All lookups and modifications below run inside this transaction, so the three
                // state passes commit or roll back together.
                estorage.beginTransaction();

                // Only these three states are scanned; items in any other state keep their
                // participants.
                System.Collections.IList items = estorage.findItemsByStatus(EnumWorkItemState.ACTIVE);
                refreshParticipant(items, estorage, userSet);

                items = estorage.findItemsByStatus(EnumWorkItemState.INACTIVE);
                refreshParticipant(items, estorage, userSet);

                items = estorage.findItemsByStatus(EnumWorkItemState.SUSPENDED);
                refreshParticipant(items, estorage, userSet);

                estorage.commit();
            }
            catch (StorageException se)
            {
                // Undoes any work items already modified in this transaction before the exception
                // propagates to the caller.
                estorage.rollback();
                throw se;
            }
        }

        /// <summary>刷新指定工作流定义的工作项参与者</summary>
        public static void refreshParticipant(Workflow[] workflows, WorkflowEnv env, WorkflowEngine engine)
        {
            WorkflowStorage storage = engine.StorageManager.WorkflowStorage;
            EngineStorage estorage = engine.StorageManager.EngineStorage;

            if (storage == null)
                throw new WorkflowEngineException("没有获取工作流存储接口");
            if (estorage == null)
                throw new WorkflowEngineException("没有获取引擎存储接口");

            try
            {
                estorage.beginTransaction();

                for (int i = 0; i < workflows.Length; i++)
                {
                    Workflow wf = workflows[i];
                    System.Collections.IList plist = estorage.findProcessByWorkflow(wf);
                    // A null user set refreshes every item of every process stored for this
                    // workflow.
                    refreshParticipant(Utils.processListToArray(plist), estorage, null, env, engine);
                }
                estorage.commit();
            }
            catch (StorageException se)
            {
                estorage.rollback();
                throw se;
            }
        }


        /// <summary>刷新指定过程的工作项参与者</summary>
        public static void refreshParticipant(Process[] processes, WorkflowEnv env, WorkflowEngine engine)
        {
            WorkflowStorage storage = engine.StorageManager.WorkflowStorage;
            EngineStorage estorage = engine.StorageManager.EngineStorage;

            if (storage == null)
                throw new WorkflowEngineException("没有获取工作流存储接口");
            if (estorage == null)
                throw new WorkflowEngineException("没有获取引擎存储接口");

            try
            {
                estorage.beginTransaction();
                // A null user set refreshes every item of the given processes unconditionally.
                refreshParticipant(processes, estorage, null, env, engine);
                estorage.commit();
            }
            catch (StorageException se)
            {
                estorage.rollback();
                throw se;
            }
        }

        private static void refreshParticipant(Process[] processes, EngineStorage estorage, SupportClass.SetSupport userSet,
            WorkflowEnv env, WorkflowEngine engine)
        {
            if (processes == null)
                return;
            // If no environment is supplied, one is created here once and reused for every process
            // query below.
            env = (env == null) ? engine.EnvFactory.createWorkflowEnv() : env;

            for (int i = 0; i < processes.Length; i++)
            {
                Process p = processes[i];
                System.Collections.IList items;
                // Items are fetched per process and per state, then each list is refreshed with a
                // null set.
                items = estorage.getItemsByStatus(p.Guid, EnumWorkItemState.ACTIVE, env);
                refreshParticipant(items, estorage, null);

                items = estorage.getItemsByStatus(p.Guid, EnumWorkItemState.INACTIVE, env);
                refreshParticipant(items, estorage, null);

                items = estorage.getItemsByStatus(p.Guid, EnumWorkItemState.SUSPENDED, env);
                refreshParticipant(items, estorage, null);
            }
        }

        private static void refreshParticipant(System.Collections.IList items, EngineStorage estorage, SupportClass.SetSupport userSet)
        {
            if (items == null)
                return;
            for (int i = 0, n = items.Count; i < n; i++)
            {
                // Every element must be a BaseWorkItem, or the cast throws.
                refreshParticipant((BaseWorkItem)items[i], estorage, userSet);
            }
        }

        private static void refreshParticipant(BaseWorkItem item, EngineStorage estorage, SupportClass.SetSupport userSet)
        {
            // A null set means refresh without checking participants.
            bool refresh = userSet == null;
            if (!refresh)
            {
                System.Collections.IList parts = item.getParticipant();
                // With a user set, an item whose participant list is null is skipped.
                if (parts == null)
                    return;
                for (int i = 0, n = parts.Count; i < n; i++)
                {
                    // Stops at the first match. For example, with set {A, B} and participants [C,
                    // B], C misses, B hits, and the item is refreshed.
                    if (userSet.Contains(((object_Renamed.ParticipantObject)parts[i]).Userguid))
                    {
                        refresh = true;
                        break;
                    }
                }
            }

            if (refresh)
            {
                // The list is cleared first so that initParticipant rebuilds it instead of
                // appending to the old entries; modifyWorkItem then saves the item within the
                // caller's transaction.
                item.getParticipant().Clear();
                item.initParticipant();
                estorage.modifyWorkItem(item);
            }
        }
    }
}
