namespace CaltaFen.ROL.Definitions
{
    using System;
    using System.Data;
    using System.Text;
    using System.Collections.Generic;
    using CaltaFen.Nep;
    using CaltaFen.Nep.DA;

    /// <summary>  
    /// RegionGroupLink 数据访问类。
    /// </summary>
    public class RegionGroupLinkDAO : IRegionGroupLinkDAO
    {
        private readonly ParamType _paramType;

        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }

        /// <summary>
        /// 获取关联表的名称
        /// </summary>
        private string GetLinkTableName()
        {
            return (_paramType == ParamType.DesignTime ? "DES_" : "") + "SYS_RegionGroupLink";
        }

        /// <summary>
        /// 获取数据区域定义表的名称
        /// </summary>
        private string GetDataRegionTableName()
        {
            return (_paramType == ParamType.DesignTime ? "DES_" : "") + "SYS_DataRegionDefine";
        }

        private string GetFormTableName()
        {
            return (_paramType == ParamType.DesignTime ? "DES_" : "") + "SYS_FormDefine";
        }

        private string GetGroupTableName()
        {
            return (_paramType == ParamType.DesignTime ? "DES_" : "") + "SYS_FloatRegionGroup";
        }

        /// <summary>  
        /// 构造函数
        /// </summary>  
        public RegionGroupLinkDAO(ParamType paramType)
        {
            this._paramType = paramType;
        }

        /// <summary>  
        /// 数据插入时拼接Sql字段子串
        /// </summary>  
        public string GetSqlInsertFieldString(bool isParam)
        {
            StringBuilder strb = new StringBuilder();
            string prefix = (isParam ? ":" : " ");
            strb.Append(prefix).Append("RGL_GroupID").Append(", ");
            strb.Append(prefix).Append("RGL_RegionID");
            return strb.ToString();
        }
        #region 相关操作

        /// <summary>  
        /// 将区域加入到浮动区域组中,若该区域在关联表中则不添加。
        /// </summary>  
        public void AddRegionToGroup(int regionId, int groupId)
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(" select count(*) from ").Append(GetLinkTableName());
            strb.Append(" where ");
            strb.AppendFormat("{0}=:{0}", "RGL_GroupID").Append(" and ");
            strb.AppendFormat("{0}=:{0}", "RGL_RegionID");

            IDao dao = Context.Dao;
            IDaParameter param1 = dao.CreateParameter("RGL_GroupID", DbType.Int32, groupId);
            IDaParameter param2 = dao.CreateParameter("RGL_RegionID", DbType.Int32, regionId);

            object countObj = dao.ExecuteScalar(strb.ToString(), param1, param2);
            int count = Convert.ToInt32(countObj);
            if (count > 0)
            {
                return;
            }

            strb = new StringBuilder();
            strb.Append(" insert into ").Append(GetLinkTableName());
            strb.Append("(").Append(GetSqlInsertFieldString(false)).Append(")");
            strb.Append(" values (");
            strb.Append(GetSqlInsertFieldString(true)).Append(")");

            IDaParameter param11 = dao.CreateParameter("RGL_GroupID", DbType.Int32, groupId);
            IDaParameter param12 = dao.CreateParameter("RGL_RegionID", DbType.Int32, regionId);
            dao.ExecuteNonQuery(strb.ToString(), param11, param12);
        }
        /// <summary>  
        /// 将数据区域移除出浮动区域组
        /// </summary>  
        public void RemoveRegionFromGroup(int regionId, int groupId)
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(" delete from ").Append(GetLinkTableName());
            strb.Append(" where ");
            strb.AppendFormat("{0}=:{0}", "RGL_GroupID").Append(" and ");
            strb.AppendFormat("{0}=:{0}", "RGL_RegionID");

            IDao dao = Context.Dao;
            IDaParameter param1 = dao.CreateParameter("RGL_GroupID", DbType.Int32, groupId);
            IDaParameter param2 = dao.CreateParameter("RGL_RegionID", DbType.Int32, regionId);

            dao.ExecuteNonQuery(strb.ToString(), param1, param2);
        }

        /// <summary>  
        /// 移除指定的浮动区域组中的所有数据区域
        /// </summary>  
        public void RemoveAllRegionInGroup(IList<int> groupIds)
        {
            foreach (int groupId in groupIds)
            {
                StringBuilder strb = new StringBuilder();
                strb.Append(" delete from ").Append(GetLinkTableName());
                strb.Append(" where ");
                strb.AppendFormat("{0}=:{0}", "RGL_GroupID");

                IDao dao = Context.Dao;
                IDaParameter param1 = dao.CreateParameter("RGL_GroupID", DbType.Int32, groupId);
                dao.ExecuteNonQuery(strb.ToString(), param1);
            }
        }

        /// <summary>  
        /// 获取指定浮动区域组中的数据区域列表
        /// </summary>  
        public IList<DataRegionDefine> GetRegionInGroup(int groupId)
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(" select ");
            strb.Append(DataRegionDaoHelper.GetSqlStrOfInsert(false, true, ""));
            strb.Append(" from ").Append(GetDataRegionTableName());
            strb.Append(" where ").Append("dr_regionKind").Append("!=0").Append(" and ");
            strb.Append("dr_id").Append(" in ");
            strb.Append("(");
            strb.Append(" select ").Append("RGL_RegionID").Append(" from ").Append(GetLinkTableName());
            strb.Append(" where ").AppendFormat("{0}=:{0}", "RGL_GroupID");
            strb.Append(")");

            IDao dao = Context.Dao;
            IDaParameter param1 = dao.CreateParameter("RGL_GroupID", DbType.Int32, groupId);


            List<DataRegionDefine> regionList = new List<DataRegionDefine>();
            using (IDaReader reader = dao.ExecuteReader(strb.ToString(), param1))
            {
                while (reader.Read())
                {
                    DataRegionDefine region = new DataRegionDefine();
                    DataRegionDaoHelper.DataReader2Field(reader, ref region);
                    regionList.Add(region);
                }
            }
            return regionList;
        }
        /// <summary>  
        /// 获取指定任务下不在任何浮动区域组中的数据区域列表
        /// </summary>
        public IList<DataRegionDefine> GetRegionNotInAnyGroupByTask(int taskId)
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(" select ");
            strb.Append(DataRegionDaoHelper.GetSqlStrOfInsert(false, true, ""));
            strb.Append(" from ").Append(GetDataRegionTableName());
            strb.Append(" where ").Append("dr_regionKind").Append("!=0").Append(" and ");
            strb.Append("dr_formId").Append(" in ");
            strb.Append("(").Append(" select ").Append("fm_id").Append(" from ").Append(GetFormTableName()).Append(" where ");
            strb.AppendFormat(" {0}=:{0}", "FM_TaskId");
            strb.Append(")").Append(" and ");
            strb.Append("dr_id").Append(" not in ");
            strb.Append("(");
            strb.Append(" select ").Append("RGL_RegionID").Append(" from ").Append(GetLinkTableName());
            strb.Append(") ");
            strb.Append("order by ").Append("dr_formId");

            IDao dao = Context.Dao;
            IDaParameter param1 = dao.CreateParameter("FM_TaskId", DbType.Int32, taskId);

            List<DataRegionDefine> regionList = new List<DataRegionDefine>();
            using (IDaReader reader = dao.ExecuteReader(strb.ToString(), param1))
            {
                while (reader.Read())
                {
                    DataRegionDefine region = new DataRegionDefine();
                    DataRegionDaoHelper.DataReader2Field(reader, ref region);
                    regionList.Add(region);
                }
            }
            return regionList;
        }

        /// <summary>  
        /// 根据数据区域Id获取其浮动区域组。
        /// </summary>
        public FloatRegionGroup GetFloatRegionGroupByRegionId(int regionId)
        {
            FloatRegionGroup group = null;
            StringBuilder strb = new StringBuilder();
            strb.Append(" select ");
            strb.Append(FloatRegionGroupDAO.GetSqlInsertFieldString(false, true));
            strb.Append(" from ").Append(GetGroupTableName()).Append(" where ");
            strb.Append("FRG_ID").Append(" in ");
            strb.Append("(");
            strb.Append(" select ").Append("RGL_GroupID").Append(" from ").Append(GetLinkTableName());
            strb.Append(" where ").AppendFormat("{0}=:{0}", "RGL_RegionID");
            strb.Append(")");

            IDao dao = Context.Dao;
            IDaParameter param1 = dao.CreateParameter("RGL_RegionID", DbType.Int32, regionId);

            using (IDaReader reader = dao.ExecuteReader(strb.ToString(), param1))
            {
                if (reader.Read())
                {
                    group = FloatRegionGroupDAO.GetDataFromReader(reader);
                }
            }
            return group;
        }

        #endregion
    }
}
