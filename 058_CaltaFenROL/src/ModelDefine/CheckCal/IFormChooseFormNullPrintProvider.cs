/*
 * Extends the form chooser contract for printing. It adds a flag, read from GetPrintNullForm, for
 * printing empty forms, and two members for the amount unit: its HTML content and its current
 * value.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Common.Grid;
using CaltaFen.ROL.Profile;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.TaskSetting.Interface;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI2.DataEntry;
using CaltaFen.Framework.Common;
using CaltaFen.Framework.Exceptions;
using CaltaFen.Framework.Common.DataBase;
using CaltaFen.ROL.SystemOption.CheckCal;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Common.Interface;
using CaltaFen.Nep.opSession;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI.Model.Common.Export_Import;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
      /// <summary>
      /// ModelProvider names FormChooseNullPrintProvider as the implementing type. The interface
      /// takes every member of IFormChooseFormProvider. AmountUnitHtml and AmountUnit carry no
      /// script attribute; AmountUnit is read and written, while AmountUnitHtml is write-only.
      /// </summary>
      [ModelProvider(typeof(FormChooseNullPrintProvider))]
    public interface IFormChooseFormNullPrintProvider : IFormChooseFormProvider, IWebFormProvider
    {
          /// <summary>
          /// 空表打印信息
          /// </summary>
          [ModelScriptGetter("return this.GetPrintNullForm();")]
          bool IsPrintNullForm { get; }
        /// <summary>
        /// 金额单位内容
        /// </summary>
          string AmountUnitHtml { set; }
          /// <summary>
          /// 界面单位
          /// </summary>
          string AmountUnit { get; set; }
    }
}
