/*
 * Declares the shared types of the formula check layer: a delegate that logs one error with its
 * dimension values, expression and error data; a delegate called when a check finishes; interfaces
 * for the entities and forms to check; a finish hook for error processors; a way to clone an error
 * processor and read its total error count; and an enum of write-back button styles.
 */
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using CaltaFen.JavaLib;
using CaltaFen.JavaLib.concurrent.atomic;
using CaltaFen.Nep;
using CaltaFen.Nep.Utils;
using CaltaFen.Nep.Utils.Param;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.SystemOption.SystemConfigure;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// Each call carries one error: the current dimension values, the check expression and its
    /// error text.
    /// </summary>
    internal delegate void LogCheckErrorAction(IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData);

    internal delegate void CheckFinishedAction(IContext context);

    public interface ICheckEntitys
    {
        IList<string> Entitys { get; }

        string GetCheckEntityInfo();

        bool IsWorkFlow { get; set; }

        FormulaCheckKind FormulaCheckKind { get; set; }
    }

    /// <summary>
    /// Each member has an explicit number from 0 to 6, so a cast from int selects a style by value,
    /// and renumbering changes which style a stored number picks.
    /// </summary>
    public enum WriteBackButtonStyle
    {
        NoShowAnyButton = 0,
        ShowWriteBackButton = 1,
        ShowPassAndNoPassButton = 2,
        /// <summary>
        /// All: the value CsDataInputFmlPlugin.ViewErrorExpler uses.
        /// </summary>
        All = 3,
        /// <summary>
        /// None: the value DataInputFmlPlugin.ShowCheckResult uses.
        /// </summary>
        None = 4,
        /// <summary>
        /// Write back always show: the value ManagerForm.GetCheckResultUrl uses.
        /// </summary>
        WriteBackAlwaysShow = 5,
        /// <summary>
        /// Write back and delete check and close: the value ManagerForm.GetCheckResultUrl uses.
        /// </summary>
        WriteBackAndDeleteCheckAndClose = 6,
    }

    public interface ICheckForms
    {
        List<int> FormIds { get; }

        bool IsAllForm { get; }
    }

    internal interface ICheckErrorProcessorWithEx
    {
        void CheckFinishedWithEx(IContext context);
    }

    internal interface ICloneCheckErrorProcessBase
    {
        CheckErrorProcessBase Clone();

        int TotalErrorCount { get; }
    }
}
