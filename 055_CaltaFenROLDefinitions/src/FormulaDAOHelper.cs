/*
 * Builds the column strings and parameter arrays used to write formula rows and formula scheme
 * rows. The field-string methods produce either a comma-separated column list, optionally
 * token-prefixed (type 1), or 'COLUMN=<token>COLUMN' assignments (type 0). The params methods
 * create one parameter per column under the same name. Column order in the strings matches the
 * order of the parameter arrays, and withID puts the ID column and parameter first in both, so a
 * string and an array built with the same flag line up.
 */
using System;
using System.Data;
using com.miletra.util;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
    public class FormulaDAOHelper
    {
        /// <summary>
        /// With type 1, each column is prefixed by the database's parameter token when isParam is
        /// set, otherwise by a space, so the same list serves as a column list or a values list.
        /// Type 0 ignores isParam and yields assignments for a SET clause. Any other type returns
        /// an empty string.
        /// </summary>
        public static string GetFormulaFieldString(int type, bool isParam, bool withID)
        {
            var sb = new System.Text.StringBuilder();

            if (type == 1)
            {
                // The DatabaseHelper is created here only when a token is actually needed.
                string ptok = isParam ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : " ";

                if (withID)
                {
                    // Example with token ':' and withID: the list starts ':FML_ID, :FML_Order, ',
                    // and the last column has no trailing separator.
                    sb.Append(ptok).Append("FML_ID").Append(", ");
                }

                sb.Append(ptok).Append("FML_Order").Append(", ");
                sb.Append(ptok).Append("FML_Title").Append(", ");
                sb.Append(ptok).Append("FML_SchemeID").Append(", ");
                sb.Append(ptok).Append("FML_FormID").Append(", ");
                sb.Append(ptok).Append("FML_Code").Append(", ");
                sb.Append(ptok).Append("FML_Expression").Append(", ");
                sb.Append(ptok).Append("FML_Descripton").Append(", ");
                sb.Append(ptok).Append("FML_DataItems").Append(", ");
                sb.Append(ptok).Append("FML_AdjustItems").Append(", ");
                sb.Append(ptok).Append("FML_AutoExecute").Append(", ");
                sb.Append(ptok).Append("FML_UseCalculate").Append(", ");
                sb.Append(ptok).Append("FML_CheckType").Append(", ");
                sb.Append(ptok).Append("FML_UseBalance").Append(", ");
                sb.Append(ptok).Append("SERVERCODE").Append(", ");
                sb.Append(ptok).Append("UPDATETIME").Append(", ");
                sb.Append(ptok).Append("FML_FORMULALEVELCODE").Append(", ");
                sb.Append(ptok).Append("FML_SUBMITCHECKSTRATEGY");
            }
            else if (type == 0)
            {
                DatabaseHelper hdb = new DatabaseHelper(AppUtils.CurrentContext);

                if (withID)
                {
                    // Example with token ':': 'FML_ID=:FML_ID,'. The placeholder name equals the
                    // column name, which is also the parameter name that GetFormulaParams uses.
                    sb.AppendFormat("{0}={1}{0},", "FML_ID", hdb.ParameterToken);
                }

                sb.AppendFormat("{0}={1}{0},", "FML_Order", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_Title", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_SchemeID", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_FormID", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_Code", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_Expression", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_Descripton", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_DataItems", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_AdjustItems", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_AutoExecute", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_UseCalculate", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_CheckType", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_UseBalance", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "SERVERCODE", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "UPDATETIME", hdb.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FML_FORMULALEVELCODE", hdb.ParameterToken);
                // The last assignment has no trailing comma, so the result fits directly into a
                // SET clause.
                sb.AppendFormat("{0}={1}{0}", "FML_SUBMITCHECKSTRATEGY", hdb.ParameterToken);
            }

            // The result holds 17 columns without the ID, or 18 with it.
            return sb.ToString();
        }

        /// <summary>
        /// Produces the same two shapes as GetFormulaFieldString for the scheme columns: 12 without
        /// the ID, 13 with it. Here the DatabaseHelper is created on every call, even for type 1
        /// without parameters.
        /// </summary>
        public static string GetFormulaSchemeFieldString(int type, bool isParam, bool withID)
        {
            DatabaseHelper db = new DatabaseHelper(AppUtils.CurrentContext);

            var sb = new System.Text.StringBuilder();

            if (type == 1)
            {
                string ptok = isParam ? db.ParameterToken : " ";

                if (withID)
                {
                    sb.Append(ptok).Append("FS_ID").Append(", ");
                }

                sb.Append(ptok).Append("FS_Order").Append(", ");
                sb.Append(ptok).Append("FS_Title").Append(", ");
                sb.Append(ptok).Append("FS_Description").Append(", ");
                sb.Append(ptok).Append("FS_TaskID").Append(", ");
                sb.Append(ptok).Append("FS_AutoExecute").Append(", ");
                sb.Append(ptok).Append("FS_UseCalculate").Append(", ");
                sb.Append(ptok).Append("FS_UseCheck").Append(", ");
                sb.Append(ptok).Append("FS_UseBalance").Append(", ");
                sb.Append(ptok).Append("FS_UseFinacial").Append(", ");
                sb.Append(ptok).Append("FS_ListInMenu").Append(", ");
                sb.Append(ptok).Append("SERVERCODE").Append(", ");
                sb.Append(ptok).Append("UPDATETIME");
            }
            else if (type == 0)
            {
                if (withID)
                {
                    sb.AppendFormat("{0}={1}{0},", "FS_ID", db.ParameterToken);
                }

                sb.AppendFormat("{0}={1}{0},", "FS_Order", db.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FS_Title", db.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FS_Description", db.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FS_TaskID", db.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FS_AutoExecute", db.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FS_UseCalculate", db.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FS_UseCheck", db.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FS_UseBalance", db.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FS_UseFinacial", db.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "FS_ListInMenu", db.ParameterToken);
                sb.AppendFormat("{0}={1}{0},", "SERVERCODE", db.ParameterToken);
                sb.AppendFormat("{0}={1}{0}", "UPDATETIME", db.ParameterToken);
            }

            return sb.ToString();
        }


        /// <summary>
        /// Builds one parameter per formula column, in the same order as GetFormulaFieldString,
        /// with the ID first only when withId is set. A null entity throws ArgumentNullException
        /// before any parameter is created.
        /// </summary>
        public static IDaParameter[] GetFormulaParams(IDao dao, FormulaDefine entity, bool withId)
        {
            String order = string.Empty;

            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            IDaParameter pid1 = null;

            if (withId)
            {
                pid1 = dao.CreateParameter("FML_ID", DbType.Int32, entity.ID);
            }

            // A null or empty Order gets a freshly generated value. That value goes only into the
            // parameter and is not written back to the entity.
            order = (string.IsNullOrEmpty(entity.Order) ? OrderGenerator.NewStringOrder() : entity.Order);

            IDaParameter pOrder = dao.CreateParameter("FML_Order", DbType.String, order);
            IDaParameter pTitle = dao.CreateParameter("FML_Title", DbType.String, entity.Title);
            IDaParameter pSchemeID = dao.CreateParameter("FML_SchemeID", DbType.Int32, entity.SchemeID);
            IDaParameter pFormID = dao.CreateParameter("FML_FormID", DbType.Int32, entity.FormID);
            IDaParameter pCode = dao.CreateParameter("FML_Code", DbType.String, entity.Code);
            IDaParameter pExpression = dao.CreateParameter("FML_Expression", DbType.String, entity.Expression);
            IDaParameter pDescription = dao.CreateParameter("FML_Descripton", DbType.String, entity.Description);
            IDaParameter pDataItems = dao.CreateParameter("FML_DataItems", DbType.String, entity.DataItems);
            IDaParameter pAdjustItems = dao.CreateParameter("FML_AdjustItems", DbType.String, entity.AdjustItems);
            IDaParameter pAutoExecute = dao.CreateParameter("FML_AutoExecute", DbType.Int32, entity.AutoExecute);
            IDaParameter pUseCalculate = dao.CreateParameter("FML_UseCalculate", DbType.Int32, entity.UseCalculate);
            // CheckType and SubmitCheckStrategy are passed as int values under DbType.Int32.
            IDaParameter pCheckType = dao.CreateParameter("FML_CheckType", DbType.Int32, (int)entity.CheckType);
            IDaParameter pUseBalance = dao.CreateParameter("FML_UseBalance", DbType.Int32, entity.UseBalance);
            IDaParameter pServerCode = dao.CreateParameter("SERVERCODE", DbType.String, entity.ServerCode);
            IDaParameter pUpdateTime = dao.CreateParameter("UPDATETIME", DbType.DateTime, entity.UpdateTime);
            IDaParameter pFormulaLevelCode = dao.CreateParameter("FML_FORMULALEVELCODE", DbType.String, entity.FormulaLevelCode);
            IDaParameter pSubmitCheckStrategy = dao.CreateParameter("FML_SUBMITCHECKSTRATEGY", DbType.Int32, (int)(entity.SubmitCheckStrategy));

            IDaParameter[] parameters;
            // The array order mirrors the column order of GetFormulaFieldString, so a change to
            // one needs the same change to the other.
            if (withId)
            {
                parameters = new[] 
				{
				    pid1, 
					pOrder,
					pTitle,
                    pSchemeID,
					pFormID,
					pCode,
					pExpression,
					pDescription,
					pDataItems,
					pAdjustItems,
					pAutoExecute,
					pUseCalculate,
					pCheckType,
					pUseBalance,
					pServerCode,
					pUpdateTime,
                    pFormulaLevelCode,
                    pSubmitCheckStrategy
				};
            }
            else
            {
                parameters = new[] 
				{
					pOrder,
					pTitle,
                    pSchemeID,
					pFormID,
					pCode,
					pExpression,
					pDescription,
					pDataItems,
					pAdjustItems,
					pAutoExecute,
					pUseCalculate,
					pCheckType,
					pUseBalance,
					pServerCode,
					pUpdateTime,
                    pFormulaLevelCode,
                    pSubmitCheckStrategy
				};
            }

            return parameters;
        }

        /// <summary>
        /// Scheme counterpart of GetFormulaParams, with the same null check and order generation:
        /// 12 parameters, or 13 with FS_ID first.
        /// </summary>
        public static IDaParameter[] GetFormulaSchemeParams(IDao dao, FormulaSchemeDefine entity, bool withId)
        {
            String order = string.Empty;

            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            IDaParameter pid1 = null;

            if (withId)
            {
                pid1 = dao.CreateParameter("FS_ID", DbType.Int32, entity.ID);
            }

            order = (string.IsNullOrEmpty(entity.Order) ? OrderGenerator.NewStringOrder() : entity.Order);

            IDaParameter pOrder = dao.CreateParameter("FS_Order", DbType.String, order);
            IDaParameter pTitle = dao.CreateParameter("FS_Title", DbType.String, entity.Title);
            IDaParameter pDescription = dao.CreateParameter("FS_Description", DbType.String, entity.Description);
            IDaParameter pTaskID = dao.CreateParameter("FS_TaskID", DbType.Int32, entity.TaskID);
            IDaParameter pAutoExecute = dao.CreateParameter("FS_AutoExecute", DbType.Int32, entity.AutoExecute);
            IDaParameter pUseCalculate = dao.CreateParameter("FS_UseCalculate", DbType.Int32, entity.UseCalculate);
            IDaParameter pUseCheck = dao.CreateParameter("FS_UseCheck", DbType.Int32, entity.UseCheck);
            IDaParameter pUseBalance = dao.CreateParameter("FS_UseBalance", DbType.Int32, entity.UseBalance);
            // The FS_UseFinacial column takes the entity's UseFinacialExtract value.
            IDaParameter pUseFinacial = dao.CreateParameter("FS_UseFinacial", DbType.Int32, entity.UseFinacialExtract);
            IDaParameter pListInMenu = dao.CreateParameter("FS_ListInMenu", DbType.Int32, entity.ListInMenu);
            IDaParameter pServerCode = dao.CreateParameter("SERVERCODE", DbType.String, entity.ServerCode);
            IDaParameter pUpdateTime = dao.CreateParameter("UPDATETIME", DbType.DateTime, entity.UpdateTime);

            IDaParameter[] parameters;
            if (withId)
            {
                parameters = new[] 
				{
				    pid1, 
					pOrder,
					pTitle,
					pDescription,
					pTaskID,
					pAutoExecute,
					pUseCalculate,
					pUseCheck,
					pUseBalance,
					pUseFinacial,
					pListInMenu,
					pServerCode,
					pUpdateTime
				};
            }
            else
            {
                parameters = new[] 
				{
					pOrder,
					pTitle,
					pDescription,
					pTaskID,
					pAutoExecute,
					pUseCalculate,
					pUseCheck,
					pUseBalance,
					pUseFinacial,
					pListInMenu,
					pServerCode,
					pUpdateTime
				};
            }

            return parameters;
        }
    }
}
