/*
 * Work item for an automatic step. Once activated, it runs every handler bound to its node and, if
 * it is still ACTIVE afterwards, completes itself with action id 0. Handler names come from each
 * binding's comma-separated Handler string and are resolved through the engine. A failure that is
 * not a WorkflowException leaves the item in BREAKOF, persisted to storage. Resuming from that
 * state runs all handlers again before completing.
 */
using System;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.storage;

namespace com.miletra.dna.workflow.engine.item
{
    [Serializable]
	public class AutoItem : BaseWorkItem
	{	
		private const long serialVersionUID = 2836052623560075446L;
		public override NodeType NodeType
		{
			get
			{
				return NodeType.AUTOMATIC;
			}
		}

		/// <summary>
		/// 创建一个自动环节的工作项。
		/// </summary>
		/// <remarks>
		/// 创建一个自动环节的工作项。
		/// </remarks>
		public AutoItem(WorkflowEnv env, WorkflowEngine engine):base(env, engine)
		{
		}

		/// <exception cref="WorkflowException"></exception>
		protected internal override void doActivate(IMessageProcessor msgProcessor)
		{
			base.doActivate(msgProcessor);
		}
		
		/// <exception cref="WorkflowException"></exception>
		protected internal override void doComplete(int actionId, IMessageProcessor msgProcessor)
		{
			base.doComplete(actionId, msgProcessor);
        }

        /// <exception cref="WorkflowException"></exception>
        protected internal override void afterActivate(IMessageProcessor msgProcessor)
		{
			executeAction(msgProcessor);

			// Completion happens here only if the handlers left the item ACTIVE.
			if (getState() == EnumWorkItemState.ACTIVE)
			{
				// execute end
				complete(0, msgProcessor);
			}
		}

		/// <exception cref="WorkflowException"></exception>
		protected internal override void doExecuteAction(IMessageProcessor msgProcessor)
		{
			if (getState() == EnumWorkItemState.ACTIVE)
			{
				try
				{
					BindingWorks works = getActiveNode().BindingWorks;

					for (int j = 0, jsize = works.size(); j < jsize; j++)
					{
						BindingWork bw = works.get_Renamed(j);
						string workssStr = bw.Handler;

						// Example: "A, ,B" splits into "A", " " and "B"; the blank piece trims to
						// empty and is skipped, so A then B run in that order.
						string[] works2 = workssStr.Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);

						for (int i = 0, size = works2.Length; i < size; i++)
						{
                            string w = works2[i];
							string className = w.Trim();

							if (className.Length == 0)
							{
								continue;
							}

                            var handler = engine.getAutoWorkHandler(className);
                            if (handler == null)
							{
								// An unknown name stops the loop after earlier handlers have
								// already run; being a WorkflowException, it passes through the
								// catch below without marking the item BREAKOF.
								throw new WorkflowIdentifiedErrorException(34603009, ErrorLevel.EXCEPTION,
										"【工作流引擎】指定的工作项未找到：" + className, this);
							}

							handler.doWork(this);
						}
					}
				}
				catch (WorkflowException e)
				{
					throw;
				}
				catch (Exception e1)
				{
					try
					{
						EngineStorage store = engine.StorageManager.EngineStorage;
						// The state is set before saving so the stored row records BREAKOF; a
						// later resume from BREAKOF reruns every handler, including those that had
						// already succeeded.
						setState(EnumWorkItemState.BREAKOF);

						try
						{
							store.beginTransaction();
							store.modifyWorkItem(this);
							store.commit();
						}
						catch (StorageException e)
						{
							store.rollback();
							throw;
						}
						finally
						{
							store.close();
						}
					}
					catch (StorageException e)
					{
						// If saving the broken state fails, the caller sees this storage error
						// rather than the handler's exception.
						WorkflowEngineException we = new WorkflowEngineException("保存工作项发生异常", e);
						logException(we);
						throw we;
					}

					if (e1 is WorkflowException)
					{
						throw (WorkflowException)e1;
					}

					throw new WorkflowEngineException(e1);
				}
			}
		}

		/// <exception cref="WorkflowException"></exception>
		protected internal override void afterResume(EnumWorkItemState oldStatus, IMessageProcessor msgProcessor)
		{
			// Only SUSPENDED and BREAKOF are handled; resuming from any other old state does
			// nothing.
			if (oldStatus == EnumWorkItemState.SUSPENDED)
			{
				complete(0, msgProcessor);
			}
			else if (oldStatus == EnumWorkItemState.BREAKOF)
			{
				executeAction(msgProcessor);
				complete(0, msgProcessor);
			}
		}
	}
}
