/*
 * Upload variant used on the service path. It keeps every entity rule of GenerateServerXmlForUp,
 * including the canUpdateNewEntity switch, and only overrides the two form-filtering log hooks so
 * both messages are shown in the UI and written to the database.
 */
using System.Collections.Generic;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.Authority;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixTask;
using CaltaFen.Nep;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;

namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    internal class GenerateServerXmlForServiceUp : GenerateServerXmlForUp
    {
        internal GenerateServerXmlForServiceUp(TaltalixSchemeBaseInfo taltalixScheme, string period, string dataArea, string clientXmlPath, List<string> entityKeys,
            string fmdmCode, bool canUpdateNewEntity)
            : base(taltalixScheme, period, dataArea, clientXmlPath, entityKeys, fmdmCode, canUpdateNewEntity)
        { }

        /// <summary>
        /// Logs a single form-filter entry with no form details, using the all-forms message text.
        /// </summary>
        protected override void LogAllFormIsNotInNb(int userId)
        {
            CaltaFen.ROL.BLL.LogInfoForShow logInfo = new CaltaFen.ROL.BLL.LogInfoForShow(CaltaFen.ROL.Definitions.LogKind.WhenReadHint,
                ResFilterReason.FilterForm, ResFilterReason.FilterAllFormWhenNoChooseFormInNb, _moduleName, userId);
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = true;
            Log(this, logInfo);
        }

        /// <summary>
        /// Logs one filtered form, formatting its Code and Title into the message text.
        /// </summary>
        protected override void LogFormIsNotInNb(CaltaFen.ROL.Definitions.FormDefine formDefine, int userId)
        {
            CaltaFen.ROL.BLL.LogInfoForShow logInfo = new CaltaFen.ROL.BLL.LogInfoForShow(CaltaFen.ROL.Definitions.LogKind.WhenReadHint,
                ResFilterReason.FilterForm, string.Format(ResFilterReason.FilterFormWhenNotChooseOrExistInNb, formDefine.Code, formDefine.Title), _moduleName, userId);
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = true;
            Log(this, logInfo);
        }
    }
}
