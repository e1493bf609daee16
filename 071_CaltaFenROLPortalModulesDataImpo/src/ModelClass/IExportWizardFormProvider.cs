/*
 * Provider contract for the multi-step export wizard dialog, bound to ExportWizardFormProvider. A
 * ModelScriptGetterAttribute makes a getter take its value from the named client function, such as
 * onGetStep or onGetAllStepInfo. A ModelScriptSetterAttribute makes a setter call a client
 * function, which is how the server shows warnings, sets titles and URLs, shows progress and
 * closes the dialog. Members without either attribute, such as EntityViewId, InitArgument and
 * FloatRegSettings, have no script attached.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    [ModelProviderAttribute(typeof(ExportWizardFormProvider))]
    public interface IExportWizardFormProvider : IWebFormProvider
    {
        #region properties

        [ModelScriptGetterAttribute("return this.onGetStep();")]
        int Step
        {
            get;
        }
        /// <summary>
        /// Most setters here guard with if(value), so assigning null or an empty string triggers
        /// nothing on the client.
        /// </summary>
        [ModelScriptSetterAttribute("if(value) this.onWarning(value);")]
        String Warning
        {
            set;
            get;
        }

        [ModelScriptSetterAttribute("if(value) this.onSaveStepInfo(value);")]
        string SaveStepInfo
        {
            set;
            get;
        }

        [ModelScriptGetterAttribute("return this.onIsStepStatusChanged();")]
        bool IsChanged
        {
            get;
        }

        string AfterGetStepInfo
        {
            set;
        }

        string EntityViewUrl
        {
            set;
        }
        [ModelScriptGetterAttribute("return this.onGetAllStepInfo();")]
        string[] AllStepInfo
        {
            get;
        }

        [ModelScriptGetterAttribute("return this.onGetEntitySelected();")]
        String[] SelectEntity
        {
            get;
        }

        int EntityViewId
        {
            get;
        }

        [ModelScriptSetterAttribute("if(value) this.onSetCurrentUrl(value);")]
        String CurrentUrl
        {
            set;
        }

        [ModelScriptSetterAttribute("if(value) this.onSetDialogTitle(value);")]
        String[] TitleArray
        {
            set;
        }

        [ModelScriptSetterAttribute("if(value) this.onSetOptionUrl(value);")]
        String optionUrl
        {
            set;
        }

        [ModelScriptSetterAttribute("if(value) this.onCloseWindow(value);")]
        String CloseWindow
        {
            set;
        }

        /// <summary>
        /// onClose is called without the value; the string only has to be truthy to act as a
        /// trigger.
        /// </summary>
        [ModelScriptSetterAttribute("if(value) this.onClose();")]
        String Close
        {
            set;
        }

        [ModelScriptSetterAttribute("if(value) this.GoOnDefaultExec(value);")]
        String GoOnDefault
        {
            set;
        }

        [ModelScriptSetterAttribute("if(value) this.ShowProcess(value);")]
        string ShowProcess
        {
            set;
        }

        [ModelScriptSetterAttribute("if(value) this.ShowWarningAndClose(value);")]
        string ShowWarningAndClose
        {
            set;
        }

        string[] InitArgument
        {
            set;
        }

        /// <summary>
        /// Keyed by int, and unlike the script-bound members it can be both read and written with
        /// no client call attached.
        /// </summary>
        Dictionary<int, FloatRegionSetting> FloatRegSettings
        {
            get;
            set;
        }
        #endregion
    }
}
