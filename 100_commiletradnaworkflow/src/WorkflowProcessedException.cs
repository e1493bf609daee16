using System;

namespace com.miletra.dna.workflow 
{
	/// <summary>
	/// Has no access modifier, so it is internal. Code outside this assembly cannot name it and
	/// must catch it as WorkflowException. The constructors only pass message and cause to the
	/// base.
	/// </summary>
	[Serializable]
	class WorkflowProcessedException : WorkflowException 
	{
		private const long serialVersionUID = 3337290659127447641L;

		/// <summary>
		/// Creates a new <see cref="WorkflowProcessedException"/> instance.
		/// </summary>
        public WorkflowProcessedException()
        {
        }
	
        /// <summary>
		/// Creates a new <see cref="WorkflowProcessedException"/> instance with message.
		/// </summary>
        /// <param name="message">The message describes the ture reason of exception.</param>
		public WorkflowProcessedException(string message) : base(message)
		{
		}
        
		/// <summary>
		/// Creates a new <see cref="WorkflowProcessedException"/> instance with cause.
		/// </summary>
        /// <param name="cause">
		/// The cause(<see cref="Exception"/>) of this exception.
		/// </param>
		public WorkflowProcessedException(System.Exception cause) : base(cause)
		{
		}
		
		/// <summary>
		/// Creates a new <see cref="WorkflowProcessedException"/> instance with
		/// message and cause.
		/// </summary>
        /// <param name="message">The message describes the ture reason of exception.</param>
		/// <param name="cause">
		/// The cause(<see cref="Exception"/>) of this exception.
		/// </param>
		public WorkflowProcessedException(string message, System.Exception cause) : base(message, cause)
		{
		}
	} // End class WorkflowProcessedException
}
