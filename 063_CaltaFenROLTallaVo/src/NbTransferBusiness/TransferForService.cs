/*
 * Reads the period, data area and entity codes from a client xml made on the NB side, checks the
 * period against the task, and loads the task's forms. All the work happens in the constructor, so
 * an instance that was built has every property set.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.DataTransfer.TransferBusiness;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    /// <summary>
    /// 服务方式传输时，从NB生成的客户端xml中读出时期、数据域、单位和表单
    /// </summary>
    public class TransferForService
    {
        /// <summary>时期</summary>
        public string Period { get; private set; }

        /// <summary>数据域代码</summary>
        public string DataArea { get; private set; }

        /// <summary>客户端xml中的单位代码</summary>
        public List<string> EntityKeys { get; private set; }

        /// <summary>任务的全部表单，有效表单由GenerateServerXml按客户端xml筛选</summary>
        public List<FormDefine> FormDefines { get; private set; }

        /// <summary>
        /// 解析客户端xml并检查时期；上传时客户端xml中必须有单位
        /// </summary>
        public TransferForService(string clientXml, int taskId, IContext context, bool isUp)
        {
            // Fails early with the path as FileName so the caller sees which file is missing.
            if (!File.Exists(clientXml))
            {
                throw new FileNotFoundException("", clientXml);
            }
            IClientParseXml parseXml = TransferFactory.CreateClientParseXmlObj(clientXml);
            ClientRootInfo rootInfo = parseXml.GetLoadRootInfo();
            Period = rootInfo.Period;
            // A missing data area code becomes an empty string, so CheckPeriod and users of
            // DataArea never get null.
            DataArea = rootInfo.DataAreaCode ?? string.Empty;
            XmlDataTransform.CheckPeriod(Period, taskId, DataArea, context);

            EntityKeys = parseXml.GetAllEntityInfos().Select(info => info.DWZDM).ToList();
            // Downloads (isUp false) may have no entities, while uploads stop with
            // ArgumentException.
            if (isUp && EntityKeys.Count == 0)
            {
                throw new System.ArgumentException("没有任何单位。");
            }
            FormDefines = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController()
                .QueryAllFormDefinesByTask(taskId).ToList();
        }
    }
}
