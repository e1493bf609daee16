/*
 * Returns the window properties of the client's layout scheme under SchemePropertyList.
 */
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.Core;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{
    public class CSSelfSetCtrlModal : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "GetSchemeProperty":
                    RunTimeCharacterNoticeController conController = new RunTimeCharacterNoticeController();
                    List<CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme> schemeList = conController.GetAllLayoutScheme();
                    // Only the first scheme returned is used. With no schemes the ID stays 0, and
                    // properties are still requested for that ID.
                    int schemeId = 0;
                    if (schemeList.Count > 0)
                    {
                        schemeId = schemeList[0].ID;
                    }
                    List<CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutSchemeWindowProperty> layoutSchemParams = conController.GetLayoutSchemeWindowPropertyByLayoutSchemeId(schemeId);
                    this.Provider["SchemePropertyList"] = layoutSchemParams;
                    break;

            }
        }
    }
}
