/*
 * Manages data areas and the groups that organise them, mostly by passing calls straight to the
 * define, group and link DAOs built in the constructor. Area lifecycle is where the real work
 * happens. NewDataArea takes a code from GenerateNewCode and inserts or updates the record.
 * ActivateDataArea builds the area's tables before marking it active, while DeactivateDataArea and
 * DelDataAreaById drop them first. Physical table names are the area code, then '_' for physical
 * areas or '.' otherwise, then the table definition's code; the area manager's per-code settings
 * are kept alongside the define records on insert, update and delete.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.miletra.uds.parameter.framework.domain.module;
using com.miletra.uds.parameter.framework.module;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.Definitions
{
    public class DataAraeRuntimeManager : IDataAreaRuntimeManager
    {
        /// <summary>
        /// Reads and writes area definitions; the constructor also reuses this same object as the
        /// link DAO.
        /// </summary>
        private IDataAreaDefineDAO m_AreadDAO;
        private IDataAreaGroupDAO m_AreaGroupDAO;
        /// <summary>
        /// The same object as m_AreadDAO seen through the link interface; because it is set with
        /// 'as', it is null when that object does not implement IDataAreaGroupLinkDAO.
        /// </summary>
        private IDataAreaGroupLinkDAO m_LinkDao;
        /// <summary>
        /// Holds the per-code area settings (code and table space) that are kept in step with the
        /// define records.
        /// </summary>
        private IAreaManager _areaHelper;
        
        /// <summary>
        /// Read from AppUtils on every access rather than cached, so each call uses whatever
        /// context is current at that moment.
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        public DataAraeRuntimeManager()
        {
            m_AreadDAO = new DataAreaDefineLocalDAO(ParamType.FORMAL);
            m_AreaGroupDAO = new DataAreaGroupLocalDAO(ParamType.FORMAL);
            m_LinkDao = m_AreadDAO as IDataAreaGroupLinkDAO;

            _areaHelper = AreaManagerFactory.NewInstance();
        }

        public List<DataAreaGroup> GetRootGroup()
        {
            return m_AreaGroupDAO.GetRootDataAreaGroup();
        }

        public List<DataAreaDefine> GetAllUnGroupedDataAreas()
        {
            return m_AreadDAO.GetAllUnGroupedDataAreas();
        }

        public List<DataAreaGroup> GetAllGroup()
        {
            return m_AreaGroupDAO.GetAllDataAreaGroup();
        }

        public List<DataAreaGroup> GetChildGroup(int groupId)
        {
            return m_AreaGroupDAO.GetChildGroup(groupId);
        }

        public void ExchangeGroup(int groupId1, int groupId2)
        {
            m_AreaGroupDAO.ExchangeDataAreaGroup(groupId1, groupId2);
        }

        public DataAreaGroup QueryGroupById(int groupId)
        {
            return m_AreaGroupDAO.GetDataAreaGroup(groupId);
        }

        public List<DataAreaGroup> QueryGroupByTitle(string title)
        {
            return m_AreaGroupDAO.GetDataAreaGroupByTitle(title);
        }

        public List<DataAreaGroup> QueryChildGroupByTitle(string title, int pid)
        {
            return m_AreaGroupDAO.QueryChildGroupByTitle(title, pid);
        }

        public int InsertGroup(DataAreaGroup group)
        {
            return m_AreaGroupDAO.InsertDataAreaGroup(group);
        }

        public void UpdateGroup(DataAreaGroup group)
        {
            m_AreaGroupDAO.UpdateDataAreaGroup(group);
        }

        public void DelGroup(int groupId)
        {
            // The group record is removed first, then every link from areas to this group, so no
            // area keeps pointing at the deleted group.
            m_AreaGroupDAO.DelDataAreaGroup(groupId);
            //删除关联数据表
            (m_AreadDAO as IDataAreaGroupLinkDAO).RemoveAllLinkByGroupId(groupId);
        }

        public DataAreaDefine NewDataArea(DataAreaProperty dataAreaProperty)
        {
            // The next free code is chosen first; if a record with that code already exists it is
            // reused rather than duplicated.
            string newCode = GenerateNewCode(dataAreaProperty);

            DataAreaDefine areaDef = m_AreadDAO.GetDataAreaByCode(newCode);
            // isInsert is fixed here and decides both the defaults set below and whether the
            // record is inserted or updated.
            bool isInsert = areaDef == null;
            if (isInsert)
            {
                areaDef = new DataAreaDefine();
                //默认物理空间
                areaDef.AreaType = DataAreaType.PHYSICS;
                areaDef.Code = newCode;
                areaDef.IsTemporary = (dataAreaProperty == DataAreaProperty.Temporary) ? true : false;
            }
            areaDef.Description = "自动生成分区";
            areaDef.KeepSynchronized = false;
            areaDef.Title = "自动生成分区";
            // New records are inserted. An existing temporary record is rewritten with the new
            // title and description. An existing non-temporary record changes only on the returned
            // object and nothing is saved.
            if (isInsert)
            {
                InsertDataArea(areaDef);
            }else if (areaDef.IsTemporary) 
            {
                UpdateDataArea(areaDef);
            }
            return areaDef;
        }

        /// <summary>
        /// Codes are one letter and one digit, derived from the DAO's current maximum for the
        /// property. With no maximum, All starts at Z0, Temporary at Y0 and anything else at A0.
        /// After a 9, All throws; Temporary wraps within its own letter (Y9 gives Y0); other
        /// properties move to the next letter (B9 gives C0) until X9, which throws.
        /// </summary>
        public string GenerateNewCode(DataAreaProperty dataAreaProperty)
        {
            string maxCode = m_AreadDAO.GetMaxCode(dataAreaProperty);
            if (String.IsNullOrEmpty(maxCode))
            {
                switch (dataAreaProperty)
                {
                    case DataAreaProperty.All:
                        return "Z0";
                    case DataAreaProperty.Temporary:
                        return "Y0";
                    default:
                        return "A0";
                }
            }

            if (maxCode.EndsWith("9"))
            {
                switch (dataAreaProperty)
                {
                    case DataAreaProperty.All:
                        throw new Exception("out of range");
                    case DataAreaProperty.Temporary:
                        return maxCode[0] + "0";
                    default:
                        if (maxCode.StartsWith("X"))
                        {
                            throw new Exception("out of range");//超出最大上限
                        }
                        return (char)(maxCode[0] + 1) + "0";
                }
            }
            else
            {

                // A digit below 9 is bumped in place; a non-digit second character moves to the
                // next letter instead, so AB gives B0.
                if (Char.IsDigit(maxCode[1]))
                {
                    // char plus string concatenates, so 'A' followed by 3+1 yields "A4".
                    return maxCode[0] + (int.Parse(maxCode[1].ToString()) + 1).ToString();
                }
                else
                {
                    return (char)(maxCode[0] + 1) + "0";
                }
            }
        }

        /// <summary>
        /// Makes sure an area setting exists for the code before the record is written; an existing
        /// setting is left untouched. The insert runs as a step of the current context, and the id
        /// the DAO returns is passed back.
        /// </summary>
        public int InsertDataArea(DataAreaDefine dataAreaDefine)
        {
            if (_areaHelper.GetAreaSetting(dataAreaDefine.Code) == null)
            {
                _areaHelper.InsertArea(new AreaSetting
                {
                    Code = dataAreaDefine.Code,
                    TableSpace = dataAreaDefine.TableSpace,
                    User = null
                });
            }

            int id = Context.ForStepByStep().DoStep(e =>
            {
                return m_AreadDAO.InsertDataArea(dataAreaDefine);
            });

            return id;
        }

        /// <summary>
        /// Unlike InsertDataArea, an existing setting is overwritten with the define's current
        /// table space, and the DAO update is not wrapped in a context step.
        /// </summary>
        public void UpdateDataArea(DataAreaDefine dataAreaDefine)
        {
            if (_areaHelper.GetAreaSetting(dataAreaDefine.Code) == null)
            {
                _areaHelper.InsertArea(new AreaSetting
                {
                    Code = dataAreaDefine.Code,
                    TableSpace = dataAreaDefine.TableSpace,
                    User = null
                });
            }
            else
            {
                _areaHelper.UpdateArea(new AreaSetting
                {
                    Code = dataAreaDefine.Code,
                    TableSpace = dataAreaDefine.TableSpace,
                    User = null
                });
            }
            
            m_AreadDAO.UpdateDataArea(dataAreaDefine);
        }

        /// <summary>
        /// The record is read first because ClearArea needs its code and area type to name the
        /// tables. Tables are dropped first, then the area setting, the define record and finally
        /// its group links are deleted.
        /// </summary>
        public void DelDataAreaById(int id)
        {
            DataAreaDefine dataAreaDefine = QueryDataAreaById(id);
            //清除表
            ClearArea(dataAreaDefine);
            _areaHelper.DeleteArea(new AreaSetting
            {
                Code = dataAreaDefine.Code,
                TableSpace = dataAreaDefine.TableSpace,
                User = null
            })
            ;
            m_AreadDAO.DelDataAreaById(id);
            // 删除关联的数据表
            ((IDataAreaGroupLinkDAO)m_AreadDAO).RemoveAllLinkByAreaId(id);
        }

        /// <summary>
        /// An unknown code is ignored silently instead of raising.
        /// </summary>
        public void DelDataAreaByCode(string code)
        {
            DataAreaDefine dataAreaDefine = QueryDataAreaByCode(code);
            if (dataAreaDefine == null)
            {
                return;
            }
            DelDataAreaById(dataAreaDefine.ID);
        }

        public void ExchangeDataArea(int id1, int id2)
        {
            m_AreadDAO.ExchangeDataArea(id1, id2);
        }

        public List<DataAreaDefine> GetChildAreasByGroup(int groupId)
        {
            // Returns only the areas linked directly to this group.
            return m_LinkDao.GetAllDataAreasByGroup(groupId);
        }

        /// <summary>
        /// With isRecursive, the areas of every descendant group are collected depth-first, each
        /// child subtree's areas placed before the group's own. Example: group 1 with child group 2
        /// yields 2's areas, then 1's. There is no de-duplication, so an area linked to several
        /// groups in the subtree appears once per link.
        /// </summary>
        public List<DataAreaDefine> GetChildAreasByGroup(int groupId, bool isRecursive)
        {
            List<DataAreaDefine> result = new List<DataAreaDefine>();
            GetChildAreasByGroupSub(groupId, isRecursive, ref result);
            return result;
        }

        private void GetChildAreasByGroupSub(int groupId, bool isRecursive, ref List<DataAreaDefine> result)
        {

            if (isRecursive)
            {
                foreach (DataAreaGroup childgrp in GetChildGroup(groupId))
                {
                    GetChildAreasByGroupSub(childgrp.ID, true, ref result);
                }
            }
            foreach (DataAreaDefine dataArea in GetChildAreasByGroup(groupId))
            {
                result.Add(dataArea);
            }
        }

        public List<DataAreaDefine> QueryDataAreaByTitle(string title)
        {
            return m_AreadDAO.GetDataAreaByTitle(title);
        }
        public List<DataAreaDefine> QueryDataAreaInGroupByTitle(string title,int id)
        {
            return m_AreadDAO.GetDataAreaByTitle(title, id);
        }

        public DataAreaDefine QueryDataAreaById(int id)
        {
            return m_AreadDAO.GetDataAreaById(id);
        }

        public void AddAreaToGroup(int areaId, int groupId)
        {
            m_LinkDao.AddDataAreaToGroup(areaId, groupId);
        }

        public void RemoveAreaFormGroup(int areaId, int groupId)
        {
            m_LinkDao.RemoveDataAreaFromGroup(areaId, groupId);
        }

        public void RemoveAllLinkByArea(int areaId)
        {
            m_LinkDao.RemoveAllLinkByAreaId(areaId);
        }

        public void RemoveAllLinkByGroup(int groupId)
        {
            m_LinkDao.RemoveAllLinkByGroupId(groupId);
        }

        public List<int> GetAllLinkGroupIdByAreaId(int areaId)
        {
            return m_LinkDao.GetAllGroupIDsByDataAreaId(areaId);
        }

        /// <summary>
        /// Makes one group lookup per linked id, in the order the DAO returns the ids.
        /// </summary>
        public List<DataAreaGroup> GetAllLinkGroupByAreaId(int areaId)
        {
            List<DataAreaGroup> result = new List<DataAreaGroup>();
            foreach (int groupid in GetAllLinkGroupIdByAreaId(areaId))
            {
                result.Add(QueryGroupById(groupid));
            }
            return result;
        }

        /// <summary>
        /// Already active areas are left alone. Tables are built first; if InitArea throws, the
        /// area is neither marked active nor saved.
        /// </summary>
        public void ActivateDataArea(DataAreaDefine dataArea)
        {
            if (dataArea.Active)
            {
                return;
            }

            InitArea(dataArea);

            dataArea.InteralSetActive(true);

            m_AreadDAO.UpdateDataArea(dataArea); 
        }

        /// <summary>
        /// Inside one context step, drops every table named by the prefix plus a table definition's
        /// code that currently exists. Example: a physical area A1 with table code T drops A1_T;
        /// any other area type gives A1.T.
        /// </summary>
        private void ClearArea(DataAreaDefine area)
        {
            IDataDefinitionsRuntimeController defcontroller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            ICollection<TableDefine> tables = defcontroller.GetAllTableDefine();
            string tablePre = area.Code + (area.AreaType == DataAreaType.PHYSICS ? "_" : ".");
            IDao dao = Context.Dao;

            Context.ForStepByStep().DoStep(e =>
                {
                    string tableName;
                    foreach (TableDefine tabledef in tables)
                    {
                        tableName = tablePre + tabledef.Code;
                        if (dao.ExistsTable(tableName))
                        {
                            dao.ExecuteNonQuery("drop table " + tableName);
                        }
                    }
                });
        }

        /// <summary>
        /// Temporary areas get empty copies of every table directly, with any old rows cleared.
        /// Other areas are filled by publishing parameters to this area only, without parameter
        /// sync. A non-zero job result code raises an exception carrying the publisher's error and
        /// warning text.
        /// </summary>
        private void InitArea(DataAreaDefine area)
        {
            if (area.IsTemporary)
            {
                InitAllTable(area, true);//初始化所有表
                return;
            }

            IParameterPublish parameterPublish = DataDefinitionsManagerFactory.NewPublisher();
            parameterPublish.PublisAssignedAreaOnly = true;
            parameterPublish.NoSyncParameter = true;
            if (JobStateManager.GetJobState(parameterPublish.PublishParameterToDataArea(area)).ResultCode != 0)
            {
                throw new Exception(parameterPublish.GetPublishErrorAndWarningMessage());
            }
        }

        /// <summary>
        /// 初始化所有表
        /// </summary>
        public void InitAllTable(DataAreaDefine area, bool clearData)
        {
            IDataDefinitionsRuntimeController defcontroller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            ICollection<TableDefine> tables = defcontroller.GetAllTableDefine();
            string tablePre = area.Code + (area.AreaType == DataAreaType.PHYSICS ? "_" : ".");
            IDao dao = Context.Dao;

            //清除其中可能存在的数据
            HashSet<string> createdTables = new HashSet<string>();
            string tableName;
            // Existing tables are emptied when clearData is set; missing ones are created with the
            // source table's columns and no rows.
            foreach (TableDefine tabledef in tables)
            {
                tableName = tablePre + tabledef.Code;
                if (dao.ExistsTable(tableName))
                {
                    if (clearData)
                    {
                        dao.ExecuteNonQuery("truncate table " + tableName);
                    }
                }
                else
                {
                    dao.ExecuteNonQuery(" create table " + tableName + " as select * from " + tabledef.Code + " where 1=0 ");
                    // Only tables created in this pass are recorded, which is what limits the key
                    // step below to them.
                    createdTables.Add(tableName);
                }
            }

            // Keys are added only to the tables created above.
            if (createdTables.Count > 0) //如果已经存在这样的表，则不再修改主键定义。（规定：临时表的主键不允许修改）
            {
                string sql = "alter table {0} add constraint {1} primary key ({2})";
                StringBuilder keys = new StringBuilder();
                string newTab;//新表名
                string KeyName;//主键名
                foreach (TableDefine tabledef in tables)
                {
                    // Tables whose definition has no business key fields are skipped as well.
                    if (tabledef.BizKeyFieldCount == 0 || !createdTables.Contains(tablePre + tabledef.Code))
                    {
                        continue;
                    }

                    keys.Length = 0;

                    newTab = tablePre + tabledef.Code;
                    // Example: area A1 and table ORDERS give the constraint name A1_PK_ORDERS;
                    // longer names are cut to their first 30 characters.
                    KeyName = area.Code + "_PK_" + tabledef.Code;
                    if (KeyName.Length > 30)
                    {
                        KeyName = KeyName.Substring(0, 30);
                    }
                    // Field ids are resolved to column names through the runtime controller and
                    // joined with commas. The Length -= 1 below removes the trailing comma, so key
                    // fields ID and LINE give 'ID,LINE'.
                    foreach (int fieldid in tabledef.BizKeyFieldsID)
                    {
                        FieldDefine fdef = defcontroller.QueryFieldDefine(fieldid);
                        keys.Append(fdef.FieldName).Append(",");
                    }
                    keys.Length -= 1;

                    // A failure adding one key is ignored, and the loop carries on with the next
                    // table.
                    try
                    {
                        dao.ExecuteNonQuery(String.Format(sql, newTab, KeyName, keys.ToString()));
                    }
                    catch
                    {
                    }
                }
            }

        }

        /// <summary>
        /// In one context step, enables or disables the primary key on every area table whose
        /// definition has business key fields; the disable form also cascades. Table existence is
        /// not checked, and an error on one table is ignored so the rest are still processed.
        /// </summary>
        public void SetAllTableKeyEnable(DataAreaDefine area, bool enable)
        {
            string sqlFormat = enable ? "ALTER TABLE {0} ENABLE PRIMARY KEY" : "ALTER TABLE {0} DISABLE PRIMARY KEY CASCADE";
            IDataDefinitionsRuntimeController defcontroller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            ICollection<TableDefine> tables = defcontroller.GetAllTableDefine();
            string tablePre = area.Code + (area.AreaType == DataAreaType.PHYSICS ? "_" : ".");
            IDao dao = Context.Dao;

            Context.ForStepByStep().DoStep(e =>
                {
                    string tableName;
                    foreach (TableDefine tabledef in tables)
                    {
                        if (tabledef.BizKeyFieldCount == 0)
                        {
                            continue;
                        }

                        tableName = tablePre + tabledef.Code;

                        try
                        {
                            dao.ExecuteNonQuery(String.Format(sqlFormat, tableName));
                        }
                        catch
                        {

                        }

                    }
                });
        }

        /// <summary>
        /// Mirror of ActivateDataArea. Inactive areas are left alone; otherwise the tables are
        /// dropped before the flag is cleared and saved.
        /// </summary>
        public void DeactivateDataArea(CaltaFen.ROL.Definitions.DataAreaDefine dataArea)
        {
            if (dataArea.Active == false)
            {
                return;
            }

            ClearArea(dataArea);
            dataArea.InteralSetActive(false);
            m_AreadDAO.UpdateDataArea(dataArea);
        }

        public DataAreaDefine QueryDataAreaByCode(string dataAreaCode)
        {
            return m_AreadDAO.GetDataAreaByCode(dataAreaCode);
        }

        /// <summary>
        /// Keeps only areas that are active, not temporary and not system areas.
        /// </summary>
        public List<DataAreaDefine> GetAllActiveDataAreas()
        {
            List<DataAreaDefine> re = new List<DataAreaDefine>();
            foreach (DataAreaDefine d in m_AreadDAO.GetAllDataArea())
            {
                if (d.Active && (!d.IsTemporary) && (!d.IsSys))        //系统表除外
                {
                    re.Add(d);
                }
            }

            return re;
        }

        public List<DataAreaDefine> GetAllDataAreas()
        {
            return m_AreadDAO.GetAllDataArea();
        }
        /// <summary>
        /// 获取所有表空间
        /// </summary>
        public List<string> GetAllTableSpace()
        {
            IDao dao = Context.Dao;
            // The user id is pasted into the SQL text, so its single quotes are doubled; a null
            // user id becomes an empty string.
            string userId = (dao.UserId ?? String.Empty).Replace("'", "''");
            String sql = "select default_tablespace from dba_users t where Upper(t.username) = Upper('" + userId + "') ";
            List<string> reuslist = new List<string>();
            try
            {
                object rs = dao.ExecuteScalar(sql);
                // A null or empty result leaves defaultSpace empty, so the filter below then
                // excludes only rows with an empty name.
                string defaultSpace = (rs == null || String.IsNullOrEmpty(rs.ToString())) ? "" : rs.ToString();


                // Lists the distinct table spaces holding segments owned by this user, read from
                // the system dictionary tables.
                sql = "Select Distinct  t.name  As TableSpaceName, u.user# As UserID, u.name  As UserName, t.ts#   As TableSpaceID From sys.seg$ a, sys.user$ u, sys.ts$ t where a.user# = u.user# And   a.ts#   = t.ts# And   Upper(u.name) = Upper('" + userId + "')";
                using (IDaReader reader = dao.ExecuteReader(sql))
                {

                    while (reader.Read())
                    {
                        // The default table space is left out; the comparison ignores case.
                        if (!reader.GetString(0).Equals(defaultSpace, StringComparison.OrdinalIgnoreCase))
                        {
                            reuslist.Add(reader.GetString(0));
                        }
                    }
                }
            }
            catch
            {

            }
            // Any failure while querying returns whatever was collected so far, possibly an empty
            // list.
            return reuslist;
        }
    }

}
