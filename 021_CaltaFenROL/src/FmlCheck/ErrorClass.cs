/*
 * Supplies the fixed HTML pieces that render check results in the UI as nested lists, with the
 * look coming from CSS class names rather than inline styles. Each level has a start string and a
 * matching end string, and the caller must emit them in nesting order: first ul, first li, second
 * ul, second li, third ul, third li. A separate St hierarchy follows the same pattern and goes one
 * level deeper. The Get methods take a colour argument but return the same markup whatever is
 * passed, so colour is left to the stylesheet.
 */
namespace CaltaFen.ROL.FmlCheck
{
    /// <summary>
    /// UI页面使用class增加style
    /// </summary>
    public class ErrorClass : BaseStyle
    {
        /// <summary>
        /// CR_B_First_Li CR_B_FirstLi_Style CR_FirstLi_Base_Style
        /// </summary>
        public string FirstLiStaticStart
        {
            get
            {
                // Opens a first-level item with the B class set and, unlike GetFirstLiStart, takes
                // no argument; any of the bare </li> end strings closes it.
                return "<li class='CR_B_First_Li CR_B_FirstLi_Style CR_FirstLi_Base_Style'>";
            }
        }

        /// <summary>
        /// CR_First_Div CR_B_FirstDiv_Style
        /// </summary>
        public string FirstDivStaticStart
        {
            get
            {
                // Opens a div rather than a list item; every end string in this class closes a ul
                // or an li, so the matching </div> must come from the caller.
                return "<div class='CR_First_Div CR_B_FirstDiv_Style'>";
            }
        }

        /// <summary>
        /// 一级起始
        /// </summary>
        /// <param name="entityColor">颜色名称</param>
        /// <returns>class</returns>
        public string GetFirstLiStart(string entityColor)
        {
            // entityColor does not affect the result; every call yields the same first-level li
            // with the OtherStyle class.
            return "<li class='CR_First_Li CR_FirstLi_Style CR_FirstLi_OtherStyle'>";
        }

        /// <summary>
        /// 一级结尾
        /// </summary>
        public string FirstLiEnd
        {
            get
            {
                // All li end strings in this class are the same bare tag; the separate names only
                // keep start and end pairs readable where they are used.
                return "</li>";
            }
        }

        /// <summary>
        /// 二级起始
        /// </summary>
        public string SecondUlStart
        {
            get
            {
                // Must be opened inside a first-level li and closed with SecondUlEnd before that
                // li ends.
                return "<ul class='CR_Second_Ul CR_SecondUl_Style'>";
            }
        }

        /// <summary>
        /// 二级结束
        /// </summary>
        public string SecondUlEnd
        {
            get
            {
                return "</ul>";
            }
        }

        /// <summary>
        /// 二级li起始
        /// </summary>
        public string SecondLiStart
        {
            get
            {
                return "<li class='CR_Second_Li CR_SecondLi_Style'>";
            }
        }

        /// <summary>
        /// 二级结尾
        /// </summary>
        public string SecondLiEnd
        {
            get
            {
                return "</li>";
            }
        }

        /// <summary>
        /// 二级li
        /// </summary>
        /// <param name="color">颜色</param>
        /// <returns>class</returns>
        public string GetSecondLi(string color)
        {
            // Returns only a class attribute with a space on each side, meant to go inside a tag
            // the caller writes, for example "<li" + GetSecondLi(c) + ">"; color is not used.
            return " class='CR_Second_Li CR_SecondLi_Style' ";
        }

        /// <summary>
        /// 三级ul起始
        /// </summary>
        public string ThirdUlStart
        {
            get
            {
                return "<ul class='CR_Third_Ul CR_ThirdUl_Style'>";
            }
        }

        /// <summary>
        /// ul结尾标签
        /// </summary>
        public string ThirdUlEnd
        {
            get
            {
                return "</ul>";
            }
        }

        /// <summary>
        /// 三级ul起始标签-Error类型
        /// </summary>
        public string ThirdUlErrorStart
        {
            get
            {
                // The Error, Warning and Prompt variants each add one severity class to the base
                // third-level ul classes, so the stylesheet can colour each severity; all three
                // close with ThirdUlEnd.
                return "<ul class='CR_Third_Ul CR_ThirdUl_Style CR_ThirdUl_Error_Style'>";
            }
        }

        /// <summary>
        /// 三级ul起始标签-Warning类型
        /// </summary>
        public string ThirdUlWarningStart
        {
            get
            {
                return "<ul class='CR_Third_Ul CR_ThirdUl_Style CR_ThirdUl_Warning_Style'>";
            }
        }

        /// <summary>
        /// 三级ul起始标签-prompt类型
        /// </summary>
        public string ThirdUlPromptStart
        {
            get
            {
                return "<ul class='CR_Third_Ul CR_ThirdUl_Style CR_ThirdUl_Prompt_Style'>";
            }
        }

        /// <summary>
        /// 三级li起始标签
        /// </summary>
        public string ThirdLiStart
        {
            get
            {
                return "<li class='CR_Third_Li CR_ThirdLi_Style'>";
            }
        }

        /// <summary>
        /// 三级li结束标签
        /// </summary>
        public string ThirdLiEnd
        {
            get
            {
                return "</li>";
            }
        }

        public string GetThirdErrorDataStart(string formColor)
        {
            // The ED, EE and FE items share the third-level li classes plus one suffix class each;
            // formColor does not change the markup.
            return "<li class='CR_Third_Li CR_ThirdLi_Style CR_ThirdLi_ED_Style'>";
        }

        /// <summary>
        /// 三级li结束标签-Error类型
        /// </summary>
        public string ThirdErrorDataEnd
        {
            get
            {
                return "</li>";
            }
        }


        public string GetThirdErrorExprStart(string formColor)
        {

            return "<li class='CR_Third_Li CR_ThirdLi_Style CR_ThirdLi_EE_Style'>";
        }
        /// <summary>
        /// 错误提示结束
        /// </summary>
        public string ThirdErrorExprEnd
        {
            get
            {
                return "</li>";
            }
        }

        /// <summary>
        /// 检查说明
        /// </summary>
        /// <param name="formColor">页面颜色</param>
        /// <returns>样式</returns>
        public string GetThirdFmlExplainStart(string formColor)
        {
            return "<li class='CR_Third_Li CR_ThirdLi_Style CR_ThirdLi_FE_Style'>";
        }

        /// <summary>
        /// 检查说明结尾标签
        /// </summary>
        public string ThirdFmlExplainEnd
        {
            get
            {
                return "</li>";
            }
        }

        /// <summary>
        /// title Class
        /// </summary>
        public string TitleClass
        {
            get
            {
                // An attribute fragment like GetSecondLi, with a space after class=, which HTML
                // allows.
                return " class= 'CR_Title' ";
            }
        }

        /// <summary>
        /// first ulli start tag
        /// </summary>
        public string FirstUlStaticStart
        {
            get
            {
                // The only string here with double-quoted attributes and an inline style;
                // overflow:auto lets the outermost list scroll when its contents exceed its box.
                return "<ul class=\"checkResultTopUl checkResultTopUlStyle\" style=\"overflow:auto\">";
            }
        }

        /// <summary>
        /// first ulli end tag
        /// </summary>
        public string FirstUlStaticEnd
        {
            get
            {
                return "</ul>";
            }
        }

        /// <summary>
        /// 取值取数一级li起始
        /// </summary>
        public string StFirstLiStart
        {
            get
            {
                // The St strings form a separate hierarchy with their own class prefix, so its
                // levels can be styled apart from the check-result levels.
                return "<li class='CR_ST_First_Li CR_ST_FirstLi_Style CR_ST_FirstLi_OtherStyle'>";
            }
        }

        /// <summary>
        /// 取值取数一级li结束
        /// </summary>
        public string StFirstLiEnd
        {
            get
            {
                return "</li>";
            }
        }

        /// <summary>
        /// 取值取数二级ul起始
        /// </summary>
        public string StSecondUlStart
        {
            get
            {
                return "<ul class='CR_ST_Second_Ul CR_ST_SecondUl_Style'>";
            }
        }

        /// <summary>
        /// 取值取数二级ul结束
        /// </summary>
        public string StSecondUlEnd
        {
            get
            {
                return "</ul>";
            }
        }

        /// <summary>
        /// 取值取数二级li起始
        /// </summary>
        public string StSecondLiStart
        {
            get
            {
                return "<li class='CR_ST_Second_Li CR_ST_SecondLi_Style'>";
            }
        }

        /// <summary>
        /// 取值取数二级li结束
        /// </summary>
        public string StSecondLiEnd
        {
            get
            {
                return "</li>";
            }
        }

        /// <summary>
        /// 取值取数三级ul起始
        /// </summary>
        public string StThirdUlStart
        {
            get
            {
                return "<ul class='CR_ST_Third_Ul CR_ST_ThirdUl_Style'>";
            }
        }

        /// <summary>
        /// 取值取数三级ul结束
        /// </summary>
        public string StThirdUlEnd
        {
            get
            {
                return "</ul>";
            }
        }

        /// <summary>
        /// 取值取数三级li起始
        /// </summary>
        public string StThirdLiStart
        {
            get
            {
                return "<li class='CR_ST_Third_Li CR_ST_ThirdLi_Style'>";
            }
        }

        /// <summary>
        /// 取值取数三级li结束
        /// </summary>
        public string StThirdLiEnd
        {
            get
            {
                return "</li>";
            }
        }

        /// <summary>
        /// 取值取数第四级ul起始
        /// </summary>
        public string StForthUlStart
        {
            get
            {
                // The St hierarchy goes one level deeper than the check-result one, to a fourth ul
                // and li, which close with StForthUlEnd and StForthLiEnd.
                return "<ul class='CR_ST_Forth_Ul CR_ST_ForthUl_Style'>";
            }
        }

        /// <summary>
        /// 取值取数第四级ul结束
        /// </summary>
        public string StForthUlEnd
        {
            get
            {
                return "</ul>";
            }
        }

        /// <summary>
        /// 取值取数第四级li起始
        /// </summary>
        public string StForthLiStart
        {
            get
            {
                return "<li class='CR_ST_Forth_Li CR_ST_ForthLi_Style'>";
            }
        }

        /// <summary>
        /// 取值取数第四级li结束
        /// </summary>
        public string StForthLiEnd
        {
            get
            {
                return "</li>";
            }
        }

        /// <summary>
        /// 取值取数 错误提示
        /// </summary>
        public string StForthLiErrorStart
        {
            get
            {
                // Severity variants of the fourth-level St li, each adding one class to the base
                // fourth-level classes; all close with StForthLiEnd.
                return "<li class='CR_ST_Forth_Li CR_ST_ForthLi_Style CR_ST_ForthLiError_Style'>";
            }
        }

        /// <summary>
        /// 取值取数 警告提示
        /// </summary>
        public string StForthLiWarningStart
        {
            get
            {
                return "<li class='CR_ST_Forth_Li CR_ST_ForthLi_Style CR_ST_ForthLiWarning_Style'>";
            }
        }

        /// <summary>
        /// 取值取数 提示
        /// </summary>
        public string StForthLiPromptStart
        {
            get
            {
                return "<li class='CR_ST_Forth_Li CR_ST_ForthLi_Style CR_ST_ForthLiPrompt_Style'>";
            }
        }
    }
}
