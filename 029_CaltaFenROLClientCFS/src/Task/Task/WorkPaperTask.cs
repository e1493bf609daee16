/*
 * Client-side access to work paper data. The constructor obtains an IWorkPaperProvider proxy,
 * which GetData, GetInvestData, GetSubjectWorkPaper and GetSubjectWorkPaperByRuleId use, unpacking
 * a CttQueryArgs into the service's separate parameters. The other methods create a new proxy for
 * another service interface on each call and return its result. Apart from that one proxy, the
 * class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Interfaces;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.Communicate;

namespace CaltaFen.ROL.Client.CFS.Task.Task
{
    public class WorkPaperTask
    {
        private readonly IWorkPaperProvider provider = null;
        public WorkPaperTask()
        {
            provider = Proxy.GetInstance<IWorkPaperProvider>();
        }
        public WorkPaperData GetData(CttQueryArgs args)
        {
            // Only the DWZDM codes of the joined companies are sent, in their original order.
            List<string> mainCldCompList = args.JoinCldCompList.Select(s => s.DWZDM).ToList();
            return provider.GetCommonWorkPaperData(args.TaskID,args.CompVersionId,args.CurrentPeriod,args.DataAreaCode,args.CldCompInfo, mainCldCompList);

        }

        /// <summary>
        /// 获取投资底稿原始数据
        /// </summary>
        /// <returns></returns>
        public WorkPaperData GetInvestData(CttQueryArgs args, List<string> subjects, int CmpVersionId)
        {
            // The company version comes from the CmpVersionId parameter, not from
            // args.CompVersionId.
            return provider.GetInvestWorkPaperSourceData(args.TaskID, args.CurrentPeriod, args.DataAreaCode,
                subjects, CmpVersionId, args.CldCompInfo);
        }



        public InvestWorkPaperList GetInvestWorkPaperItems(CttQueryArgs args)
        {
            // A new IInvestWorkPaperProvider proxy is obtained on each call. The joined company
            // list is passed whole rather than reduced to codes as in GetData.
            var temp_Provider = Proxy.GetInstance<IInvestWorkPaperProvider>();
            return temp_Provider.GetInvestWorkPaperItems(args.CurrentPeriod, args.TaskID, args.MainCompInfo, args.JoinCldCompList);

        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <returns></returns>
        private string Serialize(Object obj)
        {
            // Null input gives null rather than an empty string.
            if (obj == null)
                return null;

            // The stream is closed in the finally block, so it is released even when serialization
            // throws.
            MemoryStream stream = new MemoryStream();
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
                xmlSerializer.Serialize(xmlTextWriter, obj);
                stream = (MemoryStream)xmlTextWriter.BaseStream;
                UTF8Encoding utf8Encoding = new UTF8Encoding();
                // The XML bytes written to the stream are decoded back into a string as UTF-8.
                return utf8Encoding.GetString(stream.ToArray());
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// 查询会计科目
        /// </summary>
        /// <returns></returns>
        public List<Subject> GetDefaultSubjectVersion(int cldId)
        {
            ISubject provider = Proxy.GetInstance<ISubject>();
            return provider.GetDefaultSubjectVersion(cldId);
        }

        public CldSystem GetCldSystemByID(int cldId)
        {
            ICldSystem provider = Proxy.GetInstance<ICldSystem>();
            return provider.GetCldSystemById(cldId);
        }


        /// <summary>
        /// 获取指定科目底稿明细
        /// </summary>
        /// <param name="subjectCode">科目代码</param>
        /// <param name="cldEntityCode">合并单位代码</param>
        /// <param name="joinEntityCode">参与合并单位列表</param>
        /// <param name="args">查询条件</param>
        /// <returns></returns>
        public CttSubItems[] GetSubjectWorkPaper(string subjectCode, string cldEntityCode, List<string> joinEntityCode, CttQueryArgs args)
        {
            // args.CldSystemID is parsed with int.Parse, which throws FormatException for
            // non-numeric text and ArgumentNullException for null. GetSubjectWorkPaperByRuleId
            // below does the same.
            return provider.GetSubjectWorkPaper(subjectCode, cldEntityCode, joinEntityCode,args.TaskID,args.CurrentPeriod,args.DataAreaCode,int.Parse(args.CldSystemID),args.CompVersionId);
        }

        /// <summary>
        /// 获取指定规则底稿的明细
        /// </summary>
        /// <param name="ruleId"></param>
        /// <param name="cldEntityCode"></param>
        /// <param name="joinEntityCode"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public CttSubItems[] GetSubjectWorkPaperByRuleId(int ruleId, string cldEntityCode, List<string> joinEntityCode, CttQueryArgs args)
        {
            return provider.GetSubjectWorkPaperByRuleId(ruleId, cldEntityCode, joinEntityCode, args.TaskID, args.CurrentPeriod, args.DataAreaCode, int.Parse(args.CldSystemID), args.CompVersionId);
        }

        /// <summary>
        /// 获取投资底稿规则集合
        /// </summary>
        /// <param name="CldID"></param>
        /// <returns></returns>
        public Dictionary<CFSRule, List<CFSRuleDetail>> GetInvestRuleList(int CldID)
        {
            IRule ruleProvider = Proxy.GetInstance<IRule>();
            IRuleDetail ruleDetailProvider = Proxy.GetInstance<IRuleDetail>();

            Dictionary<CFSRule, List<CFSRuleDetail>> ruleList = new Dictionary<CFSRule, List<CFSRuleDetail>>();
            // Only rules of type RuleType.Own are loaded. Each rule needs its own detail call, so
            // N rules cost N + 1 service calls.
            var rlist = ruleProvider.GetAllOneKindRuleList(CldID, RuleType.Own);
            foreach (CFSRule rule in rlist)
            {
                
                IList<CFSRuleDetail> detailList = ruleDetailProvider.GetAllRuleDetailList(rule.ID);
                // Dictionary.Add throws ArgumentException if an equal rule key appears twice, and
                // a null detail list makes ToList throw ArgumentNullException.
                ruleList.Add(rule, detailList.ToList());
            }


            return ruleList;
        }

        //获得报表样式
        public List<ManuscriptStyle> GetAllManuscriptStyles(int cldSystemId)
        {
            // Style lookups obtain a new IManuscriptStyle proxy on each call; GetSubjectIItems
            // below does the same.
            IManuscriptStyle provider = Proxy.GetInstance<IManuscriptStyle>();
            return provider.GetAllManuscriptStyles(cldSystemId);
        }

        public List<SubjectItem> GetSubjectIItems(int cldSystemId, int manuscriptStyleId)
        {
            IManuscriptStyle provider = Proxy.GetInstance<IManuscriptStyle>();
            return provider.GetSubjectIItems(cldSystemId, manuscriptStyleId);
        }
    }
}
