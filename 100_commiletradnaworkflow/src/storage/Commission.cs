using System;
using System.Text;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// Delegation of one consigner's work in one workflow to an agent between StartDate and
	/// ExpiryDate, gated by Enabled. Adding a field of a non-serializable type would stop the class
	/// from serializing.
	/// </summary>
	[Serializable]
	public class Commission : ICloneable
	{
		private const long serialVersionUID = 7780374774204013465L;

		/// <summary>
        /// 获取用于唯一标识流程委托设置的GUID。
        /// </summary>
		/// <returns> 返回标识流程委托设置的GUID对象。
		/// </returns>
		/// <summary>
		/// 设置新的GUID。
		/// </summary>
		/// <param name="guid">用于唯一标识流程委托设置的GUID。</param>
		public virtual string Guid
		{
			get
			{
                return guid;
			}
			set
			{
				guid = value;
			}
		}

        /// <summary>
        /// 获取进行委托设置的流程GUID。
        /// </summary>
        /// <returns> 返回委托设置的流程GUID对象。
		/// </returns>
        /// <summary>
        /// 设置进行委托设置的流程GUID。
        /// </summary>
        /// <param name="guid">委托设置的流程GUID。</param>
		public virtual string WorkflowGuid
		{
			get
			{
				return workflowGuid;
			}
			set
			{
				workflowGuid = value;
			}
		}

        /// <summary>
        /// 获取委托人。
        /// </summary>
        /// <returns> 返回委托人登陆名。
		/// </returns>
        /// <summary>
        /// 设置委托人。
        /// </summary>
        /// <param name="consigner">委托人的登陆名。</param>
		public virtual string Consigner
		{
			get
			{
				return consigner;
			}
			set
			{
				consigner = value;
			}
		}

        /// <summary>
        /// 获取被委托人。
        /// </summary>
        /// <returns> 返回被委托人的登陆名。
        /// </returns>
        /// <summary>
        /// 设置被委托人。
        /// </summary>
        /// <param name="agent">被委托人的登陆名。</param>
        public virtual string Agent
		{
			get
			{
				return agent;
			}
			set
			{
				agent = value;
			}
		}

        /// <summary>
        /// 获取委托生效时间。
        /// </summary>
        /// <returns> 返回委托生效时间。
        /// </returns>
        /// <summary>
        /// 设置委托生效时间。
        /// </summary>
        /// <param name="date">委托生效时间。</param>
        public virtual DateTime StartDate
		{
			get
			{
				return startDate;
			}
			set
			{
				startDate = value;
			}
		}

        /// <summary>
        /// 获取委托失效时间。
        /// </summary>
        /// <returns> 返回委托失效时间。
        /// </returns>
        /// <summary>
        /// 设置委托失效时间。
        /// </summary>
        /// <param name="date">委托失效时间。</param>
        public virtual DateTime ExpiryDate
		{
			get
			{
				return expiryDate;
			}
			set
			{
				expiryDate = value;
			}
		}

        /// <summary>
        /// 获取委托是否有效的标记。
        /// </summary>
        /// <returns> 返回ture表示委托生效，去执行，
        /// 返回false, 表示委托失效，暂停执行，
        /// 待委托重新设置为有效状态后才生效执行。
        /// </returns>
        /// <summary>
        /// 设置委托的有效标记。
        /// </summary>
        /// <param name="enabled">设置委托是否有效的标记。</param>
        public virtual bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}


		public virtual object Clone()
		{
			try
			{
				// Shallow copy. Every field is a string, DateTime or bool, so the copy shares no
				// mutable state with the original.
				return this.MemberwiseClone();
			}
			catch (Exception)
			{
				return null;
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("GUID: ");
			sb.Append(guid);
			sb.Append(", Workflow: ");
			sb.Append(workflowGuid);
			sb.Append(", Consigner: ");
			sb.Append(consigner);
			sb.Append(", Agent: ");
			sb.Append(agent);
			sb.Append(", Date: <");
			// The DateTime values are formatted with the current culture, so this text varies by
			// machine.
			sb.Append(startDate);
			sb.Append(" - ");
			sb.Append(expiryDate);
			sb.Append(">, Enabled: ");
			sb.Append(enabled);
			return sb.ToString();
		}
  
  private string guid;
  private string workflowGuid;
  private string consigner;
  private string agent;
  private DateTime startDate;
  private DateTime expiryDate;
  /// <summary>
  /// A new Commission is disabled until Enabled is set, and unset dates are DateTime.MinValue.
  /// </summary>
  private bool enabled = false;
	}

}
