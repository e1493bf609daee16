/*
 * Builds an HTML cross-tabulation of two choice questions of one survey; each cell counts the
 * distinct entities whose answers include both the row's dependent option and the column's
 * independent option. GenerateTableForCrossAnalysis turns each topic into OptionItem lists with
 * GetDimesion. GetTableData then runs a query built by GetDataQuery over the survey's main table,
 * found by GetTableDefine, and groups entity keys by topic plus dimension. The rendering matches
 * those groups to each option's OptionString and intersects them. Every step reads Survey, Period,
 * TaskId and Context, all taken from the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Topic;

namespace CaltaFen.ROL.Survey.Statistical
{
    public class CrossAnalysisSpecimal
    {
        private IRunTimeViewController _viewGetter;
        /// <summary>
        /// 自变量题目
        /// </summary>
        public TopicBase Independent
        {
            get;
            set;
        }

        /// <summary>
        /// 因变量题目
        /// </summary>
        public TopicBase Dependent
        {
            get;
            set;
        }

        /// <summary>
        /// 问卷id
        /// </summary>
        public int Survey
        {
            get;
            set;
        }

        /// <summary>
        /// period  格式：XXXX|WW|1
        /// </summary>
        public string Period
        {
            get;
            set;
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId
        {
            get;
            set;
        }

        /// <summary>
        /// 数据库连接上下文
        /// </summary>
        public IContext Context
        {
            get;
            set;
        }

        /// <summary>
        /// 视图获取接口
        /// </summary>
        private IRunTimeViewController ViewGetter
        {
            get
            {
                if (_viewGetter == null)
                {
                    _viewGetter = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                }
                return _viewGetter;
            }
        }


        public CrossAnalysisSpecimal(TopicBase independent, TopicBase dependent, int survey, string period, int taskId, IContext context)
        {
            Independent = independent;
            Dependent = dependent;
            Survey = survey;
            Period = period;
            Context = context;
            TaskId = taskId;
        }

        /// <summary>
        /// 获取问卷的主表
        /// </summary>
        /// <param name="surveyId">问卷ID</param>
        private TableDefine GetTableDefine(int surveyId)
        {
            // Survey, then its base data region, then that region's single table; this lookup runs
            // once from GetDataQuery and again from GetTableData.
            var sur = SurveyService.GetRunTimeCtrl().QuerySurvey(surveyId);
            var baseRegionID = sur.BaseRegionId;
            var surveyDataRegion = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataRegionDefine(baseRegionID);
            var simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
            return simpleAccess.GetTableByID(surveyDataRegion.SingleTableID);
        }

        /// <summary>
        /// 构造数据查询器
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKeys">主键</param>
        /// <param name="cols">需要查询的列集合</param>
        /// <param name="rows">需要查询的行集合</param>
        /// <returns>数据查询器</returns>
        private IDataQuery GetDataQuery(int taskId, NameValueSet entityKeys, IEnumerable<OptionItem> cols, IEnumerable<OptionItem> rows)
        {
            var tableDefine = GetTableDefine(Survey);

            var query = DefaultDataAccessProvider.NewDataQuery(Context);
            query.DataAreaCode = "";
            query.DefaultTaskId = taskId;
            query.MasterKeys = entityKeys;
            ////增加自变量和因变量过滤条件 目前只支持单选题 TOPIC=XXXX
            query.RowFilter = string.Format("{0}[TOPIC]=\"{1}\" or {0}[TOPIC]=\"{2}\"", tableDefine.TableName, Independent.Key, Dependent.Key);
            // One column per option link, independent options first and then dependent ones, in
            // the order GetTableData passes them.
            foreach (var item in cols)
            {
                //获取数据模型连接定义对象
                var dlinkD = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataLinkDefine(item.LinkId);
                //增加列
                query.AddColumn(dlinkD);
            }
            foreach (var item in rows)
            {
                //获取数据模型连接定义对象
                var dlinkD = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataLinkDefine(item.LinkId);
                //增加列
                query.AddColumn(dlinkD);
            }
            return query;
        }


        /// <summary>
        /// 生成交叉分析的表格
        /// </summary>
        public string GenerateTableForCrossAnalysis()
        {
            // Only single and multiple choice topics yield options; any other type gives an empty
            // list, and the table then has no columns or no rows.
            var independents = GetDimesion(Independent);
            var dependents = GetDimesion(Dependent);
            var table = GetTableData(independents, dependents);


            var stringBuilder = new StringBuilder();

            stringBuilder.Append("<table width='100%' cellspacing='0' cellpadding='0' bordercolor='#BBBBBB' border='1' style='line-height: 150%; border-collapse: collapse;'>");
            //表格头
            stringBuilder.Append("<thead>");
            stringBuilder.Append("<tr class='text2'>");
            // Empty corner cell above the row headers.
            stringBuilder.Append("<th  align='center' bgcolor='#B5DBF4'></th>");
            for (int i = 0; i < independents.Count; i++)
            {
                stringBuilder.Append(string.Format("<th align='center' bgcolor='#B5DBF4' style='line-height: 20px;'>{0}</th>", independents[i].Title));
            }
            stringBuilder.Append("</tr>");

            stringBuilder.Append("</thead>");


            stringBuilder.Append("<tbody>");
            for (int i = 0; i < dependents.Count; i++)
            {
                stringBuilder.Append("<tr  style='background-color: rgb(240, 240, 240);'>");

                // Formatting the OptionItem calls its ToString, so the row header shows the option
                // title.
                stringBuilder.Append(string.Format("<td align='center' style='border: 1px solid #DCDCDC; line-height: 20px;'>{0}</td>", dependents[i]));

                for (int j = 0; j < independents.Count; j++)
                {
                    var dependent = dependents[i].OptionString;
                    var independent = independents[j].OptionString;
                    List<string> deps = new List<string>();
                    List<string> inds = new List<string>();
                    // An option with no answer rows has no entry in the dictionary and counts as
                    // an empty list, which gives 0.
                    if (table.ContainsKey(dependent))
                    {
                        deps = table[dependent];
                    }
                    if (table.ContainsKey(independent))
                    {
                        inds = table[independent];
                    }

                    // Intersect yields the distinct entity keys present for both options. Example:
                    // table["Q2A1"] = [u1, u2] and table["Q1A3"] = [u2, u3] share one entity, so
                    // the cell shows 1.
                    var commonEntities = deps.Intersect(inds);

                    stringBuilder.Append(string.Format("<td  align='center' style='border: 1px solid #DCDCDC; line-height: 20px;'><b>{0}</b></td>", commonEntities.Count()));
                }

                stringBuilder.Append("</tr>");
            }

            stringBuilder.Append("</tbody>");

            stringBuilder.Append("</table>");
            return stringBuilder.ToString();

        }

        /// <summary>
        /// 获取纬度
        /// </summary>
        private string GetDim(string rowDim, string colDim)
        {
            // Column part first, then row part: GetDim("1", "A") returns "A1".
            return string.Format("{0}{1}", colDim, rowDim);
        }

        /// <summary>
        /// 获取题目的纬度
        /// </summary>
        /// <param name="topic">问卷题目</param>
        private List<OptionItem> GetDimesion(TopicBase topic)
        {
            List<OptionItem> dims = new List<OptionItem>();
            int linkId = 0;
            // Example: topic Key Q1 with an option bound to 1 gets Wd A1 and OptionString Q1A1.
            // That is the same string GenerateKey builds from a data row whose topic value is Q1
            // and dimension value is A1.
            if (topic.TopicType == TopicType.SingleChoice)
            {
                var temp = (CaltaFen.ROL.Survey.Topic.SingleChoice)topic;
                var options = temp.OptionsX;
                foreach (var option in options)
                {
                    string dw = GetDim(option.BindingControl, "A");//当填空类型时为“B”，不支持填空时作为“A”来处理

                    // The link ID ties the option to the data link whose column GetDataQuery adds.
                    linkId = temp.GetDataLinkId(option);

                    dims.Add(new OptionItem(option.Id, dw, option.Title, topic.Key, linkId));
                }
            }
            else if (topic.TopicType == TopicType.MultiChoice)
            {
                var temp = (MultiChoice)topic;
                var options = temp.OptionsX;
                foreach (var option in options)
                {
                    string dw = GetDim(option.BindingControl, "A");//当填空类型时为“B”，不支持填空时作为“A”来处理

                    linkId = temp.GetDataLinkId(option);

                    dims.Add(new OptionItem(option.Id, dw, option.Title, topic.Key, linkId));
                }
            }
            return dims;
        }

        /// <summary>
        /// 获取表格数据
        /// </summary>
        private Dictionary<string, List<string>> GetTableData(IEnumerable<OptionItem> cols, IEnumerable<OptionItem> rows)
        {
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            try
            {
                NameValueSet entityKeys = new NameValueSet();
                // Period is parsed into name/value pairs that become the query's MasterKeys.
                entityKeys.ParseString(Period);

                var query = GetDataQuery(TaskId, entityKeys, cols, rows);

                var table = query.ExecuteQuery(Context);

                var tableDefine = GetTableDefine(Survey);
                // Business key field IDs are stored as a semicolon-separated list, and each must
                // parse as an integer or int.Parse throws.
                var bizKeys = tableDefine.BizKeyFieldsStr.Split(';');
                List<FieldDefine> fields = new List<FieldDefine>();
                for (int i = 0; i < bizKeys.Length; i++)
                {
                    var field = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldDefine(int.Parse(bizKeys[i]));
                    fields.Add(field);
                }

                var simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);


                string entityName = DataInputCommon.GetEntityDimName(Context, TaskId, false);
                // The third and fourth business key fields are taken as topic and dimension, so
                // the main table needs at least four business keys in this order. With fewer, the
                // index fails and the catch below returns an empty result.
                string dim1 = simpleAccess.GetFieldDimensionName(fields[2]);//主题
                string dim2 = simpleAccess.GetFieldDimensionName(fields[3]);//维度

                for (int i = 0; i < table.Count; i++)
                {
                    var row = table[i];
                    // Rows are grouped by topic value plus dimension value, the same form as
                    // OptionItem.OptionString; the stored value is the entity's key, read through
                    // the task's entity dimension name.
                    var tempKey = GenerateKey(row.RowKeys[dim1].ToString(), row.RowKeys[dim2].ToString());
                    var tempValue = row.RowKeys[entityName].ToString();
                    if (dic.ContainsKey(tempKey))
                    {
                        var tem = dic[tempKey];
                        // An entity is recorded once per key even if it has several rows for it,
                        // so counts stay per entity.
                        if (!tem.Contains(tempValue))
                        {
                            tem.Add(tempValue);
                        }
                        dic[tempKey] = tem;
                    }
                    else
                    {
                        var tem = new List<string>();
                        tem.Add(tempValue);
                        dic.Add(tempKey, tem);
                    }
                }
                return dic;
            }
            catch (Exception)
            {
            }

            

            // Any exception in querying or grouping is swallowed and the dictionary built so far
            // is returned, so a failed query renders as cells of 0 or partial counts.
            return dic;

        }

        private string GenerateKey(string topic, string wd)
        {
            // Plain concatenation with no separator; topic Q1 and dimension A1 give Q1A1.
            return string.Format("{0}{1}", topic, wd);
        }

    }

    //选项
    public class OptionItem
    {
        /// <summary>
        /// 题目的Key
        /// </summary>
        public string TopicKey
        {
            get;
            set;
        }

        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// 纬度
        /// </summary>
        public string Wd
        {
            get;
            set;
        }


        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// 对应的维度
        /// </summary>
        public int LinkId
        {
            get;
            set;
        }
        //列，行参数
        public string OptionString
        {
            get
            {
                // TopicKey followed by Wd; this is the key looked up in the dictionary from
                // GetTableData.
                return string.Format("{0}{1}", TopicKey, Wd);
            }
        }

        public OptionItem(string id, string dw, string title, string topicKey, int linkId)
        {
            // Parameter order is id, dw, title, topicKey, linkId, and dw is stored as Wd.
            Id = id;
            Wd = dw;
            Title = title;
            TopicKey = topicKey;
            LinkId = linkId;
        }

        public override string ToString()
        {
            // Lets string.Format of an OptionItem write its title into the row header cell.
            return Title;
        }
    }
}
