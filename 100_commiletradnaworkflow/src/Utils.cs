using System.Collections;

using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.storage;
using com.miletra.dna.workflow.define;

namespace com.miletra.dna.workflow 
{
	/// <summary>
	/// 辅助类，包含数组与list对象的转化方法。
	/// </summary>
	public sealed class Utils
	{
		/// <summary>
		/// Private constructor to prevent instance.
		/// </summary>
        private Utils()
        {
			
        }

		/// <summary>
		/// 数组转换。
		/// </summary>
        /// <param name="stringList">待转换的字符类型<see cref="IList"/>。 </param>
		/// <returns>转换后的<see cref="string"/>类型数组。</returns>
		public static string[] stringListToArray(IList stringList)
		{
			// A null list throws NullReferenceException, and an empty list gives an empty array.
			// Null elements stay null, but a non-string element throws InvalidCastException.
			string[] arr = new string[stringList.Count];
            for (int i = 0, max = arr.Length; i < max; i ++) {
                arr[i] = (string) stringList[i];
            }
			return arr;
		}

		/// <summary>
		/// 数组转换。
		/// </summary>
        /// <param name="processList">待转换的流程类型<see cref="IList"/>。 </param>
        /// <returns>转换后的<see cref="engine.Process"/>类型数组。</returns> 
        public static engine.Process[] processListToArray(IList processList)
		{
			// Same rules as above; every element must be an engine.Process or null.
			engine.Process[] arr = new engine.Process[processList.Count];
            for (int i = 0, max = arr.Length; i < max; i ++) {
                arr[i] = (engine.Process) processList[i];
            }
			return arr;
		}
	} // End class Utils
}
