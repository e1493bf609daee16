/*
 * Server XML generation for the download direction. It differs from GenerateServerXml in how it
 * handles entities that are absent on the server: each one is logged as filtered and left out. It
 * also adds a helper that rewrites an existing server XML file's entity information through an
 * entity mapping.
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.Nep;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.UI.Common.Mapping;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    internal class GenerateServerXmlForDown : GenerateServerXml
    {
        internal GenerateServerXmlForDown(TaltalixSchemeBaseInfo taltalixScheme, string period, string dataArea, string clientXmlPath, List<string> entityKeys,
            string fmdmCode)
            : base(taltalixScheme, period, dataArea, clientXmlPath, entityKeys, fmdmCode)
        {
        }

        /// <summary>
        /// Every entity not found on the server is only logged and never added to sorted, so it
        /// drops out of the download.
        /// </summary>
        protected override void DealNotExistEntitys(EntitySorted sorted, CaltaFen.ROL.DataTransfer.ServerEntityInfo list, IContext context)
        {
            LogFilterEntityForNewEntity(list, Context.GetRolContext(context).UserID);
        }

        private void LogFilterEntityForNewEntity(CaltaFen.ROL.DataTransfer.ServerEntityInfo list, int userId)
        {
            // The message carries the entity's DWZDM code and goes both to the UI and to the
            // database.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.WhenReadHint, ResFilterReason.FilterEntity,
                string.Format(ResFilterReason.FilterEntityForNotExist, list.DWZDM), _moduleName, userId);
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = true;
            Log(this, logInfo);
        }
        /// <summary>
        /// Loads the XML at serverXmlPath, rewrites its entity information through entityMap, then
        /// saves over the same file, so the file on disk ends up mapped.
        /// </summary>
        public void SaveToFileWithEntityMap(string serverXmlPath, IContext context, EntityMappingData entityMap)
        {
            ServerParseXmlImpl serverParse = new ServerParseXmlImpl(serverXmlPath, true);
            serverParse.ChangeEntityInfoByMap(entityMap);
            serverParse.SaveXmlIntoFile(serverXmlPath);
        }
    }
}
