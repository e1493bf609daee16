/*
 * Notice-board article entity built on BaseDefine. It holds binary content and extra properties,
 * creation and edit dates, author and publisher details, a notice type, an order string and a user
 * ID. CheckAndComplete adds a title check on top of the base validation, and CopyFrom overwrites
 * this instance's fields with those of another notice.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.PortalIndexModules
{
    #region 公告栏数据实体
    /// <summary>
    /// 公告栏文章表
    /// </summary>
    [Serializable]
    public class CharacterNotice : BaseDefine
    {
        #region 公告栏数据实体

        /// <summary>
        ///  文章内容
        /// </summary>		
        public byte[] Content { get; set; }

        /// <summary>
        ///  发布日期
        /// </summary>		
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>		
        public DateTime EditDate { get; set; }

        /// <summary>
        /// 员工名称
        /// </summary>		
        public string Author { get; set; }

        /// <summary>
        ///  新闻类型
        /// </summary>		
        public CharacterNoticeType NoticeType { get; set; }

        /// <summary>
        /// 发布员工ID
        /// </summary>		
        public int CreateUserID { get; set; }

        /// <summary>
        ///  发布员工Ip
        /// </summary>		
        public string CreateUserIp { get; set; }

        /// <summary>
        /// 附加属性
        /// </summary>
        public byte[] Property { get; set; }

        /// <summary>
        /// 排序字段
        /// </summary>
        public string Order { get; set; }

        public string UserID { get; set; }

        #endregion



        #region 基类方法
        /// <summary>
        /// The base checks run first. The title must then be non-empty and between 1 and 255
        /// characters long, and both checks carry the same article-check message and field label.
        /// </summary>
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();

            DefinitionCheck.StringEmptyCheck("文章检查错误", "文章标题", this.Title);
            DefinitionCheck.StringLenCheck("文章检查错误", "文章标题", 1, 255, this.Title);
        }
        #endregion

        #region 复制对象

        /// <summary>
        /// Content and Property are arrays, so after copying both notices refer to the same byte
        /// arrays, and changing the bytes of one shows through the other. The ID is copied through
        /// the base field _ID rather than a property.
        /// </summary>
        public void CopyFrom(CharacterNotice characterNotice)
        {
            this._ID = characterNotice._ID;
            this.Title = characterNotice.Title;
            this.Content = characterNotice.Content;
            this.CreateDate = characterNotice.CreateDate;
            this.EditDate = characterNotice.EditDate;
            this.Author = characterNotice.Author;
            this.NoticeType = characterNotice.NoticeType;
            this.CreateUserID = characterNotice.CreateUserID;
            this.CreateUserIp = characterNotice.CreateUserIp;
            this.Property = characterNotice.Property;
            this.UserID = characterNotice.UserID;
        }
        #endregion
    }
    #endregion

}
