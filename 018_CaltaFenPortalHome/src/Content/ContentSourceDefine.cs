/*
 * Defines a content source as an extension attribute that carries a group id and title and a set
 * of virtual queries returning FileContent and ContentGroup items. The base queries return empty
 * results, so a concrete source supplies data only through its overrides. ContentSourceManager
 * keeps every instance passed to its Register override.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;

namespace CaltaFen.Portal.Home.Content
{
    public class ContentSourceDefine: ExtensionAttribute
    {
        public ContentSourceDefine()
            :
            base()
        {

        }
        /// <summary>
        /// Unlike the parameterless constructor, sets the group id and title that
        /// ContentSourceManager.VirGroupIds reports.
        /// </summary>
        public ContentSourceDefine(string groupid, string grouptitle)
        {
            this.GroupId = groupid;
            this.GroupTitle = grouptitle;
        }

        /// <summary>
        /// 栏目编号
        /// </summary>
        public string GroupId
        {
            get;
            set;

        }
        /// <summary>
        /// 栏目名称
        /// </summary>
        public string GroupTitle
        {
            get;
            set;
        }

        /// <summary>
        /// 取某个组织机构下的全部内容
        /// </summary>
        public virtual List<FileContent> GetContentUnderInstitution(IContext context, string Id)
        {
            // Returns an empty list, not null, so a source that overrides nothing still answers
            // with no items.
            return new List<FileContent>();
        }

        /// <summary>
        /// 取一个内容项
        /// </summary>
        public virtual FileContent GetFile(IContext context, string Id)
        {
            // Returns a new empty FileContent, not null, whatever the id.
            return new FileContent();
        }

        public virtual List<FileContent> GetFilesByTitle(IContext context, string Id, string likeTitle,DateTime startTime,DateTime endTime)
        {
            // The title filter and time range are ignored here; only an override can apply them.
            return new List<FileContent>();
        }

        public virtual List<ContentGroup> GetContentGroups(IContext context)
        {
            return new List<ContentGroup>();
        }

        public virtual List<ContentGroup> GetContentGroupsByTitle(IContext context, string likeTitle, DateTime startTime, DateTime endTime)
        {
            return new List<ContentGroup>();
        }
    }
}
