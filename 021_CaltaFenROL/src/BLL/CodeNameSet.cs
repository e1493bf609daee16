using System;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Class CodeNameSet 代码和名称的集合
    /// </summary>
    [Serializable]
    public class CodeNameSet
    {
        #region "属性"
        /// <summary>
        /// Property Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Property OriginalName
        /// </summary>
        public string OriginalName { get; set; }

        /// <summary>
        /// Property TargetName
        /// </summary>
        public string TargetName { get; set; }
        #endregion
    }
}
