/*
 * Lets the offline-client upload run as the service-driven ITransferForService steps, each
 * explicit interface call going to the matching ImportTaltalix method. State passes between steps
 * only through the inherited fields, so the steps must run in order. GetClientXml sets _clientXml.
 * GenerateServerXml reads the period, data area, entities and forms from that file into _period,
 * _dataArea, _entityKeys and _formDefines. GenerateData and DataToDb then work on those fields.
 */
using System.IO;
using CaltaFen.Nep;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.ROL.TallaVo.Common;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;

namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    /// <summary>
    /// 采用服务方式与nbTransfer通讯的上传
    /// </summary>
    public class ImportTaltalixForService : ImportTaltalix, ITransferForService
    {
        /// <summary>
        /// 任务类型
        /// </summary>
        public override JobType JobType
        {
            get { return JobType.TransferServiceUpForNb; }
        }

        public ImportTaltalixForService(string order, TaltalixSchemeBaseInfo taltalixScheme, string ip)
            : base(order, taltalixScheme, "离线客户端数据上传", ip)
        {
        }

        #region 实现ITransferForService接口

        void ITransferForService.PrepareFile(IContext context)
        {
            PrepareConfigFile(context);
        }

        void ITransferForService.GetClientXml(IContext context)
        {
            GetOtherSystemParams(context);
        }

        bool ITransferForService.GenerateServerXml(IContext context)
        {
            return ParserOtherSystemParams(context);
        }

        void ITransferForService.GenerateData(IContext context)
        {
            GenerateData(context);
        }

        void ITransferForService.DataToDb(IContext context)
        {
            DataToDb(context);
        }
        #endregion

        /// <summary>
        /// Builds the service version of the server-xml generator from _period, _dataArea and
        /// _entityKeys, which hold values only after ParserOtherSystemParams has run.
        /// </summary>
        protected override GenerateServerXml NewGenerateServerXml(IContext context, string fmdmCode, bool canUpdateNewEntity)
        {
            return NbTransferFactory.NewGenerateServerXmlForUpWithService(_taltalixScheme, _period, _dataArea,
                _clientXml, _entityKeys, fmdmCode, canUpdateNewEntity);
        }

        /// <summary>
        /// 客户端xml由NB放在上传目录中
        /// </summary>
        protected override void GetOtherSystemParams(IContext context)
        {
            string nbTaskPath = TaltalixDownConst.GetUploadRootFolder(JobCredential);
            _clientXml = Path.Combine(nbTaskPath, "MapClient.xml");
        }

        /// <summary>
        /// 先从客户端xml读出时期、数据域、单位和表单，再解析
        /// </summary>
        protected override bool ParserOtherSystemParams(IContext context)
        {
            // Passing true makes the reader require at least one entity; a missing client xml
            // throws FileNotFoundException here.
            TransferForService transferForService = new TransferForService(_clientXml, _taskId, context, true);
            _period = transferForService.Period;
            _dataArea = transferForService.DataArea;
            _entityKeys = transferForService.EntityKeys;
            _formDefines = transferForService.FormDefines;
            // The fields are assigned first so the base parsing sees them.
            return base.ParserOtherSystemParams(context);
        }

        protected override void PrepareConfigFile(IContext context)
        {
            // The service flow does not copy the task folder, and the flag is set before the base
            // call so it applies during that call.
            _isCopyTaskFolder = false;
            base.PrepareConfigFile(context);
        }
    }
}
