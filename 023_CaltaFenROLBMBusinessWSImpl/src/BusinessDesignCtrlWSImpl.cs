/*
 * Gives design-time code access to enum data, formula syntax checks and user profiles by
 * forwarding each call to one of two web service proxies, one for business calls and one for
 * common calls. Most methods convert their local arguments to the proxy's types through
 * BMBusinessConvert or BusinessEnumConvert, make one remote call, and convert the reply back to
 * local types or Lists. Both proxies are created in the constructor and kept for the object's
 * lifetime, so every call made through one instance goes to the same endpoints. The save methods
 * turn a server-reported error into a thrown Exception; the insert, update and delete methods
 * return no status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.Client.WebService.Convent;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BM.BusinessWSImpl
{
    public class BusinessDesignCtrlWSImpl : CaltaFen.ROL.BM.BusinessInterface.IDesignTimeEnumDataController
    {
        /// <summary>
        /// Proxy for the business service, used by every method here except GetBMProfile and
        /// SaveBMProfile.
        /// </summary>
        private CaltaFen.ROL.Client.Webservice.BMBusinessService.BMBusinessService _businessService;
        /// <summary>
        /// Proxy for the common service, used only by GetBMProfile and SaveBMProfile.
        /// </summary>
        private CaltaFen.ROL.Client.Webservice.CommonService.CommonService _commonService;

        /// <summary>
        /// Leaves both proxies on whatever Url their own types start with.
        /// </summary>
        public BusinessDesignCtrlWSImpl()
        {
            _businessService = new CaltaFen.ROL.Client.Webservice.BMBusinessService.BMBusinessService();
            _commonService = new CaltaFen.ROL.Client.Webservice.CommonService.CommonService();

        }

        public BusinessDesignCtrlWSImpl(string url)
        {
            _businessService = new CaltaFen.ROL.Client.Webservice.BMBusinessService.BMBusinessService();
            _commonService = new CaltaFen.ROL.Client.Webservice.CommonService.CommonService();
            // A null or empty url keeps the default endpoints. Otherwise both proxies get the same
            // address, so the business and common services must both answer at that one URL.
            if (!string.IsNullOrEmpty(url))
            {
                _businessService.Url = url;
                _commonService.Url = url;
            }
        }

        public EnumClass GetEnumDataByTable(int tableId)
        {
            return CaltaFen.ROL.Client.WebService.Convent.BMBusinessConvert.ToDBEnumClass(_businessService.GetEnumDataByTable(tableId));
        }
        public EnumClass GetEnumDataByEntityView(int entityViewId)
        {
            return CaltaFen.ROL.Client.WebService.Convent.BMBusinessConvert.ToDBEnumClass(_businessService.GetEnumDataByEntityView(entityViewId));
        }

        public List<EnumClass> GetEnumDatasByTable(List<int> tableIds)
        {
            List<EnumClass> ecs = new List<EnumClass>();
            // The proxy takes arrays, hence ToArray; a null tableIds list throws
            // NullReferenceException before any remote call. The converted results are copied into
            // a new List that the caller owns.
            ecs.AddRange(CaltaFen.ROL.Client.WebService.Convent.BMBusinessConvert.ToDBEnumClasss(_businessService.GetEnumDatasByTable(tableIds.ToArray())));
            return ecs;
        }

        public List<EnumClass> GetEnumDatasByEntityView(List<int> entityViewIds)
        {
            List<EnumClass> ecs = new List<EnumClass>();
            ecs.AddRange(CaltaFen.ROL.Client.WebService.Convent.BMBusinessConvert.ToDBEnumClasss(_businessService.GetEnumDatasByEntityView(entityViewIds.ToArray())));
            return ecs;
        }


        /// <summary>
        /// Returns true only when the server reports no error. When HasErr is set, the server's
        /// ErrMessage becomes the message of a plain Exception, so callers get either true or an
        /// exception, never false.
        /// </summary>
        public bool SaveEnumData(EnumClass ec)
        {
            bool ok = false;
            CaltaFen.ROL.Client.Webservice.BMBusinessService.ReturnObject ret = _businessService.SaveEnumData(CaltaFen.ROL.Client.WebService.Convent.BMBusinessConvert.ToWSEnumClass(ec));
            ok = (ret.HasErr == false);
            if (ret.HasErr == true)
            {
                string err = "";
                err += ret.ErrMessage;
                Exception ex = new Exception(err);
                throw ex;
            }
            return ok;
        }

        /// <summary>
        /// Works like SaveEnumData but sends the whole list in one call, so the server answers with
        /// one ReturnObject for the batch, not one per item.
        /// </summary>
        public bool SaveEnumDatas(List<EnumClass> ecs)
        {
            bool ok = false;
            CaltaFen.ROL.Client.Webservice.BMBusinessService.ReturnObject ret = _businessService.SaveEnumDatas(CaltaFen.ROL.Client.WebService.Convent.BMBusinessConvert.ToWSEnumClasss(ecs.ToArray()));
            ok = (ret.HasErr == false);

            if (ret.HasErr == true)
            {
                string err = "";
                err += ret.ErrMessage;
                Exception ex = new Exception(err);
                throw ex;
            }
            return ok;
        }

        public string SyntaxCheck(CheckExprType exprType, int taskId, int formId, string mainExpression, string subExpression)
        {
            // The local CheckExprType must be mapped to the proxy's own enum type before the call;
            // the result string is passed back unchanged.
            CaltaFen.ROL.Client.Webservice.BMBusinessService.CheckExprType dataserviceType = BusinessEnumConvert.ToWsCheckExprType(exprType);

            return _businessService.SyntaxCheck(dataserviceType, taskId, formId, mainExpression, subExpression);
        }

        public List<FieldRefrenceInfo> GetFieldRefrenceInfo(List<FieldDefine> fieldDefines, bool miniMode, RefrenceEntity checkEntity)
        {
            List<FieldRefrenceInfo> fris = new List<FieldRefrenceInfo>();
            // The field definitions and the reference-entity enum are converted to proxy types,
            // and each returned info is converted back in the same order; a null infos array would
            // throw in the foreach.
            CaltaFen.ROL.Client.Webservice.BMBusinessService.FieldRefrenceInfo[] infos = _businessService.GetFieldRefrenceInfo(BMBusinessConvert.ToWSFieldDefines(fieldDefines.ToArray()), miniMode, BusinessEnumConvert.ToWsRefrenceEntity(checkEntity));
            foreach (CaltaFen.ROL.Client.Webservice.BMBusinessService.FieldRefrenceInfo fi in infos)
            {
                fris.Add(BMBusinessConvert.ToDbFieldRefrenceInfo(fi));
            }

            return fris;

        }

        /// <summary>
        /// Insert, update and delete return void and read no ReturnObject, so they give the caller
        /// no success status.
        /// </summary>
        public void InsertEnumData(EnumClass ec)
        {
            _businessService.InsertEnumData(CaltaFen.ROL.Client.WebService.Convent.BMBusinessConvert.ToWSEnumClass(ec));
        }

        public void UpdateEnumData(EnumClass ec)
        {
            _businessService.UpdateEnumData(CaltaFen.ROL.Client.WebService.Convent.BMBusinessConvert.ToWSEnumClass(ec));

        }

        public void DeleteEnumData(EnumClass ec)
        {
            _businessService.DeleteEnumData(CaltaFen.ROL.Client.WebService.Convent.BMBusinessConvert.ToWSEnumClass(ec));

        }


        public List<string> FormulasSyntaxCheck(List<CheckExprType> exprs, int taskId, int formId, List<string> mainExpres, List<string> subExpres)
        {
            // The expression types, main expressions and sub expressions are converted to arrays
            // and sent in one call; the server's result array is copied into a new List.
            return _businessService.FormulasSyntaxCheck(BusinessEnumConvert.ToWsCheckExprTypes(exprs), taskId, formId, mainExpres.ToArray(), subExpres.ToArray()).ToList();

        }

        //校验函数的正确性
        public string CheckAnalFetchSyntax(int formId, string expression, int analTaskId)
        {
            // The argument order differs from this method's own parameters: the proxy receives
            // analTaskId first, then formId, then expression.
            return _businessService.CheckAnalFetchSyntax(analTaskId, formId, expression);
        }

        public string CheckAnalFilterSyntax(int formId, string expression, int analTaskId)
        {
            // Uses the same reordering as CheckAnalFetchSyntax, with analTaskId passed first.
            return _businessService.CheckAnalFilterSyntax(analTaskId, formId, expression);
        }

        public string GetBMProfile(string user)
        {
            return _commonService.GetBMProfile(user);
        }

        /// <summary>
        /// Unlike the save methods above, this returns the common service's ReturnObject as it is,
        /// so any error status it carries is left for the caller to check.
        /// </summary>
        public CaltaFen.ROL.Client.Webservice.CommonService.ReturnObject SaveBMProfile(string user, string profileString)
        {
            return _commonService.SaveBMProfile(user, profileString);
        }

        public string ValidateEFDCFormula(string expression, int defaultTaskId, string defaultFormName, string formulaFlag)
        {
            return _businessService.ValidateEFDCFormula(expression, defaultTaskId, defaultFormName, formulaFlag);
        }

        public List<string> ValidateEFDCFormulas(List<string> expressions, int defaultTaskId, string defaultFormCode, List<string> formulaFlags)
        {
            // The expressions and flags are sent as arrays in one call, and the server's message
            // array is copied into a List.
            string[] errMsgs = _businessService.ValidateEFDCFormulas(expressions.ToArray(), defaultTaskId, defaultFormCode, formulaFlags.ToArray());
            return errMsgs.ToList();
        }

        public void DeleteEnumData(EnumClass ec, bool cascadeDeletion)
        {
            _businessService.DeleteEnumData(CaltaFen.ROL.Client.WebService.Convent.BMBusinessConvert.ToWSEnumClass(ec));
        }
    }
}
