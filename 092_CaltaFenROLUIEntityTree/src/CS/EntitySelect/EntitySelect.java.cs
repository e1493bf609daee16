/*
 * Turns a four-item list of upload flags in the provider into an upload-state message. On Submit,
 * the model reads Provider["UploadState"] and sends MSGEntitySelect_UploadState under the
 * EntitySelect_UploadStateModel message name.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.EntityTree.New;

namespace CaltaFen.ROL.UI.EntityTree.CS.EntitySelect
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class EntitySelect_UploadStateModel : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case EntitySelectConst.EntitySelect_UploadStateModelConst.ActionSubmit:
                    Submit();
                    break;
            }
        }

        private void Submit()
        {
            List<bool> uploadState = (List<bool>)Provider["UploadState"];
            // A list with fewer than four flags sends nothing. Extra flags beyond the fourth are
            // ignored.
            if (uploadState.Count < 4)
            {
                return;
            }
            // The mapping is by list position, not by declaration order: index 1 fills Uploaded
            // and index 2 fills Confirmed. For example, [true, false, true, false] gives
            // Original=true, Uploaded=false, Confirmed=true, Rejected=false.
            SendMessage(EntitySelectConst.EntitySelectMSG.MSGEntitySelect_UploadStateModel, new MSGEntitySelect_UploadState
            {
                Original = uploadState[0],
                Uploaded = uploadState[1],
                Confirmed = uploadState[2],
                Rejected = uploadState[3]
            });
        }
    }

    public class MSGEntitySelect_UploadState
    {
        public bool Original { get; set; }
        public bool Confirmed { get; set; }
        /// <summary>
        /// 已上报
        /// </summary>
        public bool Uploaded { get; set; }
        public bool Rejected { get; set; }
    }
}
