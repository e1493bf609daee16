/*
 * Serves as the base class for survey topics: it holds the title, number, type, required flag and
 * a collection of option controls, and reads and writes them as a "topic" XML element. Subclasses
 * use the virtual members GetCtrl, ResetControlls, CreateDefaultRules, GetTopicName, ToXml,
 * FromXml and CopyTopic to change behaviour. Matrix subclasses use GetDim, GetTitle, AddDimension
 * and UpdateDimension to build row-and-column option controls. GenerateStaticalModel turns the
 * options into a statistics model with one node per option. A new instance gets a fresh Key and
 * shows its number by default.
 */
using System;
using System.Xml;
using CaltaFen.ROL.Survey.Statistical;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Topic;

namespace CaltaFen.ROL.Survey.Definition
{
    public class TopicBase:ITopicBase
    {
        public TopicBase()
        {
            this.Controlls = new ControlCollection();
            // Each new topic gets a freshly generated key. FromXml replaces it with the stored
            // one.
            this.Key = com.miletra.util.OrderGenerator.NewStringOrder();
            ShowNO = true;
        }

        public string Key
        {
            get;
            set ;
        }
        public string ParentKey
        {
            get;
            set;
        }
        /// <summary>
        /// 选项集合
        /// </summary>
        public IControlCollection Controlls
        {
            get;
            set;
        }
        /// <summary>
        /// 题目标题
        /// </summary>
        public string Title
        {
            get;
            set;
        }
        /// <summary>
        /// 显示视图
        /// </summary>
        public int SelectViewId
        {
            get;
            set;

        }
        /// <summary>
        /// 是否显示序号
        /// </summary>
        public bool ShowNO
        {
            get;
            set;
        }
        /// <summary>
        /// 题目序号
        /// </summary>
        public string TopicNO
        {
            get;
            internal set;
        }
        /// <summary>
        /// 获取拼写好的题目名称：序号、题目标题、类型 可供页面显示
        /// </summary>
        /// <returns></returns>
        public string GetWholeTitle()
        {
            string title = string.Empty;
            // Label topics show only their title. Other types append the type name in brackets,
            // and types not listed in GetTopicName give an empty bracket pair.
            if (this.TopicType == TopicType.Label)
            {
                title = Title;
            }
            else
            {
                title = Title + "[" + GetTopicName(this.TopicType) + "]";
            }
            // For example, Title "Age", type SingleChoice and TopicNO "3" give "3、Age[单选题]". With
            // ShowNO false the result is "Age[单选题]", and with an empty TopicNO no number or
            // separator is added.
            string wholeTitle = string.IsNullOrEmpty(TopicNO) ? title : TopicNO + "、" + title;

            if (!ShowNO) return title;
            return wholeTitle;
        }


        public string TopicName
        {
            get
            {
                return GetTopicName(this.TopicType);
            }
        }

        public StatiscalTopic GenerateStaticalModel()
        {
            StatiscalTopic stopic = new StatiscalTopic();
            // All three display flags start on. Each option becomes one node that carries its
            // LinkId, Dimension and Title.
            stopic.DisplayAccounting = true;
            stopic.DisplayQuantity = true;
            stopic.DisplayScore = true;
            stopic.Title = this.Title;
            stopic.TopicId = this.Id;
            stopic.TopicType = this.TopicType;
            stopic.Key = this.Key;
            foreach (ICtrlBase opt in this.Controlls.GetAllOptions())
            {
                StatiscalNode node = new StatiscalNode();
                node.LinkId = opt.LinkId;
                node.Dimension = opt.Dimension;
                node.Title = opt.Title;
                stopic.Nodes.Add(node);
            }
            return stopic;
        }

        #region
        /// <summary>
        /// 获得题目类型
        /// </summary>
        /// <param name="type">题目类型枚举</param>
        /// <returns>题目类型名称</returns>
        protected virtual string GetTopicName(TopicType type)
        {
            string topicName = string.Empty;
            switch (type)
            {
                case TopicType.SingleChoice:
                    topicName = "单选题";
                    break;
                case TopicType.MultiChoice:
                    topicName = "多选题";
                    break;
                case TopicType.SingleText:
                    topicName = "单行文本题";
                    break;
                case TopicType.MultiText:
                    topicName = "简答题";
                    break;
                case TopicType.MatrixSingleChoice:
                    topicName = "矩阵单选题";
                    break;
                case TopicType.MatrixMultiChoice:
                    topicName = "矩阵多选题";
                    break;
                case TopicType.Order:
                    topicName = "排序题";
                    break;
                case TopicType.Enumerate:
                    topicName = "枚举题";
                    break;
                case TopicType.Weighing:
                    topicName = "比重题";
                    break;
                case TopicType.UpLoad:
                    topicName = "文件上传";
                    break;
            }
            return topicName;
        }
        #endregion
        /// <summary>
        /// 题目类型
        /// </summary>
        public TopicType TopicType
        {
            get;
            set;
        }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description 
        {
            get;
            set ;
        }
        /// <summary>
        /// 是否必填项
        /// </summary>
        public bool Required
        {
            get;
            set;
        }

        /// <summary>
        /// 数据集ID
        /// </summary>
        public int Id { get; set; }
        #region 序列化
        public virtual XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement subNode = xmlDoc.CreateElement("topic");
            subNode.SetAttribute("title",this.Title);
            subNode.SetAttribute("key",this.Key);
            subNode.SetAttribute("id",this.Id.ToString());
            // Booleans are written with bool.ToString() ("True"/"False"), which bool.Parse in
            // FromXml reads back.
            subNode.SetAttribute("showNo", ShowNO.ToString());
            subNode.SetAttribute("topicNo", TopicNO);
            subNode.SetAttribute("selectViewId", SelectViewId.ToString());
            // The type is stored as its integer value. SurveyBase reads this attribute before
            // creating the topic instance.
            subNode.SetAttribute("type", ((int)this.TopicType).ToString());
            subNode.SetAttribute("required", Required.ToString());
            subNode.SetAttribute("desc", Description);
            XmlElement optNode = xmlDoc.CreateElement("controlls");
            foreach (ICtrlBase item in this.Controlls.GetAllOptions())
            {
                optNode.AppendChild(item.ToXml(xmlDoc));
            }
            subNode.AppendChild(optNode);
            return subNode;      
        }

        public virtual void FromXml(XmlElement xmlElement)
        {
            this.Id = Int32.Parse(xmlElement.GetAttribute("id"));
            this.Key = xmlElement.GetAttribute("key");            
            this.Title = xmlElement.GetAttribute("title");
            this.Description = xmlElement.GetAttribute("desc");
            // A missing required attribute means false, and a missing showNo attribute means true.
            this.Required = !string.IsNullOrEmpty(xmlElement.GetAttribute("required")) && bool .Parse(xmlElement.GetAttribute("required"));
            int type = Int32.Parse(xmlElement.GetAttribute("type"));
            ShowNO = string.IsNullOrEmpty(xmlElement.GetAttribute("showNo")) || Boolean.Parse(xmlElement.GetAttribute("showNo"));
            // An empty topicNo leaves the current TopicNO unchanged.
            if (!string.IsNullOrEmpty(xmlElement.GetAttribute("topicNo")))
            {
                 TopicNO= xmlElement.GetAttribute("topicNo");
            }
            if (xmlElement.HasAttribute("selectViewId"))
            {
                SelectViewId = Int32.Parse(xmlElement.GetAttribute("selectViewId"));
            }

            this.TopicType = (TopicType)type;
            // Only "controll" elements directly under "controlls" are read. Each one is added to
            // the existing collection, so calling FromXml twice on the same instance duplicates
            // the options.
            XmlNodeList optNodes = xmlElement.SelectNodes("controlls/controll");
            if (optNodes == null) return;
            foreach (XmlElement ele in optNodes)
            {
                ICtrlBase opt = new CtrlBase();
                opt.FromXml(ele);
                Controlls.AddCtrl(opt);
            }
        }
        #endregion
        public virtual ICtrlBase GetCtrl(int idxOptX, int idxOptY)
        {
            return null;
        }
        /// <summary>
        /// 重置题目的选项集合
        /// </summary>
        public virtual void ResetControlls(bool clearControlls)
        {

        }
        /// <summary>
        /// 矩阵的时候，行列交叉的答案，组成的dimension
        /// </summary>
        /// <param name="rowDim"></param>
        /// <param name="colDim"></param>
        /// <returns></returns>
        protected string GetDim(string rowDim, string colDim)
        {
            

            // The column part comes first. For example, row "1" and column "A" give "A1".
            return string.Format("{0}{1}", colDim, rowDim);
        }

        /// <summary>
        /// 矩阵的时候，行列交叉的答案，组成的标题
        /// </summary>
        /// <param name="rowTitle"></param>
        /// <param name="colTitle"></param>
        /// <returns></returns>
        protected string GetTitle(string rowTitle, string colTitle)
        {
            // The column comes first here as well. For example, row "Service" and column "Good"
            // give "Good-Service".
            return string.Format("{0}-{1}", colTitle, rowTitle);
        }
        public virtual StatiscalBase CreateDefaultRules(int survey, string surveyCode, string guid)
        {
            return null;
        }

        public virtual TopicBase CopyTopic()
        {
            // Only the description, required flag, view id, number visibility and a title prefixed
            // with "复制_" are copied. Id, Key, TopicNO and the option controls are not copied.
            TopicBase newTopic = TopicFactory.CreateToipic(this.TopicType);
            newTopic.Description = this.Description;
            newTopic.Required = this.Required;
            newTopic.SelectViewId = this.SelectViewId;
            newTopic.ShowNO = this.ShowNO;
            newTopic.Title = "复制_"+this.Title;
            return newTopic;

        }
        /// <summary>
        /// 添加维度
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="title"></param>
        protected void AddDimension(string dimension, string title, CtrlType ctrlType)
        {
            ICtrlBase ctrl = new CtrlBase();
            // Key and Dimension are set to the same value, which lets UpdateDimension find the
            // control by dimension through the collection indexer.
            ctrl.Dimension = ctrl.Key = dimension;
            // Formatting with "{0}" turns a null title into an empty string.
            ctrl.Title = String.Format("{0}",  title);
            ctrl.OptType = ctrlType;
            this.Controlls.AddCtrl(ctrl);
        }
        /// <summary>
        /// 修改维度
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="title"></param>
        protected void UpdateDimension(string dimension, string title, CtrlType ctrlType)
        {
             ICtrlBase ctrl = this.Controlls[dimension];
            // When no control matches the dimension, nothing changes.
            if (ctrl != null)
            {
                ctrl.Title = String.Format("{0}", title);
                ctrl.OptType = ctrlType;
            }
        }
    }
}
