/*
 * Static entry points that build the transfer objects: file preparation, server XML generation for
 * up or down in plain or service variants, client XML and Nb data generation, data import, and
 * service transfers. Each method only forwards its arguments to a constructor. This lets code
 * outside this assembly create types such as PrepareFile and the server XML generators, whose
 * constructors are internal here.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;

namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    public class NbTransferFactory
    {
        public static PrepareFile NewPrepareInstance(bool isUp, string taskOrder, TaltalixSchemeBaseInfo taltalixScheme, bool isCopyTaskFolderToRoot)
        {
            return new PrepareFile(isUp, taskOrder, taltalixScheme, isCopyTaskFolderToRoot);
        }
        /// <summary>
        /// The service variant differs only in how form filtering is logged. The base return type
        /// hides which subclass was built, so SetCanUpdateWhenUpLoad or SetUploadChoosedEntitys
        /// need a cast to the concrete type.
        /// </summary>
        public static GenerateServerXml NewGenerateServerXmlForUpWithService(TaltalixSchemeBaseInfo taltalixScheme, string period, string dataArea, string clientXmlPath, List<string> entityKeys, string fmdmCode
            , bool canUpdateNewEntity)
        {
            return new GenerateServerXmlForServiceUp(taltalixScheme, period, dataArea, clientXmlPath, entityKeys, fmdmCode, canUpdateNewEntity);
        }
        public static GenerateServerXml NewGenerateServerXmlForUp(TaltalixSchemeBaseInfo taltalixScheme, string period, string dataArea, string clientXmlPath, List<string> entityKeys, string fmdmCode
            , bool canUpdateNewEntity)
        {
            return new GenerateServerXmlForUp(taltalixScheme, period, dataArea, clientXmlPath, entityKeys, fmdmCode, canUpdateNewEntity);
        }

        /// <summary>
        /// Returns the service download variant typed as the base class; SaveToFileWithEntityMap
        /// needs a cast to GenerateServerXmlForDown.
        /// </summary>
        public static GenerateServerXml NewGenerateServerXmlForDownWithService(TaltalixSchemeBaseInfo taltalixSchemeBase, string period, string dataArea, string clientXml, List<string> entityKeys, string fmdmCode)
        {
            return new GenerateServerXmlForServiceDown(taltalixSchemeBase, period, dataArea, clientXml, entityKeys, fmdmCode);
        }

        public static GenerateServerXml NewGenerateServerXmlForDown(TaltalixSchemeBaseInfo taltalixSchemeBase, string period, string dataArea, string clientXml, List<string> entityKeys, string fmdmCode)
        {
            return new GenerateServerXmlForDown(taltalixSchemeBase, period, dataArea, clientXml, entityKeys, fmdmCode);
        }

        /// <summary>
        /// The constructor takes the scheme first and credential after period, unlike this method's
        /// parameter order.
        /// </summary>
        public static GenerateClientXml NewGenerateClientXml(string credential, TaltalixSchemeBaseInfo taltalixSchemeBaseInfo,
            string period, string nbTaskPath, string transTaskPath)
        {
            return new GenerateClientXml(taltalixSchemeBaseInfo, period, credential, nbTaskPath ,transTaskPath);
        }

        public static GenerateNbData NewGenerateNbData(string credential, TaltalixSchemeBaseInfo taltalixSchemeBaseInfo,
            string period, string nbTaskPath, string transTaskPath, bool isUseXml)
        {
            return new GenerateNbData(credential, period, taltalixSchemeBaseInfo, nbTaskPath, transTaskPath, isUseXml);
        }

        /// <summary>
        /// ToList copies entitys into a new list, so later changes to the caller's collection do
        /// not reach ImportData; a null collection throws ArgumentNullException.
        /// </summary>
        public static ImportData NewImportData(int taskId, string period, string dataArea, ICollection<string> entitys)
        {
            return new ImportData(taskId, period, dataArea, entitys.ToList());
        }

        /// <summary>
        /// isUp true builds an ImportTaltalixForService and false a DownLoadByService; both are
        /// returned as Transfer.
        /// </summary>
        public static CaltaFen.ROL.DataTransfer.Transfer NewTransferForService(string credential, TaltalixSchemeBaseInfo taltalixScheme, bool isUp, string ip)
        {
            if (isUp)
            {
                return new ImportTaltalixForService(credential, taltalixScheme, ip);
            }
            return new DownLoadByService(credential, taltalixScheme, ip);
        }
    }
}
