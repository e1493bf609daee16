/*
 * Lists the attachment files stored for the current form and entity keys. LoadData opens the blob
 * store through FormFileAccess, scoped by form id, entity keys, the host's data area code and the
 * working task. It turns each file section into a small dictionary of modify time, description,
 * file name and data type. The list goes into "Files" of the provider's "FormData", and that entry
 * is set even when no files exist. FileIndex reads back an int array that another party places in
 * the provider under "FileIndexs".
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    public class AttachmentsFormEditorBase : FormEditorBase, ICsAttachmentsFormEditor
    {
        private const string ModifyTimeTag = "ModifyTime";
        private const string DescriptionTag = "Description";
        private const string FileNameTag = "FileName";
        private const string DataTypeTag = "DataType";

        public AttachmentsFormEditorBase() : base("attachments")
        {
        }

        public override void LoadForm(int formId)
        {
            this._formId = formId;
        }

        public override void Action(string name)
        {
            base.Action(name);
        }

        public override void LoadData()
        {
            if (FormDefine != null)
            {
                IModel model = Domain.FindModel<IPFSServices>();
                IPFSServices host = model.Origin<IPFSServices>();
                IPFSServices fileSetting = host;
                JsonArray data = new JsonArray();
                // FormId, Context and EntityKeys must already be set, because they decide which
                // stored files are read.
                FormFileAccess fileAccess = new FormFileAccess(FormId, Context, EntityKeys, fileSetting.DataAreaCode, fileSetting.WorkingTask.ID);
                // The using block disposes the file set after the headers are copied, so only
                // plain dictionaries leave this method.
                using (BlobFiles fileS = fileAccess.Files)
                {
                    if (fileS != null)
                    {
                        // A null file set still produces an empty "Files" array rather than
                        // leaving FormData unset.
                        for (int i = 0; i < fileS.FileCount; i++)
                        {
                            Dictionary<string, object> d = GetFileData(fileS[i]);
                            data.Add(d);
                        }
                    }
                    Dictionary<string, object> dicHeadData = new Dictionary<string, object>();
                    dicHeadData["Files"] = data;
                    FormData fData = new FormData(dicHeadData);
                    Provider["FormData"] = fData;
                }
            }
        }

        /// <summary>
        /// A null section yields a null entry, which is added to the array as is.
        /// </summary>
        private Dictionary<string, object> GetFileData(BlobSection section)
        {
            if (section == null)
            {
                return null;
            }

            Dictionary<string, object> d = new Dictionary<string, object>();
            d[ModifyTimeTag] = section.ModifyTime;
            d[DescriptionTag] = section.Description;
            d[FileNameTag] = section.FileName;
            d[DataTypeTag] = section.DataType;
            return d;
        }

        /// <summary>
        /// Returns null when the provider holds nothing under "FileIndexs"; otherwise the stored
        /// value must be an int array or the cast throws.
        /// </summary>
        public int[] FileIndex
        {
            get
            {
                if (Provider["FileIndexs"] == null)
                {
                    return null;
                }
                return (int[])Provider["FileIndexs"];
            }
        }
    }
}
