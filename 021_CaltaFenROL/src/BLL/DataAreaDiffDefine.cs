/*
 * Pairs a field definition with a string-to-string dictionary of that field's data. The dictionary
 * starts empty, and its setter replaces it outright, possibly with null.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Class DataAreaDiffDefine,不同数据域的具体数据对比
    /// </summary>
    [Serializable]
    public class DataAreaDiffDefine
    {
        #region "属性"
        /// <summary>
        /// Created empty, so reading DiffData without setting it gives an empty dictionary rather
        /// than null.
        /// </summary>
        private Dictionary<string, string> _diffData = new Dictionary<string, string>();

        /// <summary>
        /// Property CurrFieldDefine
        /// </summary>
        public CaltaFen.ROL.Definitions.FieldDefine CurrFieldDefine { get; set; }

        /// <summary>
        /// Property DiffData
        /// </summary>
        public Dictionary<string, string> DiffData
        {
            get { return _diffData; }
            set { _diffData = value; }
        }
        #endregion
    }
}
