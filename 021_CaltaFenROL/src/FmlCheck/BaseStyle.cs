using System.Web;

namespace CaltaFen.ROL.FmlCheck
{
    /// <summary>
    /// Supplies the HTML fragments that build the nested check result list and the statistics list.
    /// Each Start member must be paired with its matching End member at the same level, or the
    /// markup is left unbalanced.
    /// </summary>
    public interface BaseStyle
    {
        #region 公共样式格式

        #region 校验列表样式

        /// <summary>
        /// 校验列表第一层li开始
        /// </summary>
        string FirstLiStaticStart { get; }

        /// <summary>
        /// 校验列表第一层div开始
        /// </summary>
        string FirstDivStaticStart { get; }

        /// <summary>
        /// 根据单位表标题颜色设置第一层li样式
        /// </summary>
        /// <param name="entityColor"></param>
        /// <returns></returns>
        string GetFirstLiStart(string entityColor);

        /// <summary>
        /// 校验列表第一层li结束
        /// </summary>
        string FirstLiEnd { get; }

        /// <summary>
        /// 校验列表第二层ul开始
        /// </summary>
        string SecondUlStart { get; }

        /// <summary>
        /// 校验列表第二层ul结束
        /// </summary>
        string SecondUlEnd { get; }

        /// <summary>
        /// 校验列表第二层li开始
        /// </summary>
        string SecondLiStart { get; }

        /// <summary>
        /// 校验列表第二层li结束
        /// </summary>
        string SecondLiEnd { get; }


        /// <summary>
        /// Returns the opening tag of a second-level list item coloured by the given value. The
        /// caller must close it with SecondLiEnd.
        /// </summary>
        string GetSecondLi(string color);

        /// <summary>
        /// 校验列表第三层ul开始
        /// </summary>
        string ThirdUlStart { get; }

        /// <summary>
        /// 校验列表第三层ul结束
        /// </summary>
        string ThirdUlEnd { get; }

        /// <summary>
        /// 校验列表第三层ul错误开始
        /// </summary>
        string ThirdUlErrorStart { get; }

        /// <summary>
        /// 校验列表第三层ul警告开始
        /// </summary>
        string ThirdUlWarningStart { get; }

        /// <summary>
        /// 校验列表第三层ul提示开始
        /// </summary>
        string ThirdUlPromptStart { get; }

        /// <summary>
        /// 校验列表第三层li开始
        /// </summary>
        string ThirdLiStart { get; }

        /// <summary>
        /// 校验列表第三层li结束
        /// </summary>
        string ThirdLiEnd { get; }

        /// <summary>
        /// 根据公式方案标题颜色设置第三层错误数据开始
        /// </summary>
        /// <param name="formColor"></param>
        /// <returns></returns>
        string GetThirdErrorDataStart(string formColor);

        /// <summary>
        /// 校验列表第三层错误数据结束
        /// </summary>
        string ThirdErrorDataEnd { get; }


        /// <summary>
        /// 根据公式方案标题颜色设置第三层公式表达式开始
        /// </summary>
        /// <param name="formColor"></param>
        /// <returns></returns>
        string GetThirdErrorExprStart(string formColor);

        /// <summary>
        /// 校验列表第三层公式表达式结束
        /// </summary>
        string ThirdErrorExprEnd { get; }

        /// <summary>
        /// 根据公式方案标题颜色设置第三层公式名称开始
        /// </summary>
        /// <param name="formColor"></param>
        /// <returns></returns>
        string GetThirdFmlExplainStart(string formColor);

        /// <summary>
        /// 校验列表第三层公式名称结束
        /// </summary>
        string ThirdFmlExplainEnd { get; }

        /// <summary>
        /// 校验列表标题样式
        /// </summary>
        string TitleClass { get; }

        #endregion 校验列表样式

        #region 统计样式

        /// <summary>
        /// 统计第一层ul开始
        /// </summary>
        string FirstUlStaticStart { get; }

        /// <summary>
        /// 统计第一层ul结束
        /// </summary>
        string FirstUlStaticEnd { get; }

        /// <summary>
        /// 统计第一层的第一个li开始
        /// </summary>
        string StFirstLiStart { get; }

        /// <summary>
        /// 统计第一层的第一个li结束
        /// </summary>
        string StFirstLiEnd { get; }

        /// <summary>
        /// 统计列表第二层ul开始
        /// </summary>
        string StSecondUlStart { get; }

        /// <summary>
        /// 统计列表第二层ul结束
        /// </summary>
        string StSecondUlEnd { get; }

        /// <summary>
        /// 统计第二层第一个li开始
        /// </summary>
        string StSecondLiStart { get; }

        /// <summary>
        /// 统计第二层第一个li结束
        /// </summary>
        string StSecondLiEnd { get; }

        /// <summary>
        /// 统计列表第三层ul开始
        /// </summary>
        string StThirdUlStart { get; }

        /// <summary>
        /// 统计列表第三层ul结束
        /// </summary>
        string StThirdUlEnd { get; }

        /// <summary>
        /// 统计第三层li开始
        /// </summary>
        string StThirdLiStart { get; }


        /// <summary>
        /// 统计第三层li结束
        /// </summary>
        string StThirdLiEnd { get; }

        /// <summary>
        /// 校验列表第四层ul开始
        /// </summary>
        string StForthUlStart { get; }

        /// <summary>
        /// 校验列表第四层ul结束
        /// </summary>
        string StForthUlEnd { get; }

        /// <summary>
        /// 统计第四层li开始
        /// </summary>
        string StForthLiStart { get; }

        /// <summary>
        /// 统计第四层li结束
        /// </summary>
        string StForthLiEnd { get; }

        /// <summary>
        /// 校验列表第四层li错误开始
        /// </summary>
        string StForthLiErrorStart { get; }

        /// <summary>
        /// 校验列表第四层li警告开始
        /// </summary>
        string StForthLiWarningStart { get; }

        /// <summary>
        /// 校验列表第四层li提示开始
        /// </summary>
        string StForthLiPromptStart { get; }

        #endregion 统计样式

        #endregion 公共样式

    }
}
