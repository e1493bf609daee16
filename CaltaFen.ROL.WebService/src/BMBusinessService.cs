/*
 * Exposes business-modelling operations as SOAP web methods. Each method passes its arguments to a
 * controller from BusinessFactoryProvider inside Do, the method inherited from the base web
 * service class. On the way in arrays become lists, and results come back as arrays. Methods whose
 * callers expect a ReturnObject go through Report, which turns a false result or an exception into
 * an error flag and message. System state, the user-login switch and the notice text live in
 * static fields behind one lock. The database date is read through the context that Do passes to
 * the lambda.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using System.Xml.Serialization;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 业务建模服务（webservice/BMBusinessService.asmx）：字典数据、公式语法检查、定义的标识分配与业务数据检查，
    /// 交给业务工厂（BusinessFactoryProvider）的控制器；系统状态、登录设置与提示信息由服务保持。
    /// Arrays carry their items under the proxy's transfer type names (…Transfer).
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(Name = "BMBusinessServiceSoap", ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class BMBusinessService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Nothing is kept between calls: every access asks BusinessFactoryProvider.NewInstance for
        /// a controller again.
        /// </summary>
        private static IDesignTimeEnumDataController EnumData
        {
            get { return BusinessFactoryProvider.NewInstance().GetBusinessController(); }
        }

        private static IDesignTimeDefinitionsController Definitions
        {
            get { return BusinessFactoryProvider.NewInstance().GetDefinionsController(); }
        }

        /// <summary>
        /// A failure is answered in the result object (its error flag and message), as the callers read it.
        /// </summary>
        private ReturnObject Report(Func<bool> work)
        {
            try
            {
                // A false result from work gets the fixed message. An exception thrown while the
                // work runs, or rethrown by Do, is caught below and its own message is returned
                // instead.
                bool ok = Do(ctx => work());
                return new ReturnObject { HasErr = !ok, ErrMessage = ok ? null : "操作未成功" };
            }
            catch (Exception ex)
            {
                return new ReturnObject { HasErr = true, ErrMessage = ex.Message };
            }
        }

        #region 字典数据

        [WebMethod]
        public EnumClass GetEnumDataByTable(int tableId)
        {
            return Do(ctx => EnumData.GetEnumDataByTable(tableId));
        }

        [WebMethod]
        public EnumClass GetEnumDataByEntityView(int entityViewId)
        {
            return Do(ctx => EnumData.GetEnumDataByEntityView(entityViewId));
        }

        [WebMethod]
        [return: XmlArrayItem("EnumClassTransfer")]
        public EnumClass[] GetEnumDatasByTable(int[] tableIds)
        {
            // ToList throws ArgumentNullException for a null array, and it does so inside the
            // lambda, so Do sees that exception.
            return Do(ctx => EnumData.GetEnumDatasByTable(tableIds.ToList()).ToArray());
        }

        [WebMethod]
        [return: XmlArrayItem("EnumClassTransfer")]
        public EnumClass[] GetEnumDatasByEntityView(int[] entityViewIds)
        {
            return Do(ctx => EnumData.GetEnumDatasByEntityView(entityViewIds.ToList()).ToArray());
        }

        [WebMethod]
        public ReturnObject SaveEnumData(EnumClass ec)
        {
            // Save methods answer through Report, while the insert and update methods below return
            // nothing, so what a caller sees on failure depends on Do.
            return Report(() => EnumData.SaveEnumData(ec));
        }

        [WebMethod]
        public ReturnObject SaveEnumDatas([XmlArrayItem("EnumClassTransfer")] EnumClass[] ecs)
        {
            return Report(() => EnumData.SaveEnumDatas(ecs.ToList()));
        }

        [WebMethod]
        public void InsertEnumData(EnumClass ec)
        {
            Do(ctx => EnumData.InsertEnumData(ec));
        }

        [WebMethod]
        public void UpdateEnumData(EnumClass ec)
        {
            Do(ctx => EnumData.UpdateEnumData(ec));
        }

        /// <summary>
        /// The proxy sends no cascade flag: the rows below a deleted node stay.
        /// </summary>
        [WebMethod]
        public void DeleteEnumData(EnumClass ec)
        {
            Do(ctx => EnumData.DeleteEnumData(ec, false));
        }

        #endregion

        #region 语法检查

        [WebMethod]
        public string SyntaxCheck(CheckExprType exprType, int taskId, int formId, string mainExpression, string subExpression)
        {
            return Do(ctx => EnumData.SyntaxCheck(exprType, taskId, formId, mainExpression, subExpression));
        }

        [WebMethod]
        public string[] FormulasSyntaxCheck([XmlArrayItem("CheckExprTypeTransfer")] CheckExprType[] exprs, int taskId, int formId, string[] mainExpres, string[] subExpres)
        {
            // mainExpres must not be null. subExpres may be null and then reaches the controller
            // as null, not as an empty list.
            return Do(ctx => EnumData.FormulasSyntaxCheck(exprs.ToList(), taskId, formId, mainExpres.ToList(), subExpres == null ? null : subExpres.ToList()).ToArray());
        }

        [WebMethod]
        [return: XmlArrayItem("FieldRefrenceInfoTransfer")]
        public FieldRefrenceInfo[] GetFieldRefrenceInfo([XmlArrayItem("FieldDefineTransfer")] FieldDefine[] fieldDefines, bool miniMode, RefrenceEntity checkEntity)
        {
            return Do(ctx => EnumData.GetFieldRefrenceInfo(fieldDefines.ToList(), miniMode, checkEntity).ToArray());
        }

        [WebMethod]
        public string CheckAnalFetchSyntax(int analTaskId, int formId, string expression)
        {
            // The controller takes the task id last, so the arguments are passed in a different
            // order from this method's own parameters.
            return Do(ctx => EnumData.CheckAnalFetchSyntax(formId, expression, analTaskId));
        }

        [WebMethod]
        public string CheckAnalFilterSyntax(int analTaskId, int formId, string expression)
        {
            return Do(ctx => EnumData.CheckAnalFilterSyntax(formId, expression, analTaskId));
        }

        [WebMethod]
        public string ValidateEFDCFormula(string expression, int defaultTaskId, string defaultFormName, string formulaFlag)
        {
            return Do(ctx => EnumData.ValidateEFDCFormula(expression, defaultTaskId, defaultFormName, formulaFlag));
        }

        [WebMethod]
        public string[] ValidateEFDCFormulas(string[] expressions, int defaultTaskId, string defaultFormCode, string[] formulaFlags)
        {
            return Do(ctx => EnumData.ValidateEFDCFormulas(expressions.ToList(), defaultTaskId, defaultFormCode, formulaFlags.ToList()).ToArray());
        }

        #endregion

        #region 定义

        [WebMethod]
        public int[] GetDefintionsIds(DefinitionTableType dTableType, int count)
        {
            // Returns count new identifiers for the given definition table, as the controller
            // allocates them.
            return Do(ctx => Definitions.GetDefintionsIds(dTableType, count));
        }

        [WebMethod]
        public void DeleteDefinitionsByIds(DefinitionTableType dTableType, int[] ids)
        {
            Do(ctx => Definitions.DeleteDefinitionsByIds(dTableType, ids));
        }

        [WebMethod]
        public ServerInfo GetServerInfo()
        {
            return Do(ctx => Definitions.GetServerInfo());
        }

        [WebMethod]
        public string[] GetFormulaCodes(int formulaSchemeId, string serverCode, string formIndexCode, int fromNum, int count)
        {
            return Do(ctx => Definitions.GetFormulaCodes(formulaSchemeId, serverCode, formIndexCode, fromNum, count).ToArray());
        }

        [WebMethod]
        [return: XmlArrayItem("FormulaFunItemTransfer")]
        public FormulaFunItem[] GetAllFormulaFunItems()
        {
            return Do(ctx => Definitions.GetAllFormulaFunItems().ToArray());
        }

        [WebMethod]
        [return: XmlArrayItem("FormulaFunItemTransfer")]
        public FormulaFunItem[] GetFormulaFunItem(FormulaFunType funType)
        {
            return Do(ctx => Definitions.GetFormulaFunItem(funType).ToArray());
        }

        [WebMethod]
        public string[] NewStringOrder(int count)
        {
            return Do(ctx => Definitions.NewStringOrder(count).ToArray());
        }

        [WebMethod]
        public long[] NewIntOrder(int count)
        {
            return Do(ctx => Definitions.NewIntOrder(count).ToArray());
        }

        [WebMethod]
        [return: XmlArrayItem("ArrayOfFieldDefineTransfer")]
        [return: XmlArrayItem("FieldDefineTransfer", NestingLevel = 1)]
        public FieldDefine[][] GetTableEnityKeysInGroup(int groupID)
        {
            // Each inner key list becomes an array before the outer list does, so the result is a
            // jagged array.
            return Do(ctx => Definitions.GetTableEnityKeysInGroup(groupID).Select(keys => keys.ToArray()).ToArray());
        }

        [WebMethod]
        public ReturnObject BatchMakeDefinition(byte[] datas)
        {
            // The whole byte payload goes to the controller as it arrived.
            return Report(() => Definitions.BatchMakeDefinition(datas));
        }

        [WebMethod]
        public bool IsExistBizDataByFormId(int formId)
        {
            return Do(ctx => Definitions.IsExistBizDataByFormId(formId));
        }

        [WebMethod]
        public bool IsExistBizDataByTableId(int tableId)
        {
            return Do(ctx => Definitions.IsExistBizDataByTableId(tableId));
        }

        [WebMethod]
        public bool IsExistBizDataByFieldId(int fieldId)
        {
            return Do(ctx => Definitions.IsExistBizDataByFieldId(fieldId));
        }

        #endregion

        #region 系统状态

        /// <summary>
        /// The lock guards all three fields below. Because they are static, every request in the
        /// application sees them, and they go back to these defaults when the application restarts.
        /// </summary>
        private static readonly object StateLock = new object();
        private static SystemStateDefine _state = SystemStateDefine.Normal;
        private static string _message = "";
        private static bool _allowULogin = true;

        /// <summary>
        /// The state and its message are the server's, for every caller until the next change.
        /// </summary>
        [WebMethod]
        public void ChangeState(SystemStateDefine state, string message)
        {
            lock (StateLock)
            {
                _state = state;
                // State and message change together under the lock. A null message is stored as
                // "", so GetCurrentMessage never returns null.
                _message = message ?? "";
            }
        }

        [WebMethod]
        public SystemStateDefine GetCurrentState()
        {
            lock (StateLock)
            {
                // State and message are read by separate calls, so a ChangeState between the two
                // calls can pair the state of one change with the message of the next.
                return _state;
            }
        }

        [WebMethod]
        public void ChangeLoginSetting(bool allowULogin)
        {
            lock (StateLock)
            {
                // This only stores the flag. Any effect on logins comes from the callers that read
                // GetCurrentLoginSetting.
                _allowULogin = allowULogin;
            }
        }

        [WebMethod]
        public bool GetCurrentLoginSetting()
        {
            lock (StateLock)
            {
                return _allowULogin;
            }
        }

        [WebMethod]
        public string GetCurrentMessage()
        {
            lock (StateLock)
            {
                return _message;
            }
        }

        /// <summary>
        /// The database's own date, not the web server's clock.
        /// </summary>
        [WebMethod]
        public DateTime GetDbDate()
        {
            // Uses the Oracle-style query on the dual table through the context's Dao.
            // Convert.ToDateTime then turns the scalar into a DateTime.
            return Do(ctx => Convert.ToDateTime(ctx.Dao.ExecuteScalar("select sysdate from dual")));
        }

        #endregion
    }
}
