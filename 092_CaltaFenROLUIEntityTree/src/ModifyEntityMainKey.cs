/*
 * Renames a unit's main code across the database and resets cached definition controllers. A main
 * code is the unit code plus one trailing report-type character. ModifyZdmBatch splits
 * comma-separated lists of such codes into old/new pairs and hands each pair to ModifyZdm.
 * ModifyZdm then rewrites, in order, the unit table, the unit columns of each task's entity and
 * form tables, permission rows, user accounts, check records, data-state records and workflow
 * settings. Each step builds UPDATE statements using the dialect's parameter token from
 * GetParamPre and runs them through the context's DAO. Public methods return failures in a
 * ReturnObject and do not throw them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Nep;
using System.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep.Extensions;
using System.Web;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Nep.Mapper.Attributes;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// Holds no fields; every method works only through the IContext it is given and the definition
    /// factories, so one instance can serve any number of calls.
    /// </summary>
    public class ModifyEntityBizKey
    {
        /// <summary>
        /// 手动重置缓存
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public ReturnObject ResetCacheManual(IContext context)
        {
            // HasErr starts false and is set only by the catch, so callers read errors from the
            // result instead of catching exceptions.
            ReturnObject ret = new ReturnObject() { HasErr = false };
            try
            {
                // Log reads the client address from HttpContext.Current; if that fails, the catch
                // turns it into an error result before any cache is reset.
                Log("手动重置缓存", null);

                IContext rc = context;
                // Authority data is reset first, then this context's data-access cache, then the
                // data, view, formula and print-template run-time controllers; an exception at any
                // step leaves the later ones not reset.
                ROLAuthorityIntegration.ReSetInstance();
                DefaultDataAccessProvider.ResetInstanceCache(rc);
                DataDefinitionsManagerFactory.NewInstance().ResetRunTimeController();
                ViewDefinitionsManagerFactory.NewInstance().ReleaseRunController();
                FormulaDefinitionsManagerFactory.NewInstance().ReleaseRunController();
                PrintTempletManagerFactory.NewInstance().ResetRunTimeController();
            }
            catch (Exception ex)
            {
                ret.HasErr = true;
                ret.ErrMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 变更单位的主代码
        /// </summary>
        /// <param name="oldZdms"></param>
        /// <param name="newZdms"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public ReturnObject ModifyZdmBatch(string oldZdms, string newZdms, IContext context)
        {
            ReturnObject ret = new ReturnObject() { HasErr = false };
            // A null or empty list on either side means there is nothing to do, and the method
            // returns success with no changes.
            if (string.IsNullOrEmpty(oldZdms) || string.IsNullOrEmpty(newZdms))
            {
                return ret;
            }

            try
            {
                // Entries are paired by position: the i-th old code becomes the i-th new code, so
                // both lists must have the same count.
                string[] arrOld = oldZdms.Split(',');
                string[] arrNew = newZdms.Split(',');

                if (arrOld.Length != arrNew.Length)
                {
                    // Thrown inside the try, so a count mismatch becomes a logged error result
                    // before any code is changed.
                    throw new Exception("新旧主代码数量不相等");
                }

                StringBuilder result = new StringBuilder("变更主代码出错：");
                for (int i = 0; i < arrOld.Length; i++)
                {
                    string zdm = arrOld[i];
                    // The last character is the report type and the rest is the unit code: "1234a"
                    // gives code "1234" and type "a". An empty entry, such as one left by a
                    // trailing comma, throws on this index. That ends the batch in the outer
                    // catch, after earlier pairs have already been applied.
                    string curBblx = zdm[zdm.Length - 1].ToString();
                    zdm = zdm.Substring(0, zdm.Length - 1);

                    string zdmNew = arrNew[i];
                    string newBblx = zdmNew[zdmNew.Length - 1].ToString();
                    zdmNew = zdmNew.Substring(0, zdmNew.Length - 1);

                    // A failed pair does not stop the loop; its message is appended and the later
                    // pairs are still processed.
                    ReturnObject retTmp = ModifyZdm(zdm, curBblx, zdmNew, newBblx, context);
                    if (retTmp.HasErr)
                    {
                        result.AppendFormat("从“{0}”变更为“{1}”时出错：{2}", zdm + curBblx, zdmNew + newBblx, retTmp.ErrMessage);
                        ret.HasErr = true;
                    }
                }

                if (ret.HasErr)
                {
                    // The message is set only when some pair failed, and it then carries every
                    // failure after the common prefix.
                    ret.ErrMessage = result.ToString();
                }
            }
            catch (Exception ex)
            {
                WriteErrorLog("修改单位主代码", ex.Message + "\nStack Track:\n" + ex.StackTrace, context);
                ret.HasErr = true;
                ret.ErrMessage = ex.Message;
            }
            return ret;
        }

        public ReturnObject ModifyZdm(string curdm, string curBBlx, string newDm, string newBBlx, IContext context)
        {
            // Rows are matched on the combined code, e.g. "1234" and "a" give "1234a"; only the
            // user step strips the last character again.
            string curZdm = curdm + curBBlx;
            ReturnObject ret = new ReturnObject() { HasErr = false };
            try
            {
                Log(string.Format("原主代码-“{0}”，新代码-“{1}”，新报表类型-“{2}”", curZdm, newDm, newBBlx), "变更主代码");

                // Without a DW table definition nothing is changed and the result still reports
                // success.
                TableDefine dwTable = DataCtrl.QueryTableDefineByCode("DW");
                if (dwTable == null)
                {
                    return ret;
                }

                // Steps run one after another and this method does no rollback. If a step throws,
                // the steps after it are skipped, the earlier updates stay applied, and the error
                // is returned. The user step swallows its own errors, so it never ends the
                // sequence.
                UpdateDwZdmOfDw(context, curZdm, newDm, newBBlx);
                UpdateDwZdmOfTask(context, curZdm, newDm, newBBlx);
                UpdateDwzdmOfAuth(context, curZdm, newDm, newBBlx, dwTable.ID.ToString());
                UpdateDwzdmOfUser(context, curZdm, newDm, newBBlx);
                UpdateDwZdmOfCheck(context, curZdm, newDm, newBBlx);
                UpdateDwZdmOfDataState(context, curZdm, newDm, newBBlx);
                UpdateDwZdmOfWorkFlow(context, curZdm, newDm, newBBlx);
            }
            catch (Exception ex)
            {
                WriteErrorLog("修改单位主代码", ex.Message + "\nStack Track:\n" + ex.StackTrace, context);
                ret.HasErr = true;
                ret.ErrMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// Returns the DAO's parameter token, which every SQL text here puts before parameter names
        /// so the statements bind on the active database dialect.
        /// </summary>
        internal static string GetParamPre(IContext context)
        {
            return context.Dao.DatabaseParameterToken;
        }

        private void UpdateDwzdmOfAuth(IContext context, string curZdm, string newDm, string newBBlx, string entityTableId)
        {
            string paraPre = GetParamPre(context);
            // Only permission rows whose resource type is the DW table's ID are changed; that ID
            // is formatted into the SQL text while both codes are bound as parameters.
            string sqlAuthUpdate = string.Format("update sys_controldata_s set resourcekey ={1}newdwzdm where resourcekey = {1}olddwzdm and resourcetypekey = '{0}'", entityTableId, paraPre);

            IDao dao = context.Dao;
            List<IDaParameter> paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };

            dao.ExecuteNonQuery(sqlAuthUpdate, paraList.ToArray());
        }

        private void UpdateDwzdmOfUser(IContext context, string curZdm, string newDm, string newBBlx)
        {
            string paraPre = GetParamPre(context);
            // User accounts are matched on the code without its report-type character. The code
            // column gets the new code, its lowercase column the code in lowercase (as UserDao
            // stores and finds it), and the password is set to the encrypted new code.
            string sqlAuthUpdate = string.Format("update sys_users set ucode ={0}newdwdm, ucode_small={0}newdwdm1, upassword={0}upassword where ucode={0}olddwdm", paraPre);
            IDao dao = context.Dao;
            // Any failure here is swallowed, so a user-account problem never marks the rename as
            // failed; if the first update throws, the link-table update below is skipped as well.
            try
            {
                List<IDaParameter> paraList = new List<IDaParameter>() 
                {
                    dao.CreateParameter("newdwdm", DbType.String, newDm),
                    dao.CreateParameter("newdwdm1", DbType.String, newDm.ToLower()),
                    dao.CreateParameter("upassword", DbType.String, PassWordEncrypt.DesEncryptMethod(newDm)),
                    dao.CreateParameter("olddwdm", DbType.String, curZdm.Substring(0, curZdm.Length - 1))
                };

                dao.ExecuteNonQuery(sqlAuthUpdate, paraList.ToArray());

                // The user-entity link stores the full main code with its report type, unlike the
                // user table, so it is matched on curZdm unchanged.
                sqlAuthUpdate = string.Format("update sys_userentitylink set uelekey = {0}newdwdm where uelekey = {0}olddwdm", paraPre);
                // Clear is needed because the same parameter names are reused with different
                // values.
                paraList.Clear();
                paraList.Add(dao.CreateParameter("newdwdm", DbType.String, newDm + newBBlx));
                paraList.Add(dao.CreateParameter("olddwdm", DbType.String, curZdm));
                dao.ExecuteNonQuery(sqlAuthUpdate, paraList.ToArray());
            }
            catch
            {
            }
        }

        private void UpdateDwZdmOfDw(IContext context, string curZdm, string newDm, string newBBlx)
        {
            string paraPre = GetParamPre(context);
            // Rewrites the unit row itself: renaming "1234a" to code "5678" with type "b" sets
            // dwzdm to "5678b", dwdm to "5678" and dwlx to "b".
            string sqlUpdate = string.Format("update dw set dwzdm ={0}newdwzdm, dwdm ={0}dwdm, dwlx={0}dwlx" +
                                                  " where dwzdm={0}olddwzdm"
                                                    , paraPre);

            IDao dao = context.Dao;
            List<IDaParameter> paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("dwdm", DbType.String, newDm),
                dao.CreateParameter("dwlx", DbType.String, newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());

            //更新上级单位的主代码
            sqlUpdate = string.Format("update dw set sjdw ={0}newdwzdm where sjdw={0}olddwzdm", paraPre);

            // The list is rebuilt because the parent-column statement binds only the two main-code
            // parameters.
            paraList.Clear();
            paraList.Add(dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx));
            paraList.Add(dao.CreateParameter("olddwzdm", DbType.String, curZdm));
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());
        }

        private void UpdateDwZdmOfTask(IContext context, string curZdm, string newDm, string newBBlx)
        {
            string dwzdmN, dwlxN, dwdmN, pidN;
            dwzdmN = dwdmN = dwlxN = pidN = null;
            List<IDaParameter> paraList = new List<IDaParameter>();

            IDao dao = context.Dao;
            paraList.Add(dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx));
            paraList.Add(dao.CreateParameter("dwdm", DbType.String, newDm));
            paraList.Add(dao.CreateParameter("dwlx", DbType.String, newBBlx));
            paraList.Add(dao.CreateParameter("olddwzdm", DbType.String, curZdm));

            IContext rc = context;

            // For each task, its own entity table is renamed first, then every table in the task's
            // forms that links to the unit through a business key.
            foreach (TaskDefine task in FormCtrl.GetAllTaskDefines())
            {
                // A task without a non-period entity table has nothing to rename and is skipped.
                TableDefine tableDefine = FindEntityTable(task, rc);
                //无主键表、DW表不处理
                if (tableDefine == null || tableDefine.Code.Equals("DW", StringComparison.OrdinalIgnoreCase) || tableDefine.BizKeyFieldsID.Length == 0)
                {
                    continue;
                }

                // Column names are reset for each task so a column found in one table is never
                // applied to another.
                pidN = dwdmN = dwlxN = dwzdmN = null;
                foreach (FieldDefine field in DataCtrl.GetAllFieldsInTable(tableDefine.ID))
                {
                    // The main-code column is found by its field code. The unit-code and type
                    // columns are found by a calculation that mentions DWDM or DWLX. DWDM is
                    // checked first, so a calculation naming both is taken as the unit-code
                    // column.
                    if (field.Code.Equals("DWZDM", StringComparison.OrdinalIgnoreCase))
                    {
                        dwzdmN = field.FieldName;
                    }
                    else if (!string.IsNullOrEmpty(field.Calculation))
                    {
                        if (field.Calculation.IndexOf("DWDM", StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            dwdmN = field.FieldName;
                        }
                        else if (field.Calculation.IndexOf("DWLX", StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            dwlxN = field.FieldName;
                        }
                    }
                }

                // The default entity view supplies the parent-pointer field, whose column also
                // holds main codes and is renamed in child rows.
                EntityViewDefine evd = ViewCtrl.GetDefaultEntityViewByTable(tableDefine.ID);
                if (evd.ParentPointerFieldID > 0)
                {
                    FieldDefine fd = DataCtrl.QueryFieldDefine(evd.ParentPointerFieldID);
                    pidN = fd == null ? null : fd.FieldName;
                }

                // The field at the end of the view's reference chain is what linked form tables
                // are matched against in GetBizField.
                FieldDefine fdDw = GetRefBizField(evd);
                // Tables without a DWZDM column are left alone, and so are their linked form
                // tables.
                if (!string.IsNullOrEmpty(dwzdmN))
                {
                    try
                    {
                        List<string> updateFields = new List<string>();
                        List<string> updateValues = new List<string>();
                        updateFields.Add(dwzdmN);
                        updateValues.Add(newDm + newBBlx);
                        if (!string.IsNullOrEmpty(dwdmN))
                        {
                            updateFields.Add(dwdmN);
                            updateValues.Add(newDm);
                        }
                        if (!string.IsNullOrEmpty(dwlxN))
                        {
                            updateFields.Add(dwlxN);
                            updateValues.Add(newBBlx);
                        }
                        // Matches rows whose main-code column holds the old code and sets each
                        // found column to the new full code, unit code or type.
                        ExecUpdateSql(context, tableDefine.TableName, updateFields.ToArray(), updateValues.ToArray(), new string[] { dwzdmN }, new string[] { curZdm });
                        if (!string.IsNullOrEmpty(pidN))
                        {
                            ExecUpdateSql(context, tableDefine.TableName, new string[] { pidN }, new string[] { newDm + newBBlx }, new string[] { pidN }, new string[] { curZdm });
                        }
                    }
                    catch
                    {
                        // A failure here skips this task's form tables and moves to the next task
                        // without reporting the error.
                        continue;
                    }

                    //引用单位字段的表
                    foreach (FormDefine formDefine in FormCtrl.QueryAllFormDefinesByTask(task.ID))
                    {
                        foreach (TableDefine docDefine in DataCtrl.QueryTableDefineByForm(formDefine.ID))
                        {
                            FieldDefine fdBiz = GetBizField(docDefine, fdDw);
                            // The entity table is excluded because it was updated above; every
                            // other linked table has its column set wherever it holds the old
                            // code.
                            if (fdBiz != null && docDefine != tableDefine)
                            {
                                ExecUpdateSql(context, docDefine.TableName, new string[] { fdBiz.FieldName }, new string[] { newDm + newBBlx }, new string[] { fdBiz.FieldName }, new string[] { curZdm });
                            }
                        }
                    }
                }
            }
        }

        private void UpdateDwZdmOfDataState(IContext context, string curZdm, string newDm, string newBBlx)
        {
            string paraPre = GetParamPre(context);
            // The three data-state tables key their rows by the full main code and get the same
            // pair of values, with a fresh parameter list for each statement.
            string sqlUpdate = string.Format("update sys_datastate set DS_ENTITYKEY ={0}newdwzdm where DS_ENTITYKEY = {0}olddwzdm", paraPre);

            IDao dao = context.Dao;
            List<IDaParameter> paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());

            sqlUpdate = string.Format("update sys_datastaterecord set DSR_ENTITYKEY ={0}newdwzdm where DSR_ENTITYKEY = {0}olddwzdm", paraPre);
            paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());

            sqlUpdate = string.Format("update sys_datastateinformation set DSI_ENTITYKEY ={0}newdwzdm where DSI_ENTITYKEY ={0}olddwzdm", paraPre);
            paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());

        }

        private void UpdateDwZdmOfCheck(IContext context, string curZdm, string newDm, string newBBlx)
        {
            string paraPre = GetParamPre(context);
            // Check details, states, entities, error info and error explanations are all keyed by
            // the full main code and updated in turn.
            string sqlUpdate = string.Format("update sys_check_detail set ENTITYKEY ={0}newdwzdm where ENTITYKEY = {0}olddwzdm", paraPre);

            IDao dao = context.Dao;
            List<IDaParameter> paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());

            sqlUpdate = string.Format("update sys_check_state set ENTITYKEY ={0}newdwzdm where ENTITYKEY = {0}olddwzdm", paraPre);
            paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());


            sqlUpdate = string.Format("update sys_check_entity set ENTITY_KEY ={0}newdwzdm where ENTITY_KEY = {0}olddwzdm", paraPre);
            paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());

            // Besides the key column, replace works on plain text, so every occurrence of the old
            // code inside DATAKEYINFO changes, including one that sits inside a longer string.
            sqlUpdate = string.Format("update sys_check_errorinfo set ENTITY_KEY ={0}newdwzdm, DATAKEYINFO = replace(DATAKEYINFO, {0}olddwzdm, {0}newdwzdm) where ENTITY_KEY = {0}olddwzdm", paraPre);
            paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());

            sqlUpdate = string.Format("update sys_check_errorexplain set ENTITY_KEY ={0}newdwzdm, DATAKEYINFO = replace(DATAKEYINFO, {0}olddwzdm, {0}newdwzdm) where ENTITY_KEY = {0}olddwzdm", paraPre);
            paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());

        }

        private void UpdateDwZdmOfWorkFlow(IContext context, string curZdm, string newDm, string newBBlx)
        {
            string paraPre = GetParamPre(context);
            // Only workflow parameters named 'unit' are changed, so other parameters that hold the
            // same value keep it.
            string sqlUpdate = string.Format("update sys_wf_parameter set pm_value ={0}newdwzdm where pm_value = {0}olddwzdm and pm_name='unit'", paraPre);

            IDao dao = context.Dao;
            List<IDaParameter> paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());

            // The per-unit task ID configuration is also keyed by the full main code.
            sqlUpdate = string.Format("update sys_taskidconfig_dw set dwzdm ={0}newdwzdm where dwzdm = {0}olddwzdm", paraPre);
            paraList = new List<IDaParameter>() 
            {
                dao.CreateParameter("newdwzdm", DbType.String, newDm + newBBlx),
                dao.CreateParameter("olddwzdm", DbType.String, curZdm)
            };
            dao.ExecuteNonQuery(sqlUpdate, paraList.ToArray());
        }

        /// <summary>
        /// 通用更新语句
        /// tableName=dw,datatable;
        /// updateFields=dwzdm,dwzd_id|dwmc,dw_dwmc;
        /// updateValues=1234a5,dw_id1234a5;
        /// whereFields=dwlx,dwsx;
        /// whereValues=v,y
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tableName"></param>
        /// <param name="updateFields"></param>
        /// <param name="updateValues"></param>
        /// <param name="whereFileds"></param>
        /// <param name="whereValues"></param>
        /// <returns></returns>
        private int ExecUpdateSql(IContext context, string tableName, string[] updateFields, string[] updateValues, string[] whereFileds, string[] whereValues)
        {
            // With no columns to set, no SQL runs and 0 is returned; otherwise the DAO's
            // affected-row count is returned.
            if (updateFields == null || updateFields.Length == 0)
            {
                return 0;
            }

            StringBuilder sqlUpdate = new StringBuilder();
            // Table and column names go into the SQL text directly, while every value is bound as
            // a string parameter.
            sqlUpdate.Append(" update ").Append(tableName).Append(" set ");

            IDao dao = context.Dao;
            string paraPre = GetParamPre(context);
            List<IDaParameter> paraList = new List<IDaParameter>();
            for (int i = 0; i < updateFields.Length; i++)
            {
                if (i > 0)
                {
                    sqlUpdate.Append(",");
                }
                sqlUpdate.AppendFormat(" {0}={1}{0} ", updateFields[i], paraPre);
                // Set parameters are named after their columns and read updateValues by the same
                // index, so it needs at least as many entries as updateFields.
                paraList.Add(dao.CreateParameter(updateFields[i], DbType.String, updateValues[i]));
            }
            // With an empty whereFileds array no where clause is written and the update covers
            // every row of the table.
            for (int i = 0; i < whereFileds.Length; i++)
            {
                if (i > 0)
                {
                    sqlUpdate.Append(" and ");
                }
                else
                {
                    if (i == 0)
                    {
                        sqlUpdate.Append(" where ");
                    }
                }
                // Where parameters get a trailing 1 so a column used in both parts binds twice
                // without a name clash. With token @, setting and matching DWZDM give
                // "DWZDM=@DWZDM" and "DWZDM=@DWZDM1".
                sqlUpdate.AppendFormat(" {0}={1}{0}1 ", whereFileds[i], paraPre);
                paraList.Add(dao.CreateParameter(whereFileds[i] + "1", DbType.String, whereValues[i]));
            }

            return dao.ExecuteNonQuery(sqlUpdate.ToString(), paraList.ToArray());
        }

        /// <summary>
        /// 获取表中与引用源相关联的业务关键字段
        /// </summary>
        /// <param name="tableDefine"></param>
        /// <param name="refBizField"></param>
        /// <returns></returns>
        private FieldDefine GetBizField(TableDefine tableDefine, FieldDefine refBizField)
        {
            // A table with no business key fields cannot be linked and yields null.
            if (tableDefine.BizKeyFieldCount < 1)
            {
                return null;
            }

            // 如果没有时期字段，业务关联是通过引用关联的。
            if (tableDefine.PeriodFieldID == 0)
            {
                // Without a period field, the caller's reference field itself is returned as the
                // linking field.
                return refBizField;
            }

            //如果有时期字段，业务关联是通过用户设置的业务关联字段关联的。
            foreach (int fieldId in tableDefine.BizKeyFieldsID)
            {
                // Each business key field's reference chain is followed until it reaches
                // refBizField or a field with no reference. The first key field whose chain
                // reaches it is returned: key A referring to B, and B to refBizField, returns A.
                FieldDefine fieldSrc = DataCtrl.QueryFieldDefine(fieldId);
                FieldDefine fieldTmp = fieldSrc;
                while (fieldTmp.ReferField > 0 && fieldTmp.ID != refBizField.ID)
                {
                    fieldTmp = DataCtrl.QueryFieldDefine(fieldTmp.ReferField);
                }

                if (fieldTmp.ID == refBizField.ID)
                {
                    return fieldSrc;
                }
            }

            return null;
        }

        /// <summary>
        /// 获取实体引用源，如果是视图一般是单位，如果是实体表一般是时期。
        /// </summary>
        /// <param name="entityView"></param>
        /// <returns></returns>
        private FieldDefine GetRefBizField(EntityViewDefine entityView)
        {
            // With more than one business key field the chain starts at the row-ID field,
            // otherwise at the first business key field.
            TableDefine table = DataCtrl.QueryTableDefine(entityView.TableID);

            FieldDefine fd = DataCtrl.QueryFieldDefine(table.BizKeyFieldCount > 1 ? table.RowIDFieldID : table.BizKeyFieldsID[0]);
            if (fd != null)
            {
                // The walk stops at the last field whose reference resolves, so the result is the
                // root field the view finally refers to, or null when the start field is not
                // found.
                while (fd.ReferField > 0 && DataCtrl.QueryFieldDefine(fd.ReferField) != null)
                {
                    fd = DataCtrl.QueryFieldDefine(fd.ReferField);
                }
            }

            return fd;
        }

        /// <summary>
        /// Returns the table of the last default master entity view that is not a period entity, or
        /// null if none qualifies: for master views [period table, unit table] the scan from the
        /// end returns the unit table.
        /// </summary>
        public TableDefine FindEntityTable(TaskDefine task, IContext rolContext)
        {
            List<EntityViewDefine> entityViews = new List<EntityViewDefine>();

            foreach (int entityId in task.MasterEntitiesID)
            {
                EntityViewDefine entityView = ViewCtrl.QueryEntityView(entityId);
                // Non-default views and IDs that do not resolve are dropped before the scan.
                if (entityView != null && entityView.IsDefault)
                {
                    entityViews.Add(entityView);
                }
            }
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            for (int i = entityViews.Count - 1; i >= 0; i--)
            {
                TableDefine table = DataCtrl.QueryTableDefine(entityViews[i].TableID);
                if (!simpleAccess.IsPeriodEntity(table.ID))
                {
                    return table;
                }
            }
            return null;
        }

        #region 实例
        /// <summary>
        /// Each controller property asks its factory again on every access and keeps nothing in
        /// this class, so calls made after ResetCacheManual go through the factories' current
        /// state.
        /// </summary>
        private IRunTimeViewController FormCtrl
        {
            get
            {
                return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            }
        }

        private IEntityViewRuntimeController ViewCtrl
        {
            get
            {
                return DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            }
        }

        private IDataDefinitionsRuntimeController DataCtrl
        {
            get
            {
                return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            }
        }
        private IDataAreaRuntimeManager DataAreaCtrl
        {
            get
            {
                return DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();
            }
        }
        #endregion

        private void Log(string des, string filter)
        {
            // The description is logged with the client host address from the current HTTP
            // request, under a fixed category and with user ID 0.
            LogInfo info = LogUtils.NewLogInfo(LogKind.Others, des, "登录主机：" + HttpContext.Current.Request.UserHostAddress, 0, "临时系统维护");
            AppUtils.LogOutsideTransaction<LogInfo>(info);
        }

        private void WriteErrorLog(string action, string message, IContext context)
        {
            // Exception entries carry the user ID taken from the ROL context and are written
            // through the context's out-of-transaction logging.
            context.LogOutsideTransaction<LogInfo>(
                LogUtils.NewLogInfo(LogKind.ExceptionHappen,
                action, message, CaltaFen.Nep.Context.GetRolContext(context).UserID, "实体管理"
                ));
        }
    }

    /// <summary>
    /// Upload model with no members of its own; over the inherited web file upload control it adds
    /// only the Model attribute.
    /// </summary>
    [ModelAttribute]
    public class BatchEditKeysUploadModel : CaltaFen.ROL.UI.Controls.WebFileUpload
    {

    }
    /// <summary>
    /// Implements IBatchEditKeysProvider with a single settable message text.
    /// </summary>
    public class BatchEditKeysProvider : IBatchEditKeysProvider
    {
        public string AlertMessage { get; set; }
    }
}
