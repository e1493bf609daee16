/*
 * Abstract event data for a finished transaction, holding the action given at construction;
 * subclasses supply the DDL operations object.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CaltaFen.Nep.DA
{
	public abstract class TransactionCompletedEventArgs : EventArgs
	{
		private readonly TransactionAction _transactionAction;

		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "参数transactionAction将会在属性TransactionAction中返回")]
		protected TransactionCompletedEventArgs(TransactionAction transactionAction)
		{
			_transactionAction = transactionAction;
		}

		public TransactionAction TransactionAction
		{
			get { return _transactionAction; }
		}

		public abstract IDdlOps DdlOps { get; }
	}
}
