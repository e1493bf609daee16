/*
 * Carries a workflow error with an integer id, an integer rate and the object that raised it, on
 * top of the base exception's message and cause. Each constructor stores all three values the same
 * way, and only id and rate can be read back, through properties.
 */
using System;
using com.miletra.dna.workflow.common;

namespace com.miletra.dna.workflow
{
	[Serializable]
	public class WorkflowIdentifiedErrorException : WorkflowException
	{
		private const long serialVersionUID = -7990264540559300712L;

		private int fID;
		private int fRate;
		private object fSender;

		public virtual int ErrorID
		{
			get
			{
				return fID;
			}
		}

		public virtual int ErrorRate
		{
			get
			{
				return fRate;
			}
		}

		public WorkflowIdentifiedErrorException(int id, int rate, string message, object sender) : base(message)
		{
			fID = id;
			fRate = rate;
			fSender = sender;
		}

		public WorkflowIdentifiedErrorException(int id, int rate, System.Exception cause, object sender) : base(cause)
		{
			
			fID = id;
			fRate = rate;
			fSender = sender;
		}

		public WorkflowIdentifiedErrorException(int id, int rate, string message, System.Exception cause, object sender) : base(message, cause)
		{
			
			fID = id;
			fRate = rate;
			fSender = sender;
		}
	}
}
