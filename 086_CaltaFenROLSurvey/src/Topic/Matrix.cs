/*
 * Models matrix topics with row entries in OptionsX and column entries in OptionsY, keeping one
 * control for each row-column pair at the dimension GetDim builds from the two bindings. The
 * single-choice class uses radio controls; the multi-choice subclass only switches the control
 * type to checkbox and changes its topic type. Entries and the Transposed flag round-trip through
 * XML, and the lookup methods map a pair to its dimension or link id. ResetControlls keeps
 * bindings and controls in step, which CopyTopic uses to give a copy fresh bindings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;

namespace CaltaFen.ROL.Survey.Topic
{
    /// <summary>
    /// 矩阵单项抽象类
    /// </summary>
    public class MatrixSingleChoice : TopicBase, IMatrixChoice
    {
        #region 常数

        /// <summary>
        /// Control type used for every cell; it is set by the constructors and copied by CopyTopic,
        /// so a copy keeps radio or checkbox.
        /// </summary>
        protected CtrlType OptType { get; set; }

        #endregion 常数

        /// <summary>
        /// 题目横向选项
        /// </summary>
        public List<TopicOptionBase> OptionsX { get; set; }

        /// <summary>
        /// 题目纵向选项
        /// </summary>
        public List<TopicOptionBase> OptionsY { get; set; }

        /// <summary>
        /// 是否转置，默认不转置
        /// </summary>
        public bool Transposed { get; set; }

        public override void FromXml(XmlElement node)
        {
            base.FromXml(node);
            // A missing or invalid transposed attribute makes bool.Parse throw; row and column
            // entries are appended to the existing lists.
            Transposed = bool.Parse(node.GetAttribute("transposed"));
            var xNodeList = node.SelectNodes("optionxs/option");
            if (xNodeList != null)
                foreach (XmlNode item in xNodeList)
                {
                    var option = new TopicOptionBase();
                    option.FromXml((XmlElement)item);
                    OptionsX.Add(option);
                }
            xNodeList = node.SelectNodes("optionys/option");
            if (xNodeList != null)
                foreach (XmlNode item in xNodeList)
                {
                    var option = new TopicOptionBase();
                    option.FromXml((XmlElement)item);
                    OptionsY.Add(option);
                }
        }

        public override XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement ele = base.ToXml(xmlDoc);
            ele.SetAttribute("transposed", Transposed.ToString());

            XmlElement xEle = xmlDoc.CreateElement("optionxs");
            ele.AppendChild(xEle);
            foreach (TopicOptionBase option in OptionsX)
            {
                xEle.AppendChild(option.ToXml(xmlDoc));
            }

            XmlElement yEle = xmlDoc.CreateElement("optionys");
            ele.AppendChild(yEle);
            foreach (TopicOptionBase option in OptionsY)
            {
                yEle.AppendChild(option.ToXml(xmlDoc));
            }
            return ele;
        }

        public MatrixSingleChoice()
        {
            TopicType = TopicType.MatrixSingleChoice;
            OptionsX = new List<TopicOptionBase>();
            OptionsY = new List<TopicOptionBase>();
            OptType = CtrlType.ct_Radio;
        }

        /// <summary>
        /// With true, all controls are cleared, every row is bound to a new row dimension and every
        /// column to a new column dimension, and the full cross product is added: 2 rows and 3
        /// columns give 6 controls titled from GetTitle. With false, the method reconciles. A
        /// control survives only when its dimension matches a pair whose row and column are both
        /// bound. Unbound entries then get new dimensions, and every pair is updated or added.
        /// Adding one column to a 2x3 matrix keeps the 6 old cells and adds 2.
        /// </summary>
        public override void ResetControlls(bool clearControlls)
        {
            if (clearControlls)
            {
                Controlls.ClearAll();
                var creater = new DimValueCreater(Controlls);
                foreach (TopicOptionBase rowOption in OptionsX)
                {
                    rowOption.BindingControl = creater.NewRowDim();
                }
                foreach (TopicOptionBase colOption in OptionsY)
                {
                    colOption.BindingControl = creater.NewColDim();
                }
                foreach (TopicOptionBase rowOption in OptionsX)
                {
                    foreach (TopicOptionBase colOption in OptionsY)
                    {
                        string dim = GetDim(rowOption.BindingControl, colOption.BindingControl);
                        AddDimension(dim, GetTitle(rowOption.Title, colOption.Title), OptType);
                    }
                }
            }
            else
            {
                //遍历获取控件Dimension
                var dimHashSet = new System.Collections.Generic.HashSet<string>();
                foreach (TopicOptionBase rowOption in OptionsX)
                {
                    // Pairs involving an unbound row or column are not kept here; they get
                    // controls in the add step below.
                    if (!string.IsNullOrEmpty(rowOption.BindingControl))
                    {
                        foreach (TopicOptionBase colOption in OptionsY)
                        {
                            if (!string.IsNullOrEmpty(colOption.BindingControl))
                            {
                                string dim = GetDim(rowOption.BindingControl, colOption.BindingControl);
                                if (!dimHashSet.Contains(dim))
                                    dimHashSet.Add(dim);
                            }
                        }
                    }
                }
                //删除控件
                List<ICtrlBase> controlls = new List<ICtrlBase>(Controlls.GetAllOptions());
                // Iterates a snapshot in reverse so removals from Controlls leave the loop intact.
                for (int i = controlls.Count - 1; i >= 0; i--)
                {
                    ICtrlBase one = controlls[i];
                    if (!dimHashSet.Contains(one.Dimension))
                    {
                        Controlls.Remove(one.Dimension);
                    }
                }

                //新增控件
                var creater = new DimValueCreater(Controlls);
                foreach (TopicOptionBase rowOption in OptionsX)
                {
                    if (string.IsNullOrEmpty(rowOption.BindingControl))
                    {
                        rowOption.BindingControl = creater.NewRowDim();
                    }
                }
                foreach (TopicOptionBase colOption in OptionsY)
                {
                    if (string.IsNullOrEmpty(colOption.BindingControl))
                    {
                        colOption.BindingControl = creater.NewColDim();
                    }
                }

                //更新控件属性和增加控件
                foreach (TopicOptionBase rowOption in OptionsX)
                {
                    foreach (TopicOptionBase colOption in OptionsY)
                    {
                        string dim = GetDim(rowOption.BindingControl, colOption.BindingControl);
                        if (Controlls.ContainsKey(dim))
                        {
                            UpdateDimension(dim, GetTitle(rowOption.Title, colOption.Title), OptType);
                        }
                        else
                        {
                            AddDimension(dim, GetTitle(rowOption.Title, colOption.Title), OptType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string unless both entries are non-null and bound; the control at that
        /// dimension is not checked.
        /// </summary>
        public string GetDimensionName(TopicOptionBase rowOption, TopicOptionBase colOption)
        {
            if (rowOption == null || colOption == null || string.IsNullOrEmpty(rowOption.BindingControl) || string.IsNullOrEmpty(colOption.BindingControl))
            {
                return string.Empty;
            }
            string dim = GetDim(rowOption.BindingControl, colOption.BindingControl);
            return dim;
        }

        /// <summary>
        /// Returns 0 when either entry is null or unbound or the lookup yields null; otherwise
        /// returns the cell control's link id.
        /// </summary>
        public int GetDataLinkId(TopicOptionBase rowOption, TopicOptionBase colOption)
        {
            if (rowOption == null || colOption == null || string.IsNullOrEmpty(rowOption.BindingControl) || string.IsNullOrEmpty(colOption.BindingControl))
            {
                return 0;
            }

            string dim = GetDim(rowOption.BindingControl, colOption.BindingControl);
            var one = Controlls[dim];
            if (one != null)
                return one.LinkId;
            return 0;
        }

        /// <summary>
        /// Copies keep the control type and Transposed flag. Copied entries have fresh Ids and no
        /// binding, so rebuilding with true gives the copy its own dimensions and controls.
        /// </summary>
        public override TopicBase CopyTopic()
        {
            var topic = base.CopyTopic();
            var matrixChoice = (MatrixSingleChoice)topic;
            matrixChoice.OptType = OptType;
            matrixChoice.Transposed = Transposed;

            OptionsX.ForEach(p => matrixChoice.OptionsX.Add(p.CopyOption()));
            OptionsY.ForEach(p => matrixChoice.OptionsY.Add(p.CopyOption()));
            matrixChoice.ResetControlls(true);
            return matrixChoice;
        }
    }

    /// <summary>
    /// 矩阵复选
    /// </summary>
    public class MatrixMultiChoice : MatrixSingleChoice
    {
        public MatrixMultiChoice()
        {
            // Runs after the base constructor has set radio and the single-choice type, so these
            // assignments take effect.
            OptType = CtrlType.ct_CheckBox;
            TopicType = TopicType.MatrixMultiChoice;
        }
    }
}
