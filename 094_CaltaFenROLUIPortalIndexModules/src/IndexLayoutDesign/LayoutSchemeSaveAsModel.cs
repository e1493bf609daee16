/*
 * Backs the "save scheme as" dialog. On the first request it reads the scheme with the provider's
 * id and puts its definition and title into the provider. A "Confirm" command inserts a copy under
 * the title the user entered. When the insert returns a positive id, it sends
 * LayoutSchemeSaveAsMsg with that id, which LayoutPanel handles by copying its windows into the
 * new scheme, and asks the dialog to close.
 */
using System;
using System.Web;

using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;



using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    [Model]
    public class LayoutSchemeSaveAsModel : WebForm<ILayoutSchemeSaveAsProvider>, ICommand
    {
        public LayoutSchemeSaveAsModel(string name, ScopeCode scope) : base (name, scope)
        {

        }

        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                IRunTimeCharacterNoticeController manager =
               CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();

                // The definition kept here is the one that SchemeSaveAs later copies.
                CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme table = manager.GetOneLayoutScheme(Provider.LayoutSchemeId);

                Provider.CurrentSchemeDefine = table;

                Provider.schemetitle = table.Title;
            }
        }

        #region ICommand Members

        public override void Command()
        {
            // Any other command name does nothing.
            if (Provider.CommandName.Equals("Confirm"))
            {
                SchemeSaveAs();
            }
        }



        private void SchemeSaveAs()
        {
            IRunTimeCharacterNoticeController manager =
                CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();

            //复制出一个新的对象作为另存为的新方案，防止影响原来的方案
            CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme ret = new CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme();

            ret.CopyFrom(Provider.CurrentSchemeDefine);
           
            
            ret.Title = Provider.schemetitle;
            // Clearing Order and setting ID to 0 makes the insert create a new record rather than
            // reuse the source scheme's identity.
            ret.Order = null;
            ret.ID = 0;

            int retn = manager.InsertLayoutScheme(ret);

            // A positive return value is taken as the new scheme id. Zero or less shows an alert
            // and leaves the dialog open.
            if (retn > 0)
            {
                SendMessage(new LayoutSchemeSaveAsMsg(retn));
                Provider.CloseWindow = "close";
            }
            else
            {
                Provider.AlertMsg = "方案信息另存为失败！";
             
            }
        }


        #endregion
    }
}
