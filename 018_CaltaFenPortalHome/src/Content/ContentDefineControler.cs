/*
 * Stores home-page content items in SYS_HOMECONTENT. A few searchable fields get their own
 * columns, and the whole object is kept as a serialized blob in HC_INFO. CreatDict builds the
 * column dictionary for writes. Generrate rebuilds an object on read by deserializing the blob and
 * then overwriting parts of it with the column values. File bytes for FileContent live in
 * SYS_HOMEFILEDATA, keyed by the content's own id; they are written through the Inserting and
 * Updateing hooks and read back on demand. Every query here sorts by HC_ORDER descending.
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
    /// 内容（定义）操作器
    /// </summary>
    public class ContentDefineControler : ControlerBase
    {
        internal ContentDefineControler(IContext context)
            : base(context)
        {
        }

        /// <summary>
        /// 根据标识查询定义对象
        /// </summary>
        /// <param name="id">内容的标识</param>
        /// <returns></returns>
        public ContentDefine FindById(string id)
        {
            // Each row read overwrites model, so if several rows match, the last one read (the
            // lowest HC_ORDER) is returned; no matching row gives null.
            ContentDefine model = null;
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMECONTENT where HC_ID={0} order by HC_ORDER desc", id))
            {
                while (dr.Read())
                {
                    model = Generrate(dr);
                }
            }
            return model;
        }

        /// <summary>
        /// 根据元素的标识删除该元素下的所有内容与子元素
        /// </summary>
        public void DeleteCurrentAll(string id)
        {
            // Removes only SYS_HOMECONTENT rows whose HC_GROUPID equals id; group rows and
            // SYS_HOMEFILEDATA rows are not touched here.
            ExecuteQuery("delete from SYS_HOMECONTENT where HC_GROUPID={0}", id);
        }

        /// <summary>
        /// 获取全部内容
        /// </summary>
        /// <returns></returns>
        public List<ContentDefine> FindAll()
        {
            List<ContentDefine> list = new List<ContentDefine>();
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMECONTENT order by HC_ORDER desc"))
            {
                while (dr.Read())
                {
                    list.Add(Generrate(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// 根据指定的新闻元素标识查询对象
        /// </summary>
        /// <param name="groupId">为NULL时表示查询根元素下的内容</param>
        /// <returns></returns>
        public List<ContentDefine> FindByGroupId(string groupId)
        {
            List<ContentDefine> list = new List<ContentDefine>();
            // A null groupId is sent as an empty string, so it matches only rows whose HC_GROUPID
            // holds that same value.
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMECONTENT where HC_GROUPID={0} order by HC_ORDER desc", groupId ?? ""))
            {
                while (dr.Read())
                {
                    list.Add(Generrate(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// 根据指定的标题查询对象
        /// </summary>
        /// <param name="title">新闻标题，支持SQL模糊查询</param>
        /// <returns></returns>
        public List<ContentDefine> FindLikeTitle(string title)
        {
            List<ContentDefine> list = new List<ContentDefine>();
            // The title is tried three ways: as given, upper-cased and lower-cased, each wrapped
            // in % so it can match anywhere in HC_TITLE. For "News" the patterns are %News%,
            // %NEWS% and %news%.
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMECONTENT where HC_TITLE like {0} or HC_TITLE like {1} or HC_TITLE like {2} order by HC_ORDER desc",
                "%" + title + "%", "%" + title.ToUpper() + "%", "%" + title.ToLower() + "%"))
            {
                while (dr.Read())
                {
                    list.Add(Generrate(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// 根据指定的内容类型查询对象
        /// </summary>
        /// <param name="type">新闻为零</param>
        public List<ContentDefine> FindByContentType(ContentType type)
        {
            List<ContentDefine> list = new List<ContentDefine>();
            // The enum is passed as its int value, the same form CreatDict writes into HC_TYPE.
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMECONTENT where HC_TYPE={0} order by HC_ORDER desc", (int)type))
            {
                while (dr.Read())
                {
                    list.Add(Generrate(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// 插入新闻内容
        /// </summary>
        /// <returns>输出的标识</returns>
        public string Insert(ContentDefine content)
        {
            // CreatDict also hands this controller to FileContent, which the Inserting hook needs.
            // The blob it serializes is taken before the new id exists, but Generrate replaces the
            // id from HC_ID on every read.
            Dictionary<string, object> dict = CreatDict(content);
            // The id must be set before Inserting runs, because FileContent.Inserting stores its
            // bytes under this id.
            content.Id = GenerrateKey();
            content.Inserting(dict);
            dict["HC_ID"] = content.Id;
            Insert("SYS_HOMECONTENT", dict);
            return content.Id;
        }

        /// <summary>
        /// 更新新闻内容
        /// </summary>
        public void Update(ContentDefine content)
        {
            Dictionary<string, object> dict = CreatDict(content);
            // Updateing runs before the content row is written, so FileContent writes its changed
            // bytes to SYS_HOMEFILEDATA first.
            content.Updateing(dict);
            dict["\r"] = null;
            dict["HC_ID"] = content.Id;
            Update("SYS_HOMECONTENT", dict);
        }

        /// <summary>
        /// 删除新闻内容
        /// </summary>
        public void Delete(string id)
        {
            // The file row and the content row are removed by the same id; the first delete
            // removes nothing when no file row has this id.
            CacheManager.UpdateFileTime();
            // 删除文件
            ExecuteQuery("delete from SYS_HOMEFILEDATA  where HFD_ID={0}", id);
            ExecuteQuery("delete from SYS_HOMECONTENT  where HC_ID={0}", id);
        }

        internal byte[] FindFileById(string id)
        {
            // Returns the HFD_DATA value of the row with this id, cast to a byte array.
            return (byte[])ExecuteObject("select HFD_DATA from SYS_HOMEFILEDATA where HFD_ID={0}", id);
        }

        internal void InsertFile(string id, byte[] data)
        {
            ExecuteQuery("insert into SYS_HOMEFILEDATA (HFD_ID,HFD_DATA) values ({0},{1})", id, data);
        }

        internal void UpdateFile(string id, byte[] data)
        {
            // Like Delete, this calls CacheManager.UpdateFileTime before writing, which InsertFile
            // does not. Being an update, it changes data only if a row with this id already
            // exists.
            CacheManager.UpdateFileTime();
            ExecuteQuery("update SYS_HOMEFILEDATA set HFD_DATA={1} where HFD_ID={0}", id, data);
        }

        /// <summary>
        /// HC_INFO carries the whole object, so Description, NewTime, NewEntry, IsShow, IsTop and
        /// every subclass field are saved only through this blob.
        /// </summary>
        private Dictionary<string, object> CreatDict(ContentDefine content)
        {
            if (content is ISetContentDefineControler)
                (content as ISetContentDefineControler).SetContentDefineControler(this);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["HC_TITLE"] = content.Title;
            dict["HC_ORDER"] = content.Order;
            dict["HC_GROUPID"] = content.ContentGroupId;
            dict["HC_TYPE"] = (int)content.ContentType;
            dict["HC_INFO"] = Serializer.Serialize(content);
            return dict;

        }

        private ContentDefine Generrate(IDataReader dr)
        {
            object obj = DBNull.Value;
            // The blob is deserialized before the key is checked, so a row with a missing HC_ID is
            // still deserialized before the exception.
            ContentDefine result = (ContentDefine)(Serializer.Deserialize((byte[])dr["HC_INFO"]));
            // A DBNull HC_ID throws, so every returned item has an id.
            if ((obj = dr["HC_ID"]) is DBNull)
                throw new NullReferenceException("主键不能为空");
            result.Id = Convert.ToString(obj);
            if (result is ISetContentDefineControler)
                (result as ISetContentDefineControler).SetContentDefineControler(this);
            // These four column values replace what the blob held, so for Title, Order,
            // ContentGroupId and ContentType the columns decide.
            result.Title = ObjToString(dr["HC_TITLE"]);
            result.Order = ObjToString(dr["HC_ORDER"]);
            result.ContentGroupId = ObjToString(dr["HC_GROUPID"]);
            result.ContentType = (ContentType)ObjToInt(dr["HC_TYPE"]);
            return result;
        }
    }
}
