/*
 * Defines the items a user can pick while building a formula. Each item exposes a numeric choose
 * type, two calculation flags, an id, a code, a title, a parent code that places it in a tree, and
 * the JSON string sent to the web page. ChooseItemType names the kinds of pickable data.
 * IChooseResult pairs a choose type with its JSON alone.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FormulaBuild.ModelDefine;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.Nep;
using CaltaFen.Nep.Framework;
using CaltaFen.Nep.Services.EnumDataHandling;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Controls.WebButton;
using CaltaFen.Nep.Logging;
using CaltaFen.ROL.UI.Controls.GridOne;
using CaltaFen.ROL.DataAccess.Functions;
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model {
    /// <summary>
    /// 数据选择类型
    /// </summary>
    enum ChooseItemType {
        /// <summary>
        /// Field through Formular take 0 to 4 in declaration order. NotCurrentType is set apart at
        /// 99 explicitly.
        /// </summary>
        Field, DataLink, SurveyTopic, TopicOption, Formular, NotCurrentType = 99
    }

    /// <summary>
    /// 数据选择项
    /// </summary>
    public interface IChooseItem {

        /// <summary>
        /// A plain int rather than ChooseItemType, so comparing it with an enum member needs a
        /// cast.
        /// </summary>
        int ChooseType { get; }

        bool IsAutoCalCell { get; }

        bool IsCal { get; }

        /// <summary>
        /// Define的ID
        /// </summary>
        string Id {
            get;
        }

        /// <summary>
        /// 数据选项的标识
        /// </summary>
        string Code {
            get;
        }

        /// <summary>
        /// 数据选项的标题
        /// </summary>
        string Title {
            get;
        }

        /// <summary>
        /// 数据选项的父代码
        /// </summary>
        string ParentCode {
            get;
        }

        /// <summary>
        /// 取得存传到Web页面中数据
        /// </summary>
        /// <returns></returns>
        String GetJsonStr();
    }

    /// <summary>
    /// Carries only the type and a JSON payload, with none of IChooseItem's ids or title.
    /// </summary>
    interface IChooseResult {
        int ChooseType { get; }
        string Json { get; }
    }
}
