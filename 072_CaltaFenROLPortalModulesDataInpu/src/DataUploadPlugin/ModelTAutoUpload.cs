/*
 * Starts an automatic upload for the scheme id in Provider["SchemeId"] and shows its outcome.
 * Before each action, it registers a listener so that the text of a later "UploadFinish" message
 * is copied into Provider["AlertMessage"].
 */
using System;

using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    public class ModelTAutoUpload : Model
    {
        private void OnUploadFinish(string modelname, object msg)
        {
            Provider["AlertMessage"] = msg.ToString();
        }

        public override void Action(string name)
        {
            // Registration happens on every Action call, before the switch, whatever the name.
            RegMessageListener("UploadFinish", new MessageListener(OnUploadFinish));
            switch (name)
            {
                case "Start":
                    AutoExcuteUpload dataUpload = new AutoExcuteUpload(Convert.ToInt32(Provider["SchemeId"]));
                    this.SendMessage("AutoExcuteUpload", dataUpload);
                    break;
            }
        }
    }
}
