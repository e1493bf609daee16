/*
 * Serializable data holder that pairs a subject code with its title; neither value is validated or
 * defaulted here, so either may stay null.
 */
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    using System;

    /// <summary>
    /// 主题实体类
    /// </summary>
    [Serializable]
    public class SubjectDefine
    {
        private string _code;
        private string _title;

        /// <summary>
        /// 主题编码
        /// </summary>
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// 主题题目
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
    }
}
