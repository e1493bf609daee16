/*
 * Runs the offline-client download job for the nb transfer service by mapping the
 * ITransferForService steps onto the GenerateTaltalix pipeline. The explicit interface methods
 * only forward to protected overrides, so the steps share state through inherited fields.
 * GetClientXml sets _clientXml. GenerateServerXml parses that file into _period, _dataArea,
 * _entityKeys and _formDefines, and NewGenerateServerXml hands those fields to the factory.
 * GetClientXml therefore has to run before GenerateServerXml, and parsing has to happen before any
 * server XML is built.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.ROL.TallaVo.Common;
using CaltaFen.ROL.TallaVo.DownLoad;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;


namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    /// <summary>
    /// 采用服务方式与nbTransfer通讯
    /// </summary>
    public class DownLoadByService : GenerateTaltalix, ITransferForService
    {
        /// <summary>
        /// 任务类型
        /// </summary>
        public override JobType JobType
        {
            // Fixed job type that tags every instance of this class as the nb service download.
            get { return JobType.TransferServiceDownForNb; }
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="order">cell</param>
        /// <param name="taltalixScheme"></param>
        /// <param name="ip"></param>
        public DownLoadByService(string order, TaltalixSchemeBaseInfo taltalixScheme, string ip)
            : base(order, taltalixScheme, "离线客户端数据下载", ip)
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

        protected override GenerateServerXml NewGenerateServerXml(string fmdmCode)
        {

            return NbTransferFactory.NewGenerateServerXmlForDownWithService(_taltalixScheme, _period, _dataArea,
                                                                            _clientXml, _entityKeys, fmdmCode);
        }

        public void GenerateData(IContext context)
        {
            base.GenerateData(context);

        }

        void ITransferForService.DataToDb(IContext context)
        {
            DataToDb(context);
        }
        #endregion
        /// <summary>
        /// 获取其它文件，如客户端xml，表间关系，转换规则
        /// </summary>
        /// <param name="context"></param>
        protected override void GetOtherSystemParams(IContext context)
        {
            string nbTaskPath = TaltalixDownConst.GetDownLoadRootFolder(JobCredential);
            // This only builds the path to MapClient.xml under the job's download root; nothing
            // here checks that the file exists.
            _clientXml = System.IO.Path.Combine(nbTaskPath, "MapClient.xml");
        }
        /// <summary>
        /// 解析客户端xml、连接信息、上传方案等
        /// </summary>
        /// <param name="context"></param>
        protected override bool ParserOtherSystemParams(IContext context)
        {
            // The parsed values are assigned to the shared fields before the base parser runs, so
            // the base version sees this job's period, area, keys and form definitions.
            TransferForService transfarForService = new TransferForService(_clientXml, _taskId, context, false);
            _period = transfarForService.Period;
            _dataArea = transfarForService.DataArea;
            _entityKeys = transfarForService.EntityKeys;
            _formDefines = transfarForService.FormDefines;
            return base.ParserOtherSystemParams(context);
        }
        protected override void PrepareConfigFile(IContext context)
        {
            // This is set before calling the base so that the base preparation runs with
            // task-folder copying switched off.
            _isCopyTaskFolder = false;
            base.PrepareConfigFile(context);
        }
        protected override void DataToDb(IContext context)
        {
            // This records only a finish log entry, flagged for both the database log and the UI;
            // this override writes no transfer data itself.
            var info = new LogInfoForShow(CaltaFen.ROL.Definitions.LogKind.ImportExport, ResGenerateData.GenerateData, ResGenerateData.DataTransferFinish, _moduleName, Context.GetRolContext(context).UserID)
            {
                IsLogToDb=true,
                IsShowInUi=true
            };
            LogInfos.Add(info);


        }
    }
}
