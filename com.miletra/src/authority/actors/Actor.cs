/*
 * Base for every actor kind. It keeps key, code, title and description as protected fields that
 * subclasses write directly. Key, code and title are set at construction and exposed read-only;
 * description has no accessor here, and Role adds one.
 */
using System;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 参与者（用户、角色、机构、身份）的共同部分：主键、代码、名称、说明。
    /// </summary>
    [Serializable]
    public abstract class Actor
    {
        protected int key;
        protected string code;
        protected string title;
        protected string description;

        protected Actor(int key, string code, string title)
        {
            this.key = key;
            this.code = code;
            this.title = title;
        }

        public int Key
        {
            get { return key; }
        }

        public string Code
        {
            get { return code; }
        }

        public string Title
        {
            get { return title; }
        }

        /// <summary>
        /// 检查数据是否完整：代码与名称不能为空。
        /// </summary>
        public virtual void check()
        {
            // Throws on the first missing field, checking code before title, so a record lacking
            // both reports only the code.
            if (string.IsNullOrEmpty(code))
                throw new AuthorityException("身份数据损坏，代码不能为空");
            if (string.IsNullOrEmpty(title))
                throw new AuthorityException("身份数据损坏，名称不能为空");
        }

        public override string ToString()
        {
            // Gives for example "ADMIN(Administrator)"; a null part becomes empty text in the
            // concatenation.
            return code + "(" + title + ")";
        }
    }
}
