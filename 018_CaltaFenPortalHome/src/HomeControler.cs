/*
 * Persists home page definitions in SYS_HOMEDEFINE, with one column per property. Deleting a home
 * also removes the rows in SYS_HOMEBLOCK that carry its id. CreatDict maps an object to columns
 * for Insert and Update; Generrate maps a row back and throws when the id is missing. Lists sort
 * by HD_ORDER ascending.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.PlatformRuntime.AppModel;
using CaltaFen.Portal.Home;
using System.Linq.Expressions;
namespace CaltaFen.Portal.Home
{
    /// <summary>
    /// 主页操作器
    /// </summary>
    public class HomeControler : ControlerBase
    {
        internal HomeControler(IContext context)
            : base(context)
        {
        }

        /// <summary>
        /// 查询主页数量
        /// </summary>
        public int FindCount()
        {
            // Goes to context.Dao directly instead of the base helpers; Convert.ToInt32 accepts
            // whatever numeric type the scalar comes back as.
            return Convert.ToInt32(context.Dao.ExecuteScalar("select count(*) from SYS_HOMEDEFINE"));
        }

        /// <summary>
        /// 根据标识查询主页
        /// </summary>
        /// <param name="id">主页的唯一标识</param>
        public HomeDefine FindById(string id)
        {
            HomeDefine define = null;
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMEDEFINE where HD_ID={0} order by HD_ORDER",id))
            {
                while (dr.Read())
                {
                    // Each row read overwrites define, so the last matching row is returned, or
                    // null when none matches.
                    define = Generrate(dr);
                }
            }
            return define;
        }

        /// <summary>
        /// 查询全部主页
        /// </summary>
        public List<HomeDefine> FindAll()
        {
            List<HomeDefine> list = new List<HomeDefine>();
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMEDEFINE order by HD_ORDER"))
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
        public string Insert(HomeDefine content)
        {
            Dictionary<string, object> dict = CreatDict(content);
            // Unlike ContentGroupControler.Insert, the new key is also written back to content.Id.
            content.Id = GenerrateKey();
            dict["HD_ID"] = content.Id;
            Insert("SYS_HOMEDEFINE", dict);
            return dict["HD_ID"] as string;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="content">更新的定义</param>
        public void Update(HomeDefine content)
        {
            Dictionary<string, object> dict = CreatDict(content);
            dict["\r"] = null;
            dict["HD_ID"] = content.Id;
            Update("SYS_HOMEDEFINE", dict);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">主页的唯一标识</param>
        public void Delete(string id)
        {
            // Block rows whose HB_HOMEID is this home are deleted before the home row itself.
            ExecuteQuery("delete from SYS_HOMEBLOCK  where HB_HOMEID={0}", id);
            ExecuteQuery("delete from SYS_HOMEDEFINE  where HD_ID={0}", id);
        }

        private static Dictionary<string, object> CreatDict(HomeDefine content)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["HD_TITLE"] = content.Title;
            dict["HD_DESCRIPTION"] = content.Description;
            dict["HD_ORDER"] = content.Order;
            dict["HD_TEMPLATEID"] = content.TemplateId;
            // Enable and Competence are written as bool values and read back through ObjToBool.
            dict["HD_ENABLE"] = content.Enable;
            dict["HD_COMPETENCE"] = content.Competence;
            return dict;
        }

        private static HomeDefine Generrate(IDataReader dr)
        {
            HomeDefine result = new HomeDefine();
            result.Id = ObjToString(dr["HD_ID"]);
            if (string.IsNullOrEmpty(result.Id))
                throw new NullReferenceException("主键不能为空");
            result.Title = ObjToString(dr["HD_TITLE"]);
            result.Description = ObjToString(dr["HD_DESCRIPTION"]);
            result.Order = ObjToString(dr["HD_ORDER"]);
            result.TemplateId = ObjToString(dr["HD_TEMPLATEID"]);
            result.Enable = ObjToBool(dr["HD_ENABLE"]);
            result.Competence = ObjToBool(dr["HD_COMPETENCE"]);
            return result;
        }
    }
}
