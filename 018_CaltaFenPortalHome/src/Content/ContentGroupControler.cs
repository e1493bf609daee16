/*
 * Reads and writes content groups in SYS_HOMECONTENTGROUP, with one column per property.
 * HCG_GROUPID holds the parent id, and FindRoot lists the groups whose parent id equals
 * ContentGroup.RootKey. CreatDict maps an object to columns for Insert and Update, and Generrate
 * maps a row back. The queries here sort by HCG_ORDER ascending.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.PlatformRuntime.AppModel;
using System.Linq.Expressions;
namespace CaltaFen.Portal.Home.Content
{
    /// <summary>
    /// 内容（定义）组操作器
    /// </summary>
    public class ContentGroupControler : ControlerBase
    {
        internal ContentGroupControler(IContext context)
            : base(context)
        {
        }

        /// <summary>
        /// 根据标识查询定义对象
        /// </summary>
        /// <param name="id">组的标识</param>
        /// <returns></returns>
        public ContentGroup FindById(string id)
        {
            ContentGroup content = null;
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMECONTENTGROUP where HCG_ID={0} order by HCG_ORDER", id))
            {
                while (dr.Read())
                {
                    // Each row read overwrites content, so the last matching row is returned, or
                    // null when none matches.
                    content = Generrate(dr);
                }
            }
            return content;
        }

        /// <summary>
        /// 查询全部
        /// </summary>
        public List<ContentGroup> FindAll()
        {
            List<ContentGroup> list = new List<ContentGroup>();
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMECONTENTGROUP order by HCG_ORDER"))
            {
                while (dr.Read())
                {
                    list.Add(Generrate(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// 查询根下的全部定义
        /// </summary>
        public List<ContentGroup> FindRoot()
        {
            // Returns only the direct children of the root key, not their descendants.
            return FindChildById(ContentGroup.RootKey);
        }

        /// <summary>
        /// 根据标识查询其节点下的子节点节点
        /// </summary>
        /// <param name="id">节点的唯一标识</param>
        public List<ContentGroup> FindChildById(string id)
        {
            List<ContentGroup> list = new List<ContentGroup>();
            // Matches one level only: groups whose parent id equals id.
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMECONTENTGROUP where HCG_GROUPID={0} order by HCG_ORDER", id))
            {
                while (dr.Read())
                {
                    list.Add(Generrate(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="content">插入定义器,属性必须完善</param>
        /// <returns>输出的唯一标识</returns>
        public string Insert(ContentGroup content)
        {
            Dictionary<string, object> dict = CreatDict(content);
            // The key is generated and returned, but content.Id is left unchanged, so callers must
            // take the id from the return value.
            dict["HCG_ID"] = GenerrateKey();
            Insert("SYS_HOMECONTENTGROUP", dict);
            return dict["HCG_ID"] as string;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="content">更新的定义</param>
        public void Update(ContentGroup content)
        {
            Dictionary<string, object> dict = CreatDict(content);
            dict["\r"] = null;
            dict["HCG_ID"] = content.Id;
            Update("SYS_HOMECONTENTGROUP", dict);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">根据组的唯一标识删除</param>
        public void Delete(string id)
        {
            // Removes only this group's row; child groups and contents that name it as their group
            // are left in place.
            ExecuteQuery("delete from SYS_HOMECONTENTGROUP  where HCG_ID={0}", id);
        }

        /// <summary>
        /// No id goes into this dictionary; Insert and Update each add HCG_ID themselves.
        /// </summary>
        private static Dictionary<string, object> CreatDict(ContentGroup content)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["HCG_TITLE"] = content.Title;
            dict["HCG_DESCRIPTION"] = content.Description;
            dict["HCG_ORDER"] = content.Order;
            dict["HCG_GROUPID"] = content.ParentGroupId;
            return dict;
        }

        private static ContentGroup Generrate(IDataReader dr)
        {
            ContentGroup result = new ContentGroup();
            result.Id = ObjToString(dr["HCG_ID"]);
            // A missing or empty HCG_ID throws, so every returned group has an id.
            if (string.IsNullOrEmpty(result.Id))
                throw new NullReferenceException("主键不能为空");
            result.Title = ObjToString(dr["HCG_TITLE"]);
            result.Description = ObjToString(dr["HCG_DESCRIPTION"]);
            result.Order = ObjToString(dr["HCG_ORDER"]);
            result.ParentGroupId = ObjToString(dr["HCG_GROUPID"]);
            return result;
        }
    }
}
