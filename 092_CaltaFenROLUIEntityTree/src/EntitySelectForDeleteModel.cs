/*
 * Collects the checked entities and the delete-user choice from a confirmation form. On the
 * "Delete" command it hands them on as a BatchDeleteEntityMsg and then asks the window to close.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using System.Collections;

namespace CaltaFen.ROL.UI.EntityTree
{
    #region Model Provider
    /// <summary>
    /// Web model provider class
    /// </summary>
    public class EntitySelectForDeleteProvider : WebFromProvider, IEntitySelectForDeleteProvider
    {

        #region Model context properties
        /// <summary>
        /// an ArrayList include the CheckedEntity
        /// </summary>
        public System.Collections.ArrayList CheckedEntity
        {
            get;
            set;
        }
       /// <summary>
        /// whether delete user
       /// </summary>
        public bool IsDeleteUser
        {
            get;
            set;
        }

        /// <summary>
        /// Set to "close" by Command after the message is sent; nothing else here writes it.
        /// </summary>
        public string CloseWindow
        {
            get;
            set;
        }

        #endregion
    }


    #endregion

    [ModelAttribute]
    public class EntitySelectForDeleteModel : WebForm<IEntitySelectForDeleteProvider>
    {
        public EntitySelectForDeleteModel(string name, ScopeCode scope) : base(name, scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            
        }


        public override void Command()
        {
            if (Provider.CommandName.Equals("Delete"))
            {
                // The message is sent before CloseWindow is set, and it holds the provider's own
                // ArrayList reference rather than a copy.
                SendMessage(new BatchDeleteEntityMsg(Provider.CheckedEntity, Provider.IsDeleteUser));
                Provider.CloseWindow = "close";
            }
            
            
        }
    }
}
