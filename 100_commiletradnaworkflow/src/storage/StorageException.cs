using System;
using com.miletra.dna.workflow.common;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// Raised by StorageManager when a null or unrecognised back-end is registered, or when a
	/// requested storage interface has not been registered. Derives from WorkflowException, so
	/// handlers for that type also catch it.
	/// </summary>
	[Serializable]
	public class StorageException : WorkflowException
	{
		private const long serialVersionUID = -6907139233669743126L;

		/// <summary>
		/// Creates a new <see cref="StorageException"/> instance.
		/// </summary>
	    public StorageException()
        {
        }
		
        /// <summary>
		/// Creates a new <see cref="StorageException"/> instance with message.
		/// </summary> 
        /// <param name="message">The message describes the reason of exception.</param>
		public StorageException(string message) : base(message)
		{
		}
        
		/// <summary>
		/// Creates a new <see cref="StorageException"/> instance with cause.
		/// </summary>
        /// <param name="cause">
		/// The cause(<see cref="Exception"/>) of this exception.
		/// </param>
		public StorageException(System.Exception cause) : base(cause)
		{

		}
		
		/// <summary>
		/// Creates a new <see cref="StorageException"/> instance with
		/// message and cause.
		/// </summary>
        /// <param name="message">The message describes the reason of exception.</param>
		/// <param name="cause">
		/// The cause(<see cref="Exception"/>) of this exception.
		/// </param>
		public StorageException(string message, System.Exception cause) : base(message, cause)
		{

		}
	}
}
