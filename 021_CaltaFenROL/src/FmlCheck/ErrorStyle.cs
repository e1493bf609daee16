/*
 * Builds inline-styled HTML tag fragments for showing check results as nested ul/li lists. Each
 * start fragment formats a style attribute from one or more named entries of a style dictionary,
 * and each end fragment is a fixed string. Every lookup goes through the virtual StyleSearch
 * property, so ErrorExportStyle changes the look of every fragment just by returning its own
 * dictionary with smaller fonts, while it inherits all the tag-building code. Nesting is not
 * tracked here, so start and end fragments must be paired by whoever concatenates them. The error,
 * warning and prompt colors come from CheckSysOption when each dictionary is built.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.FmlCheck
{
    public class ErrorStyle : BaseStyle
    {
        /// <summary>
        /// Single point for all style lookups: the base returns ErrorStyle's dictionary, and an
        /// override swaps in another one for every inherited builder at once. Any key read below
        /// must exist in the dictionary returned, or the indexer throws KeyNotFoundException.
        /// </summary>
        protected virtual Dictionary<string, string> StyleSearch
        {
            get { return StyleDic; }
        }

        /// <summary>
        /// Creates a new map from style names to CSS declaration text. Entries mapped to an empty
        /// string must still exist, because the builders look them up unconditionally and simply
        /// insert nothing.
        /// </summary>
        private  static Dictionary<String, String> GetNoStyleDicNoPadding()
        {
            Dictionary<String, String> dic = new Dictionary<String, String>();
            dic["checkResultTopUlStyle"] = "";
            dic["CR_B_FirstLi_Style"] = "font-size:18px;color:#0000FF;margin-top:7px;";
            dic["CR_B_FirstDiv_Style"] = "font-size:16px;color:#0000FF;padding-left:5px;padding-top:2px;";
            dic["CR_FirstLi_Style"] = "font-size:18px;margin-top:6px;";
            dic["CR_FirstDiv_Style"] = "font-size:16px;";
            dic["CR_FirstLi_OtherStyle"] = "";
            dic["CR_FirstLi_Base_Style"] = "";
            dic["CR_SecondUl_Style"] = "";
            dic["CR_SecondLi_Style"] = "font-size:16px;";
            dic["CR_ThirdUl_Style"] = "";
            dic["CR_ThirdUl_Error_Style"] = "";
            dic["CR_ThirdUl_Warning_Style"] = "";
            dic["CR_ThirdUl_Prompt_Style"] = "";
            dic["CR_ThirdLi_Style"] = "font-size:16px;";
            dic["CR_ThirdLi_EE_Style"] = "font-size:16px;";
            dic["CR_ThirdLi_ED_Style"] = "font-size:16px;";
            dic["CR_ThirdLi_FE_Style"] = "font-size:16px;";
            dic["CR_ST_FirstLi_OtherStyle"] = "";
            dic["CR_ST_FirstLi_Style"] = "font-size:18px;color:#0000FF;margin-top:7px;";
            dic["CR_ST_SecondUl_Style"] = "";
            dic["CR_ST_SecondLi_Style"] = "font-size:17px;color:#000080;margin-top:4px;";
            dic["CR_ST_ThirdUl_Style"] = "";
            dic["CR_ST_ThirdLi_Style"] = "font-size:16px;color:#000080;margin-top:3px;";
            dic["span"] = "font-size:10px;color:#000080;";
            dic["CR_ST_ForthUl_Style"] = "";
            dic["CR_ST_ForthLi_Style"] = "font-size:15px;";
            dic["CR_ST_ForthLi_Style_BlackColor"] = "color:Black;";
            dic["CR_Title"] = "font-size:26px;margin-top:10px;";
            // These colors are read from CheckSysOption once, when the dictionary is built, and
            // are wrapped as color:X with no trailing semicolon; the fourth-level builders place
            // them last in the attribute, where none is needed.
            dic["CR_ST_ForthLiError_Style"] = string.Format("color:{0}", ROL.SystemOption.CheckSysOption.ErrorColor);
            dic["CR_ST_ForthLiWarning_Style"] = string.Format("color:{0}", ROL.SystemOption.CheckSysOption.WarningColor);
            dic["CR_ST_ForthLiPrompt_Style"] = string.Format("color:{0}", ROL.SystemOption.CheckSysOption.PromptColor);

            return dic;
        }
        /// <summary>
        /// Built once when the type is initialized and shared by every ErrorStyle instance;
        /// ErrorExportStyle keeps a separate field, so entries here do not affect the export look.
        /// </summary>
        static Dictionary<String, String> StyleDic = GetNoStyleDicNoPadding();

        /// <summary>
        /// 登记表第一级节点开始标签
        /// </summary>
        public String FirstLiStaticStart
        {
            get
            {
                // Two entries are joined after a leading space, so with these values the result is
                // <li style=' font-size:18px;color:#0000FF;margin-top:7px; '>.
                return string.Format("<li style=' {0} {1}'>", StyleSearch["CR_B_FirstLi_Style"], StyleSearch["CR_FirstLi_Base_Style"]);
            }
        }

        /// <summary>
        /// 登记表第一级节点的 div
        /// </summary>
        public String FirstDivStaticStart
        {
            // Opens a div for which this class offers no closing fragment.
            get { return string.Format("<div style='{0}'>", StyleSearch["CR_B_FirstDiv_Style"]); }
        }

        /// <summary>
        /// 审核表的 第一级节点开始标签
        /// </summary>
        public String GetFirstLiStart(string entityColor)
        {
            // Empty entries only add spaces, so for example GetFirstLiStart("red") yields <li
            // style=' font-size:18px;margin-top:6px;  color:red'>. The color text is inserted as
            // given and must be a CSS color value.
            return string.Format("<li style=' {0} {1} color:{2}'>", StyleSearch["CR_FirstLi_Style"], StyleSearch["CR_FirstLi_OtherStyle"], entityColor);
        }

        /// <summary>
        /// 第一级结束标签
        /// </summary>
        public string FirstLiEnd
        {
            get { return "</li>"; }
        }

        #region 第二层
        /// <summary>
        /// 第二层 ul 开始标签
        /// </summary>
        public String SecondUlStart
        {
            get { return (string.Format("<ul style='{0} '>", StyleSearch["CR_SecondUl_Style"])); }
        }

        /// <summary>
        /// 第二层 ul 结束标签
        /// </summary>
        public string SecondUlEnd
        {
            get { return "</ul>"; }
        }


        /// <summary>
        /// 第二层 li 开始标签
        /// </summary>
        public string SecondLiStart
        {
            get { return String.Format("<li style='{0} '>", StyleSearch["CR_SecondLi_Style"]); }
        }

        /// <summary>
        /// 第二层 li 结束标签
        /// </summary>
        public string SecondLiEnd
        {
            get { return "</li>"; }
        }

        /// <summary>
        /// 得到带颜色的第二层 li 样式属性
        /// </summary>
        public String GetSecondLi(string color)
        {
            // Returns only the attribute text, with a leading space so it can follow a tag name
            // directly. For example "<li" + GetSecondLi("#FF0000") + ">" gives <li
            // style='font-size:16px; color:#FF0000'>.
            return string.Format(" style='{0} color:{1}'", StyleSearch["CR_SecondLi_Style"], color);
        }

        /// <summary>
        /// 第二层 li 的样式属性
        /// </summary>
        public String SecondLi
        {
            // Same attribute as GetSecondLi but without a color, so the li inherits its color from
            // the enclosing element under CSS rules.
            get { return string.Format(" style='{0} '", StyleSearch["CR_SecondLi_Style"]); }
        }
        #endregion

        #region 第三层错误数据的点击标题
        /// <summary>
        /// 第三层 ul 开始标签
        /// </summary>
        public String ThirdUlStart
        {
            get { return string.Format("<ul style=' {0} '>", StyleSearch["CR_ThirdUl_Style"]); }
        }

        /// <summary>
        /// 第三层 ul 结束标签
        /// </summary>
        public string ThirdUlEnd
        {
            get { return "</ul>"; }
        }

        /// <summary>
        ///  第三层 错误的结果标签
        /// </summary>
        public string ThirdUlErrorStart
        {
            // Joins the level-specific entry with the shared third-level ul entry; all four of
            // these entries are empty in both dictionaries, so the error, warning and prompt
            // variants give the same tag <ul style='   '>.
            get { return string.Format("<ul style='{0} {1}  '>", StyleSearch["CR_ThirdUl_Error_Style"], StyleSearch["CR_ThirdUl_Style"]); }
        }

        /// <summary>
        ///  第三层 警告 的结果标签
        /// </summary>
        public string ThirdUlWarningStart
        {
            get { return string.Format("<ul style='{0} {1}  '>", StyleSearch["CR_ThirdUl_Warning_Style"], StyleSearch["CR_ThirdUl_Style"]); }
        }
        /// <summary>
        /// 第三层 提示
        /// </summary>
        public string ThirdUlPromptStart
        {
            get { return string.Format("<ul style='{0} {1}  '>", StyleSearch["CR_ThirdUl_Prompt_Style"], StyleSearch["CR_ThirdUl_Style"]); }
        }

        /// <summary>
        /// 第三层 li 开始标签
        /// </summary>
        public string ThirdLiStart
        {
            get { return String.Format("<li style='{0} '>", StyleSearch["CR_ThirdLi_Style"]); }
        }

        /// <summary>
        /// 第三层 li 结束标签
        /// </summary>
        public string ThirdLiEnd
        {
            get { return "</li>"; }
        }

        #endregion

        #region 第三层错误数据

        /// <summary>
        /// 第三层 错误数据的 li 开始标签
        /// </summary>
        public String GetThirdErrorDataStart(string formColor)
        {
            // The level-specific entry comes first and CR_ThirdLi_Style second, so under CSS the
            // later font-size wins where both set one; in both dictionaries they hold the same
            // size.
            return string.Format("<li style='{0} {1} color:{2} '>", StyleSearch["CR_ThirdLi_ED_Style"], StyleSearch["CR_ThirdLi_Style"], formColor);
        }
        public string ThirdErrorDataEnd
        {
            get { return "</li>"; }
        }

        #endregion

        #region 第三层错误表达式

        /// <summary>
        /// 第三层 错误表达式的 li 开始标签
        /// </summary>
        public String GetThirdErrorExprStart(string formColor)
        {
            // Same composition as GetThirdErrorDataStart, but with the EE entry in front.
            return string.Format("<li style='{0} {1} color:{2} '>", StyleSearch["CR_ThirdLi_EE_Style"], StyleSearch["CR_ThirdLi_Style"], formColor);
        }
        public string ThirdErrorExprEnd
        {
            get { return "</li>"; }
        }

        #endregion

        #region 第三层检查公式的说明

        /// <summary>
        /// 第三层 公式说明 li 开始标签
        /// </summary>
        public String GetThirdFmlExplainStart(string formColor)
        {
            // Same composition again, but with the FE entry in front.
            return string.Format("<li style='{0} {1} color:{2} '>", StyleSearch["CR_ThirdLi_FE_Style"], StyleSearch["CR_ThirdLi_Style"], formColor);
        }
        public string ThirdFmlExplainEnd
        {
            get { return "</li>"; }
        }

        #endregion

        /// <summary>
        /// 标题的样式属性
        /// </summary>
        public string TitleClass
        {
            // Returns an attribute string, not a class name, padded with spaces so it can sit
            // between a tag name and the closing >; for ErrorStyle this is style =
            // 'font-size:26px;margin-top:10px;'.
            get { return (String.Format(" style = '{0}' ", StyleSearch["CR_Title"])); }
        }

        #region 静态表格中使用的样式
        /// <summary>
        /// 第一级 ul 的开始
        /// </summary>
        public string FirstUlStaticStart
        {
            // Outer list start for the static-table layout; its entry is empty in both
            // dictionaries, so it renders as <ul style=''>.
            get { return string.Format("<ul style='{0}'>", StyleSearch["checkResultTopUlStyle"]); }
        }
        /// <summary>
        /// 第一级 ul 的结束
        /// </summary>
        public string FirstUlStaticEnd
        {
            get { return "</ul>"; }
        }


        #region 登记表的几层
        /// <summary>
        /// 登记表 第一层 li 的开始标签
        /// </summary>
        public string StFirstLiStart
        {
            // The St builders read only CR_ST_ entries, apart from the builders above, so the two
            // layouts can be restyled separately.
            get { return string.Format("<li style='{0} {1}   '>", StyleSearch["CR_ST_FirstLi_Style"], StyleSearch["CR_ST_FirstLi_OtherStyle"]); }
        }
        /// <summary>
        /// 登记表 第一层 li 的结束标签
        /// </summary>
        public string StFirstLiEnd
        {
            get { return "</li>"; }
        }


        /// <summary>
        /// 登记表 第二层 ul 开始标签
        /// </summary>
        public string StSecondUlStart
        {
            get { return string.Format("<ul style='{0}  '>", StyleSearch["CR_ST_SecondUl_Style"]); }
        }
        /// <summary>
        /// 登记表 第二层 ul 结束标签
        /// </summary>
        public string StSecondUlEnd
        {
            get { return "</ul>"; }
        }


        /// <summary>
        /// 登记表 第二层 li 的开始标签
        /// </summary>
        public string StSecondLiStart
        {
            get { return string.Format("<li style='{0}  '>", StyleSearch["CR_ST_SecondLi_Style"]); }
        }
        /// <summary>
        /// 登记表 第二层 li 的结束标签
        /// </summary>
        public string StSecondLiEnd
        {
            get { return "</li>"; }
        }


        /// <summary>
        /// 登记表 第三层 ul 开始标签
        /// </summary>
        public string StThirdUlStart
        {
            get { return string.Format("<ul style='{0} '>", StyleSearch["CR_ST_ThirdUl_Style"]); }
        }
        /// <summary>
        /// 登记表 第三层 ul 结束标签
        /// </summary>
        public string StThirdUlEnd
        {
            get { return "</ul>"; }
        }


        /// <summary>
        /// 登记表 第三层 li 的开始标签
        /// </summary>
        public string StThirdLiStart
        {
            get { return string.Format("<li style='{0}  '>", StyleSearch["CR_ST_ThirdLi_Style"]); }
        }
        /// <summary>
        /// 登记表 第三层 li 的结束标签
        /// </summary>
        public string StThirdLiEnd
        {
            get { return "</li>"; }
        }

        #region 第四层


        /// <summary>
        /// 登记表 第四层 ul 开始标签
        /// </summary>
        public string StForthUlStart
        {
            get { return string.Format("<ul style='{0}  '>", StyleSearch["CR_ST_ForthUl_Style"]); }
        }
        /// <summary>
        /// 登记表 第四层 ul 结束标签
        /// </summary>
        public string StForthUlEnd
        {
            get { return "</ul>"; }
        }

        /// <summary>
        /// 登记表 第四层 li 的开始标签
        /// </summary>
        public string StForthLiStart
        {
            // Adds the black-color entry, so plain fourth-level items override any color they
            // would inherit from the #000080 third level.
            get { return string.Format("<li style='{0} {1}'>", StyleSearch["CR_ST_ForthLi_Style"], StyleSearch["CR_ST_ForthLi_Style_BlackColor"]); }
        }
        /// <summary>
        /// 登记表 第四层 li 的结束标签
        /// </summary>
        public string StForthLiEnd
        {
            get { return "</li>"; }
        }



        /// <summary>
        /// 登记表 第四层 错误 li 的开始标签
        /// </summary>
        public string StForthLiErrorStart
        {
            // The error, warning and prompt variants swap the black entry for the matching
            // CheckSysOption color; with an ErrorColor of red, the error tag is <li style='
            // font-size:15px; color:red '>.
            get { return string.Format("<li style=' {0} {1} '>", StyleSearch["CR_ST_ForthLi_Style"], StyleSearch["CR_ST_ForthLiError_Style"]); }
        }
        /// <summary>
        /// 登记表 第四层 警告 li 的开始标签
        /// </summary>
        public string StForthLiWarningStart
        {
            get { return string.Format("<li style='{0} {1} '>", StyleSearch["CR_ST_ForthLi_Style"], StyleSearch["CR_ST_ForthLiWarning_Style"]); }
        }
        /// <summary>
        /// 登记表 第四层 提示 li 的开始标签
        /// </summary>
        public string StForthLiPromptStart
        {
            get { return string.Format("<li style='{0} {1} '>", StyleSearch["CR_ST_ForthLi_Style"], StyleSearch["CR_ST_ForthLiPrompt_Style"]); }
        }
        #endregion
        #endregion
        #endregion
    }
    /// <summary>
    /// Inherits every tag builder and differs only in the dictionary it supplies. For example,
    /// SecondLiStart gives &lt;li style='font-size:10px;color:#00008B; '&gt; here but &lt;li
    /// style='font-size:16px; '&gt; in ErrorStyle.
    /// </summary>
    public class ErrorExportStyle : ErrorStyle
    {
        /// <summary>
        /// This override redirects every inherited lookup; the StyleDic it returns is this class's
        /// own field, because ErrorStyle's field of the same name is private and not visible here.
        /// </summary>
        protected override Dictionary<string, string> StyleSearch
        {
            get { return StyleDic; }
        }
        /// <summary>
        /// Has the same key set as ErrorStyle's builder, so every inherited lookup finds an entry;
        /// sizes are smaller, and some entries add a color the screen version lacks.
        /// </summary>
        private static Dictionary<String, String> GetNoStyleDicNoPadding()
        {
            Dictionary<String, String> dic = new Dictionary<String, String>();
            dic["checkResultTopUlStyle"] = "";
            dic["CR_B_FirstLi_Style"] = "font-size:12px;color:#0000FF;margin-top:7px;";
            dic["CR_B_FirstDiv_Style"] = "font-size:10px;color:#0000FF;padding-left:5px;padding-top:2px;";
            // GetFirstLiStart still overrides this blue, because it appends color:{entityColor}
            // after it and the later declaration wins.
            dic["CR_FirstLi_Style"] = "font-size:12px;color:#0000FF;margin-top:6px;";
            dic["CR_FirstDiv_Style"] = "font-size:10px;";
            dic["CR_FirstLi_OtherStyle"] = "";
            dic["CR_FirstLi_Base_Style"] = "";
            dic["CR_SecondUl_Style"] = "";
            dic["CR_SecondLi_Style"] = "font-size:10px;color:#00008B;";
            dic["CR_ThirdUl_Style"] = "";
            dic["CR_ThirdUl_Error_Style"] = "";
            dic["CR_ThirdUl_Warning_Style"] = "";
            dic["CR_ThirdUl_Prompt_Style"] = "";
            dic["CR_ThirdLi_Style"] = "font-size:10px;";
            dic["CR_ThirdLi_EE_Style"] = "font-size:10px;";
            dic["CR_ThirdLi_ED_Style"] = "font-size:10px;";
            dic["CR_ThirdLi_FE_Style"] = "font-size:10px;";
            dic["CR_ST_FirstLi_OtherStyle"] = "";
            dic["CR_ST_FirstLi_Style"] = "font-size:12px;color:#0000FF;margin-top:7px;";
            dic["CR_ST_SecondUl_Style"] = "";
            dic["CR_ST_SecondLi_Style"] = "font-size:10px;color:#000080;margin-top:4px;";
            dic["CR_ST_ThirdUl_Style"] = "";
            dic["CR_ST_ThirdLi_Style"] = "font-size:10px;color:#000080;margin-top:3px;";
            dic["span"] = "font-size:10px;color:#000080;";
            dic["CR_ST_ForthUl_Style"] = "";
            dic["CR_ST_ForthLi_Style"] = "font-size:10px;";
            dic["CR_ST_ForthLi_Style_BlackColor"] = "color:Black;";
            dic["CR_Title"] = "font-size:20px;margin-top:10px;";
            dic["CR_ST_ForthLiError_Style"] = string.Format("color:{0}", ROL.SystemOption.CheckSysOption.ErrorColor);
            dic["CR_ST_ForthLiWarning_Style"] = string.Format("color:{0}", ROL.SystemOption.CheckSysOption.WarningColor);
            dic["CR_ST_ForthLiPrompt_Style"] = string.Format("color:{0}", ROL.SystemOption.CheckSysOption.PromptColor);

            return dic;
        }
        /// <summary>
        /// Initialized once for this type, apart from ErrorStyle's dictionary, so each type reads
        /// the CheckSysOption colors when its own dictionary is built.
        /// </summary>
        static Dictionary<String, String> StyleDic = GetNoStyleDicNoPadding();
    }
}
