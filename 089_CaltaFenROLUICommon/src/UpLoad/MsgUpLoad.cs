/*
 * Message carrying one uploaded file section, fixed at construction, together with an id string
 * that can be changed later.
 */
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Common.UpLoad
{
    public class MsgUpLoad
    {
        public UploadFileStream.Section FileSection { get; private set; }

        public string Id { get; set; }

        public MsgUpLoad(UploadFileStream.Section fileSection, string id) 
        {
            this.FileSection = fileSection;

            this.Id = id;
        }
    }
}
