/*
 * Carries upload-state filter choices from a UI provider into a message.
 * SelectEntitys_UploadStateProvider is a plain bag of auto-properties with no logic. On submit,
 * the model builds a new MSGSelectEntitys_UploadState and sends it, copying each provider value
 * into the field of the same name, except that PrefixModelName is copied into ModelNamePrefix. The
 * message is a snapshot: changing the provider after OnSubmit does not change a message already
 * sent. Nothing here validates the boolean combination, so any mix of Original, Confirmed,
 * Uploaded, Rejected and FromCurrent is passed on unchanged.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Models.Tasks;
using CaltaFen.ROL.UI.Model.Models.WorkFlow;
using CaltaFen.ROL.UI.Model2;
using CaltaFen.ROL.UI.Model2.Tasks;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class SelectEntitys_UploadStateProvider : ISelectEntitys_UploadStateProvider
    {
        public string OperateName
        {
            get;
            set;
        }
        public bool Original
        {
            get;
            set;
        }
        public bool Confirmed
        {
            get;
            set;
        }
        public bool Uploaded
        {
            get;
            set;
        }
        public bool Rejected
        {
            get;
            set;
        }
        public bool FromCurrent
        {
            get;
            set;
        }
        public string PrefixModelName
        {
            get;
            set;
        }
    }

    [Model]
    public class SelectEntitys_UploadStateModel
        : Model<ISelectEntitys_UploadStateProvider>
            , ISelectEntitys_UploadStateModel
    {


        /// <summary>
        /// Each call sends a fresh message built from the provider's values at that moment.
        /// </summary>
        public void OnSubmit()
        {
            base.SendMessage(
                new MSGSelectEntitys_UploadState
                {
                    OperateName = base.Provider.OperateName,
                    Original = base.Provider.Original,
                    Confirmed = base.Provider.Confirmed,
                    Uploaded = base.Provider.Uploaded,
                    Rejected = base.Provider.Rejected,
                    FromCurrent = base.Provider.FromCurrent,
                    ModelNamePrefix = base.Provider.PrefixModelName,
                });
        }
    }

    /// <summary>
    /// Settable auto-properties, so receivers can change fields after the message is built.
    /// </summary>
    public class MSGSelectEntitys_UploadState
    {
        public string OperateName
        {
            get;
            set;
        }

        public bool Original
        {
            get;
            set;
        }
        public bool Confirmed
        {
            get;
            set;
        }
        public bool Uploaded
        {
            get;
            set;
        }
        public bool Rejected
        {
            get;
            set;
        }
        public bool FromCurrent
        {
            get;
            set;
        }

        /// <summary>
        /// Filled from the provider's PrefixModelName.
        /// </summary>
        public string ModelNamePrefix
        {
            get;
            set;
        }
    }
}
