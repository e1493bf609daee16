/*
 * A tree control model that subscribes to reset messages during initialisation and copies their
 * selected and unfolded keys into its provider.
 */
using System;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using System.Web;
using CaltaFen.JavaLib.Json;
using CaltaFen.Library;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.EntityTree
{
    [Model]
    public class EntityTree_Entitys_WebTreeControlModel : TreeModel
    {
        public override void OnInit(HttpContext context)
        {
            base.OnInit(context);
            this.Register<MSGResetEntityTree>(this.OnResetEntityTree);
        }


        private void OnResetEntityTree(object sender, MSGResetEntityTree msg)
        {
            // IndexOf returning 0 means Name starts with ModelNameBase, so one message resets
            // every model whose name shares that prefix.
            if (this.Name.IndexOf(msg.ModelNameBase) == 0)
            {
                this.Provider.SelectedKeys = msg.SelectedKeys;
                // The flat key array becomes the single row of a jagged array; null stays null.
                this.Provider.UnfoldedKeys=msg.UnfoldedKeys == null ? null :  new string[1][] { msg.UnfoldedKeys};
            }                            
        }
    }
}
