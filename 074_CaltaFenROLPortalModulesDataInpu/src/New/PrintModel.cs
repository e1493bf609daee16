/*
 * Runs the print actions of a data-input page. `Init` stores every print template group in the
 * provider under "PrintTempletGroup". It also stores the group flagged `CurGroup` under
 * "CurrentPrintTemplet". `Submit` and `PrintView` find the form selector and form editor models in
 * the domain. They choose a template for the active form from the current group, load it into the
 * editor, and then print or preview. Both of these read "CurrentPrintTemplet", so their result
 * depends on what `Init` left there.
 */
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.New
{
    public class PrintModel : Model
    {
        /// <summary>
        /// One runtime controller is created per model instance when it is constructed. It serves
        /// both the template-group listing in `OnInit` and the per-form template lookups.
        /// </summary>
        private readonly IPrintTempletRunTimeController _runtime =
            PrintTempletManagerFactory.NewInstance().GetRuntimeController();

        /// <summary>
        /// Action names other than the three handled here are ignored without any effect.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "Init":
                    OnInit();
                    break;
                case "Submit":
                    OnSubmit();
                    break;
                case "PrintView":
                    OnPrintView();
                    break;
            }
        }

        private void OnPrintView()
        {
            var modelSelector = Domain.FindModel("ModelNFormSelectorBase") as IModel;

            var formSelector = modelSelector.Origin<IFormSelector>();
            var modelEditor = Domain.FindModel("ModelNFormEditor") as IModel;
            var formEditor = modelEditor.Origin<IPFSFormEditor>();

            // The cast passes null through. A null value means no current group, so the editor
            // falls back to its default print layout.
            var printTempletGroup = (PrintTempletGroup) Provider["CurrentPrintTemplet"];



            // The selector and the editor must both resolve. Otherwise nothing is loaded and only
            // an alert is set.
            if (formEditor != null && formSelector != null)
            {
                // The load is chosen in three ways. With no group, or a group with an empty title,
                // the default is loaded. With a titled group, the template for that group ID and
                // the active form is loaded if one exists, and the default is loaded if not.
                if (printTempletGroup == null)
                {
                    formEditor.PrintLoad();
                }
                else if (!string.IsNullOrEmpty(printTempletGroup.Title))
                {
                    var templet = _runtime.QueryPrintTempletByFormId(printTempletGroup.ID, formSelector.ActiveFormId);
                    if (templet != null)
                    {

                        // Records in the provider whether the template is custom. Null print data
                        // or labels are passed to the editor as empty strings.
                        Provider["IsCustomTemplet"] = templet.IsCustomTemplet;
                        formEditor.PrintLoad(templet.PrintData ?? "",
                            templet.PrintLabels ?? "", templet.IsCustomTemplet);
                    }
                    else
                    {
                        formEditor.PrintLoad();
                    }
                }
                else
                {
                    formEditor.PrintLoad();
                }
                // The preview runs after whichever load branch was taken.
                formEditor.PrintView();
            }
            else
            {
                // Sets an alert saying the print information could not be obtained and asking the
                // user to contact the administrator.
                Provider["AlertMsg"] = "获取打印信息失败，请与管理员联系。";
            }
        }

        /// <summary>
        /// Repeats `OnPrintView` step for step but ends in `Print` instead of `PrintView`. A change
        /// to the template choice has to be made in both methods.
        /// </summary>
        private void OnSubmit()
        {
            var modelSelector = Domain.FindModel("ModelNFormSelectorBase") as IModel;

            var formSelector = modelSelector.Origin<IFormSelector>();
            var modelEditor = Domain.FindModel("ModelNFormEditor") as IModel;
            var formEditor = modelEditor.Origin<IPFSFormEditor>();

            var printTempletGroup = (PrintTempletGroup)Provider["CurrentPrintTemplet"];
            if (formEditor != null && formSelector != null)
            {
                if (printTempletGroup == null)
                {
                    formEditor.PrintLoad();
                }
                else if (!string.IsNullOrEmpty(printTempletGroup.Title))
                {
                    var templet = _runtime.QueryPrintTempletByFormId(printTempletGroup.ID, formSelector.ActiveFormId);
                    if (templet != null)
                    {
                        Provider["IsCustomTemplet"] = templet.IsCustomTemplet;
                        formEditor.PrintLoad(templet.PrintData ?? "",
                            templet.PrintLabels ?? "",templet.IsCustomTemplet);
                    }
                    else
                    {
                        formEditor.PrintLoad();
                    }
                }
                else
                {
                    formEditor.PrintLoad();
                }
                formEditor.Print();
            }
            else
            {
                Provider["AlertMsg"]= "获取打印信息失败，请与管理员联系。";
            }
        }

        /// <summary>
        /// The loop overwrites the provider entry on each match, so the last group flagged
        /// `CurGroup` wins. If no group is flagged, "CurrentPrintTemplet" keeps whatever value it
        /// had before.
        /// </summary>
        private void OnInit()
        {
             Provider["PrintTempletGroup"] = _runtime.GetAllPrintTempletGroup();
            foreach (var printTempletGroup in _runtime.GetAllPrintTempletGroup())
            {
                if (printTempletGroup.CurGroup)
                {
                    Provider["CurrentPrintTemplet"] = printTempletGroup;
                }
            }
        }
    }
}
