/*
 * Maps rows of SYS_HOMETEMPLATE to TemplateDefine objects and back. Every query runs through the
 * inherited ExecuteReader with {n} placeholders, and each row is turned into an object by
 * Generrate. Writes go the other way: CreatDict turns an object into a column dictionary for the
 * inherited Insert and Update. Template groups are read through a TemplateGroupControler created
 * on demand over the same context. The IsUse methods count references to a template in
 * SYS_HOMEDEFINE and SYS_HOMEBLOCK, and ResetAllTemplate empties all four portal tables.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.Nep;

namespace CaltaFen.Portal.Home.Template
{
    /// <summary>
    /// 页面模板定义
    /// </summary>
    public class TemplateDefine
    {
        #region 字段
        /// <summary>
        /// 模板ID
        /// </summary>
        public string Id
        {
            set;
            get;
        }
        /// <summary>
        /// 模板名称
        /// </summary>
        public string Title
        {
            set;
            get;
        }
        /// <summary>
        /// 模板描述信息
        /// </summary>
        public string Description
        {
            set;
            get;
        }
        /// <summary>
        /// 主页模板代码
        /// </summary>
        public string Content
        {
            set;
            get;
        }
        /// <summary>
        /// 主页模板顺序
        /// </summary>
        public string Order
        {
            set;
            get;
        }
        /// <summary>
        /// 主页模板所属组标识
        /// </summary>
        public string GroupId
        {
            set;
            get;
        }
        #endregion
    }
    /// <summary>
    /// 页面模板定义管理器
    /// </summary>
    public class TemplateDefineControler : ControlerBase
    {
        /// <summary>
        /// The constructor is internal, so instances come from
        /// PortalService.CreateTemplateDefineControler.
        /// </summary>
        internal TemplateDefineControler(IContext context)
            : base(context)
        { }
        /// <summary>
        /// Each read creates a new group controller that shares this controller's context; nothing
        /// is kept between reads.
        /// </summary>
        private TemplateGroupControler templateGroupControler
        {
            get
            {
                return PortalService.CreateTemplateGroupControler(context);
            }
        }
        /// <summary>
        /// 按编号查找页面模板定义信息
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns>页面模板定义信息</returns>
        public TemplateDefine FindById(string id)
        {
            TemplateDefine content = null;
            // If several rows share the id, the loop overwrites content each time, so the last row
            // in HT_ORDER order wins. If no row matches, the method returns null.
            using (IDataReader dr = this.ExecuteReader("select * from SYS_HOMETEMPLATE where HT_ID={0} order by HT_ORDER", id))
            {
                while (dr.Read())
                {
                    content = Generrate(dr);
                }
            }
            return content;
        }

        /// <summary>
        /// 按名称查找页面模板定义信息
        /// </summary>
        /// <param name="title">名称</param>
        /// <returns>页面模板定义集合</returns>
        public List<TemplateDefine> FindByTitle(string title)
        {
            List<TemplateDefine> contents = new List<TemplateDefine>();
            // A null title is sent as an empty string, so it matches only rows whose HT_TITLE
            // equals "".
            using (IDataReader dr = this.ExecuteReader("select * from SYS_HOMETEMPLATE where HT_TITLE={0} order by HT_ORDER", title ?? ""))
            {
                while (dr.Read())
                {
                    contents.Add(Generrate(dr));
                }
            }
            return contents;
        }

        /// <summary>
        /// 查找所有首页模板
        /// </summary>
        /// <returns>首页模板集合</returns>
        public List<TemplateDefine> FindAll()
        {
            List<TemplateDefine> contents = new List<TemplateDefine>();
            using (IDataReader dr = this.ExecuteReader("select * from SYS_HOMETEMPLATE order by HT_ORDER"))
            {
                while (dr.Read())
                {
                    contents.Add(Generrate(dr));
                }
            }
            return contents;
        }

        /// <summary>
        /// 按GroupId查找版块模板定义信息
        /// </summary>
        /// <param name="groupId">模板组ID</param>
        /// <returns>版块模板定义集合</returns>
        public List<TemplateDefine> FindByGroupId(string groupId)
        {
            List<TemplateDefine> contents = new List<TemplateDefine>();
            // As in FindByTitle, a null groupId becomes an empty string before it is bound.
            using (IDataReader dr = this.ExecuteReader("select * from SYS_HOMETEMPLATE where HT_GROUPID={0} order by HT_ORDER", groupId ?? ""))
            {
                while (dr.Read())
                {
                    contents.Add(Generrate(dr));
                }
            }
            return contents;
        }

        /// <summary>
        /// 获取指定模板组下面的所有子模板
        /// </summary>
        /// <param name="groupId">模板组ID</param>
        /// <returns>模板定义集合</returns>
        public List<TemplateDefine> FindAllChildByGroupId(string groupId)
        {
            // Builds one IN list from the group and all of its descendant groups. Example: groupId
            // "G" with descendants G and C1 gives pars [G, G, C1] and ids "{1},{2}", so the SQL
            // ends with HT_GROUPID={0} or HT_GROUPID in ({1},{2}).
            List<TemplateDefine> defines = new List<TemplateDefine>();
            string ids = "";
            List<object> pars = new List<object>();
            // Index 0 always holds the requested group id, which is why the placeholder numbering
            // for the child groups starts at pars.Count, that is 1.
            pars.Add(groupId ?? "");
            // resursiveGetChildren returns the group itself as well as its descendants, and drops
            // entries with an empty Id.
            List<TemplateGroup> groups = this.templateGroupControler.resursiveGetChildren(groupId??"");
            foreach (TemplateGroup groupChild in groups)
            {
                ids += "{" + pars.Count + "},";
                pars.Add(groupChild.Id);
            }
            StringBuilder sb = new StringBuilder();
            // When there are no child groups, the IN list falls back to {0}, so the query still
            // reads as valid SQL and matches only the requested group.
            sb.Append("select * from SYS_HOMETEMPLATE where HT_GROUPID={0} or HT_GROUPID in (" + (ids.Length > 0 ? ids.TrimEnd(',') : "{0}") + ") order by HT_ORDER");
            using (IDataReader dr = this.ExecuteReader(sb.ToString(), pars.ToArray()))
            {
                while (dr.Read())
                {
                    defines.Add(Generrate(dr));
                }
                return defines;
            }
        }
        /// <summary>
        /// 保存页面模板定义信息
        /// </summary>
        /// <param name="content">页面模板定义信息</param>
        /// <returns>编号</returns>
        public string Insert(TemplateDefine content)
        {
            // CreatDict runs before the id is set, and it reads Content, which must not be null.
            Dictionary<String, Object> dict = CreatDict(content);
            // A new key is always generated, even when content.Id is already set, and it is
            // written back onto the passed object so the caller sees it.
            content.Id = GenerrateKey();
            dict["HT_ID"] = content.Id;
            Insert("SYS_HOMETEMPLATE", dict);
            return dict["HT_ID"] as string;
        }

        /// <summary>
        /// 更新页面模板定义信息
        /// </summary>
        /// <param name="content">页面模板定义信息</param>
        public void Update(TemplateDefine content)
        {
            Dictionary<String, Object> dict = CreatDict(content);
            // Unlike Insert, Update keeps the caller's Id. It puts the Id into the dictionary next
            // to a null ROWGUID entry and the column values.
            dict["ROWGUID"] = null;
            dict["HT_ID"] = content.Id;
            Update("SYS_HOMETEMPLATE", dict);
        }

        /// <summary>
        /// 删除页面模板定义信息
        /// </summary>
        /// <param name="id">编号</param>
        public void Delete(string id)
        {
            this.ExecuteQuery("delete from SYS_HOMETEMPLATE  where HT_ID={0}", id);
        }
        /// <summary>
        /// 判断页面模板是否被使用
        /// </summary>
        /// <param name="id">页面模板编号</param>
        /// <returns>是否被使用</returns>
        public bool IsUseHomeTemplate(string id)
        {
            // Counts home definitions whose HD_TEMPLATEID points at this template; any count above
            // zero means the template is in use.
            int count = ObjToInt(this.ExecuteObject("select count(*) from SYS_HOMEDEFINE where HD_TEMPLATEID ={0}",id));
            return count>0;
        }
        /// <summary>
        /// 判断单元模板是否被使用
        /// </summary>
        /// <param name="id">单元模板编号</param>
        /// <returns>是否被使用</returns>
        public bool IsUseBlockTemplate(string id)
        {
            // Same check against the block-template column of SYS_HOMEBLOCK.
            int count = ObjToInt(this.ExecuteObject("select count(*) from SYS_HOMEBLOCK where HB_BLOCKTEMPID ={0}", id));
            return count > 0;
        }
        /// <summary>
        /// 判断内容模板是否被使用
        /// </summary>
        /// <param name="id">内容模板编号</param>
        /// <returns>是否被使用</returns>
        public bool IsUseContentTemplate(string id)
        {
            // Same table as IsUseBlockTemplate, but checks the content-template column.
            int count = ObjToInt(this.ExecuteObject("select count(*) from SYS_HOMEBLOCK where HB_CONTENTTEMPID ={0}", id));
            return count > 0;
        }
        /// <summary>
        /// 重置所有模板，清除所有模板数据
        /// </summary>
        public void ResetAllTemplate()
        {
            // The tables that refer to templates, blocks and home definitions, are cleared first.
            // Groups and templates follow. No filter is applied, so every row is removed.
            this.ExecuteQuery("delete from SYS_HOMEBLOCK ");
            this.ExecuteQuery("delete from SYS_HOMEDEFINE ");
            this.ExecuteQuery("delete from SYS_HOMETEMPLATEGROUP ");
            this.ExecuteQuery("delete from SYS_HOMETEMPLATE ");

        }

        /// <summary>
        /// 创建字典
        /// </summary>
        /// <param name="content">页面模板定义信息</param>
        /// <returns>字段字典</returns>
        private static Dictionary<String, Object> CreatDict(TemplateDefine content)
        {
            // Only the four scalar columns and the encoded content go in. The caller adds HT_ID.
            Dictionary<String, Object> dict = new Dictionary<String, Object>();
            dict["HT_TITLE"] = content.Title;
            dict["HT_DESCRIPTION"] = content.Description;
            dict["HT_ORDER"] = content.Order;
            dict["HT_GROUPID"] = content.GroupId;
            // Template code is stored as UTF-8 bytes. Encoding.GetBytes throws
            // ArgumentNullException when Content is null.
            dict["HT_CONTENT"] = UTF8Encoding.UTF8.GetBytes(content.Content);
            return dict;
        }


        /// <summary>
        /// 生成实例
        /// </summary>
        /// <param name="dr">数据源</param>
        /// <returns>实例</returns>
        private static TemplateDefine Generrate(IDataReader dr)
        {
            //实体化组件
            TemplateDefine content = new TemplateDefine();

            //生成实例属性
            content.Id = ObjToString(dr["HT_ID"]);
            // A row without a key stops the whole read. The exception escapes from the query
            // method that called Generrate.
            if (string.IsNullOrEmpty(content.Id))
            {
                throw new NullReferenceException("主键不能为空");
            }
            content.Title = ObjToString(dr["HT_TITLE"]);
            content.Description = ObjToString(dr["HT_DESCRIPTION"]);
            content.Order = ObjToString(dr["HT_ORDER"]);
            content.GroupId = ObjToString(dr["HT_GROUPID"]);
            // Decodes the bytes written by CreatDict. The direct cast needs the column to hold a
            // byte array, so a DBNull value throws InvalidCastException.
            content.Content = UTF8Encoding.UTF8.GetString((byte[])dr["HT_CONTENT"]);

            //返回实体值
            return content;
        }
    }
}
