/*
 * Holds one wizard step's number and payload, and converts implicitly to and from JSON through
 * JavaScriptSerializer.
 */
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
	#region 向导步骤载体类

	public class StepInfo
	{
		/// <summary>
		/// 表示步骤数字
		/// </summary>
		public int _step; //该字段必须为public才可传到客户端
		/// <summary>
		/// 补充信息1
		/// </summary>
		public object _info;

		public StepInfo()
		{

		}
		public StepInfo(int step, object info)
		{
			_step = step;
			_info = info;
		}

		public static implicit operator string(StepInfo stepInfo)
		{
			JavaScriptSerializer jss = new JavaScriptSerializer();
			return jss.Serialize(stepInfo);
		}

		/// <summary>
		/// A payload that was a JSON object comes back as a Dictionary&lt;string, object&gt;, not
		/// as its original type.
		/// </summary>
		public static implicit operator StepInfo(string info)
		{
			JavaScriptSerializer jss = new JavaScriptSerializer();
			return jss.Deserialize<StepInfo>(info);
		}
	}

	#endregion

}
