/*
 * Carries the formula report text built by ShowAnalDetailForm to its view.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using com.miletra.expression.gs;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.BLL;
using com.miletra.expression.executors;
using com.miletra.expression.parsing.gs;
using com.miletra.expression.entities;
using com.miletra.expression.syntaxtree;
using com.miletra.expression.handling;
using com.miletra.expression.classtypes;
using com.miletra.expression.interfaces;
using com.miletra.expression.parsing;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public class ShowAnalDetailFormProvider : CaltaFen.ROL.UI.Controls.WebFromProvider, IShowAnalDetailFormProvider
    {
        /// <summary>
        /// Newline-separated text with one block per cell, built in ShowAnalDetailForm.OnLoad. It
        /// stays unset when the parameters could not be read.
        /// </summary>
        public string FormulasInfo { get; set; }
    }
}
