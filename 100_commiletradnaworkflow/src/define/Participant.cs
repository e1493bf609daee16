/*
 * Holds one node participant rule: a title, an include or exclude mode, an integer strategy code
 * and an expression string. Clone makes a shallow copy, and Participants clones each entry when it
 * is cloned.
 */
namespace com.miletra.dna.workflow.define{
	
	using System;

    /// <summary>
	/// <p>节点参与者</p>
	/// CaltaFen中每个节点都有各自的参与者，通过参与者确定了哪些用户可以在任务操作员箱中拿到自己的任务。
	/// </summary>
	[Serializable]
	public class Participant : System.ICloneable
	{
		public virtual System.String Title
		{
			get
			{
				return title;
			}
			
			set
			{
				title = value;
			}
			
		}
		public virtual ParticipantMode Mode
		{
			get
			{
				return mode;
			}
			
			set
			{
				mode = value;
			}
			
		}
		/// <summary>
		/// A plain int; nothing here checks it against the ParticipantStrategy constants, so any
		/// value is stored.
		/// </summary>
		public virtual int Stratege
		{
			get
			{
				return stratege;
			}

            set
            {
                stratege = value;
            }
        }
        public virtual string Expression
        {
            get
            {
                return expression;
            }
            set
            {  
                expression = value;
            }
        }

		private System.String title;

		private ParticipantMode mode;

		private int stratege;

		private string expression;

        /// <summary> 参与者的构造方法</summary>
		public Participant()
		{
			// New participants default to INCLUDE rather than leaving Mode null.
			mode = ParticipantMode.INCLUDE;
		}
		
		/// <summary> 克隆一个Participant对象</summary>
		public virtual System.Object Clone()
		{
			try
			{
				Participant retValue = (Participant) MemberwiseClone();
				return retValue;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
	}
}
