/*
 * Maps rows of the SYS_HOMEBLOCK table to BlockDefine objects and back, using the query and write
 * helpers inherited from ControlerBase. Every read passes each reader row through Generrate, and
 * every write starts from the column dictionary built by CreatDict, so both methods must name the
 * same columns. The block's content configuration is kept as one serialized value in HB_INFO:
 * Serializer writes it on insert and update, and it is read back and cast to BlockContentConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CaltaFen.Nep;
using System.Data.SqlClient;
using System.Web;

namespace CaltaFen.Portal.Home.Block
{
    public class BlockControler : ControlerBase
    {
        #region construct

        /// <summary>
        /// Internal, so only code inside this assembly can create the controller; the context goes
        /// straight to ControlerBase.
        /// </summary>
        internal BlockControler(IContext context) : base(context) { }

        #endregion
        #region summary
        public BlockDefine FindById(string id)
        {
            BlockDefine value = null;
            // Each row read overwrites value, so if several rows shared the id the last one in
            // HB_ORDER order would be returned; with no row the result is null.
            using (IDataReader rd = this.ExecuteReader("select * from SYS_HOMEBLOCK where HB_ID={0} order by HB_ORDER", id))
            {
                while (rd.Read())
                {
                    value = Generrate(rd);
                }
            }
            return value;
        }
        /// <summary>
        /// Returns an empty list, not null, when the home has no blocks; blocks come back sorted by
        /// HB_ORDER.
        /// </summary>
        public List<BlockDefine> FindByHomeId(string homeId)
        {
            List<BlockDefine> list = new List<BlockDefine>();
            using (IDataReader rd = this.ExecuteReader("select * from SYS_HOMEBLOCK where HB_HOMEID={0} order by HB_ORDER", homeId))
            {
                while (rd.Read())
                {
                    list.Add(Generrate(rd));
                }
            }
            return list;
        }
        /// <summary>
        /// Same as FindByHomeId but over every home, so blocks of different homes are mixed
        /// together in one HB_ORDER sequence.
        /// </summary>
        public List<BlockDefine> FindAll()
        {
            List<BlockDefine> list = new List<BlockDefine>();
            using (IDataReader rd = this.ExecuteReader("select * from SYS_HOMEBLOCK order by HB_ORDER"))
            {
                while (rd.Read())
                {
                    list.Add(Generrate(rd));
                }
            }
            return list;
        }
        public string Insert(BlockDefine content)
        {
            Dictionary<string, object> dc = CreatDict(content);
            // The key is generated after the dictionary is built and is written both onto the
            // caller's object and into the row, so the passed BlockDefine comes back carrying its
            // new Id and any Id it had before is discarded.
            content.Id = GenerrateKey();
            dc["HB_ID"] = content.Id;
            this.Insert("SYS_HOMEBLOCK", dc);
            return dc["HB_ID"] as string;
        }
        public void Update(BlockDefine content)
        {
            Dictionary<string, object> dc = CreatDict(content);
            dc["\r"] = null;
            dc["HB_ID"] = content.Id;
            this.Update("SYS_HOMEBLOCK", dc);
        }
        public void Delete(string id)
        {
            this.ExecuteQuery("delete from SYS_HOMEBLOCK  where HB_ID={0}", id);
        }
        #endregion
        #region private method
        /// <summary>
        /// Fills every mapped column except HB_ID, which Insert and Update add themselves. Height
        /// is stored as text using the current culture's ToString formatting, so 12.5 goes into
        /// HB_HEIGHT as "12.5" under an invariant-style culture.
        /// </summary>
        private static Dictionary<string, object> CreatDict(BlockDefine content)
        {
            Dictionary<string, object> dc = new Dictionary<string, object>();
            dc["HB_TITLE"] = content.Title;
            dc["HB_HOMEID"] = content.HomeId;
            dc["HB_CONTAINERID"] = content.ContainerId;
            dc["HB_BLOCKTEMPID"] = content.BlockTemplateId;
            dc["HB_CONTENTTEMPID"] = content.ContentTemplateId;
            dc["HB_ORDER"] = content.Order;
            dc["HB_TYPE"] = content.BlockType;
            dc["HB_HEIGHT"] = content.Height.ToString();
            // The whole ContentConfig object becomes one serialized value; Generrate reads it back
            // as a byte array and casts it to BlockContentConfig.
            dc["HB_INFO"] = Serializer.Serialize(content.ContentConfig);
            return dc;
        }
        private static BlockDefine Generrate(IDataReader dr)
        {
            BlockDefine value = new BlockDefine();
            value.Id = ControlerBase.ObjToString(dr["HB_ID"]);
            // A row with an empty key aborts the read with an exception, so one such row makes
            // FindByHomeId and FindAll fail instead of skipping it.
            if (string.IsNullOrEmpty(value.Id))
            {
                throw new NullReferenceException("主键不能为空");
            }
            value.Title = ControlerBase.ObjToString(dr["HB_TITLE"]);
            value.HomeId = ControlerBase.ObjToString(dr["HB_HOMEID"]);
            value.ContainerId = ControlerBase.ObjToString(dr["HB_CONTAINERID"]);
            value.BlockTemplateId = ControlerBase.ObjToString(dr["HB_BLOCKTEMPID"]);
            value.ContentTemplateId = ControlerBase.ObjToString(dr["HB_CONTENTTEMPID"]);
            value.Order = ControlerBase.ObjToString(dr["HB_ORDER"]);
            value.BlockType = ControlerBase.ObjToString(dr["HB_TYPE"]);
            // Reverses the ToString in CreatDict, turning the stored text back into a decimal.
            value.Height = ControlerBase.ObjToDecimal(dr["HB_HEIGHT"]);
            value.ContentConfig = (BlockContentConfig)Serializer.Deserialize((byte[])dr["HB_INFO"]);
            return value;
        }
        #endregion

    }
}
