/*
 * Work item for the finish step. Its action finds the action id of the nearest earlier step whose
 * action id is nonzero, and for a subflow it lets the process instance finish the subflow; the
 * item then completes itself. Completion persists the item, stores that action id as the process
 * instance's Result and finishes the process. The id is cached in a nullable field.
 * LastManualAction fills it lazily and doExecuteAction recomputes it. It falls back to 0 when no
 * such step exists or the storage lookup fails.
 */
using System;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.storage;

namespace com.miletra.dna.workflow.engine.item
{
	/// <summary>
	/// 结束环节工作项。
	/// </summary>
	/// <remarks>
	/// 结束环节工作项。
	/// </remarks>
	[Serializable]
	public class FinishItem : BaseWorkItem
	{
		private const long serialVersionUID = -399484371987118089L;

        /// <remarks>
        /// 可选
        /// </remarks>
        private int? lastManualAction;

		public override NodeType NodeType
		{
			get
			{
				return NodeType.FINISH;
			}
		}

		/// <summary>
		/// 获取上一个非自动意见。
		/// </summary>
		/// <remarks>
		/// 获取上一个非自动意见。
		/// </remarks>
		public virtual int LastManualAction
		{
			get
			{
				if (lastManualAction == null)
				{
					updataLastManualAction();
				}
				// updataLastManualAction ends by setting 0 when nothing was found, so the null
				// branch only guards the cast.
				return (lastManualAction == null) ? 0 : ((int)lastManualAction);
			}
		}

		/// <exception cref="WorkflowException"></exception>
		public FinishItem(WorkflowEnv env, WorkflowEngine engine):base(env, engine)
		{
            lastManualAction = null;
		}

		/// <exception cref="WorkflowException"></exception>
		protected internal override void doComplete(int actionId, IMessageProcessor msgProcessor)
		{
			// A null processor is replaced by the engine's before it reaches finishProcess below.
			if (msgProcessor == null)
				msgProcessor = engine.MessageProcessor;
			
			setActionId(actionId);
			// Action id, COMPLETE state and finish time are set before the transaction so the
			// saved row carries them.
			setState(EnumWorkItemState.COMPLETE);
			DateTime date = DateTime.Now;
			setFinishTime(date);
			
			try
			{
				EngineStorage store = engine.StorageManager.EngineStorage;
				try
				{
					store.beginTransaction();
					if (First)
					{
						saveFirst(store);
					}
					else
					{
						store.modifyWorkItem(this);
					}
					store.commit();
				}
				catch (com.miletra.dna.workflow.storage.StorageException e)
				{
					store.rollback();
					throw new WorkflowEngineException(e);
				}
				finally
				{
					store.close();
				}
				// Result is set only after the item's save has committed; if the field is still
				// null, the predecessor search runs at this point.
				getProcessInstance().Result = LastManualAction;
				finishProcess(msgProcessor);
			}
			catch (WorkflowException e)
			{
				throw;
			}
			catch (Exception e)
			{
				WorkflowEngineException we = new WorkflowEngineException(e.Message, e);
				logException(we);
				throw we;
			}
		}

        /// <exception cref="StorageException"></exception>
        private void updataLastManualAction()
        {
            EngineStorage store = engine.StorageManager.EngineStorage;
            System.Collections.ArrayList qf = new System.Collections.ArrayList();
            try
            {
                // Breadth-first walk backwards with qf as the queue, so the first nonzero action
                // id found lies on the nearest level. Example: finish ← automatic step (0) ←
                // manual step (5) yields 5.
                addPrevItemsToList(qf, this, store);
                while (qf.Count != 0)
                {
                    // 步骤出队列
                    BaseWorkItem bw = (BaseWorkItem)qf[0];
                    qf.RemoveAt(0);
                    // 如果是人工意见。
                    if (bw.getActionId() != 0)
                    {
                        lastManualAction = bw.getActionId(); //[注意] 此时停止搜索，因为我们只取最靠近结束环节的非自动意见。
                        break;
                    }
                    // 父步骤进队列
                    addPrevItemsToList(qf, bw, store);
                }
            }
            catch (com.miletra.dna.workflow.storage.StorageException e)
            {

                // Storage errors are printed and swallowed, so the result is 0 unless a nonzero
                // action was found before the failure.
                SupportClass.WriteStackTrace(e, Console.Error);
            }
            finally
            {
                // 释放掉队列。
                qf.Clear();
                // The store is closed even when the walk fails.
                store.close();
            }
            if (lastManualAction == null)
                lastManualAction = 0;
        }

		/// <exception cref="StorageException"></exception>
		private static void addPrevItemsToList(System.Collections.ArrayList list, BaseWorkItem thisItem, EngineStorage
			 storage)
		{
			System.Collections.IList bws = storage.findPrevItems(thisItem);
			for (int i = 0, count = bws.Count; i < count; i++)
			{
				list.Add((BaseWorkItem)bws[i]);
			}
		}

		/// <exception cref="WorkflowException"></exception>
		protected internal override void afterActivate(IMessageProcessor msgProcessor)
		{
            executeAction(msgProcessor);
			
			if (getState() == EnumWorkItemState.ACTIVE)
			{
				// execute end
				complete(0, msgProcessor);
			}
		}

        /// <exception cref="WorkflowException"></exception>
        protected internal override void doExecuteAction(IMessageProcessor msgProcessor)
        {
            // The search runs on every execution; it overwrites the field only when it finds a
            // nonzero action.
            updataLastManualAction();
            ProcessInstance pi = getProcessInstance();
            if (pi.Subflow)
            {
                pi.finishSubflow(this, msgProcessor);
            }
        }

        /// <exception cref="WorkflowException"></exception>
        protected internal override void afterResume(EnumWorkItemState oldStatus, IMessageProcessor msgProcessor)
		{
			// Same resume rules as automatic items: SUSPENDED completes directly, BREAKOF reruns
			// the action first, and any other state does nothing.
			if (oldStatus == EnumWorkItemState.SUSPENDED)
			{
				complete(0, msgProcessor);
			}
			else
			{
				if (oldStatus == EnumWorkItemState.BREAKOF)
				{
					executeAction(msgProcessor);
					complete(0, msgProcessor);
				}
			}
		}
	}
}
