/*
 * Edits the attachment list of a form for the current entity and task. LoadData publishes each
 * stored file's info to the provider under "Files", and PreviewFile sends the file at the
 * provider's FileIndex to the preview event. When the provider flags a delete, SaveData clears
 * every stored file and then calls LoadData again, so the provider sees the emptied list. Each
 * method opens its own FormFileAccess from FormId, Context, EntityKeys and the working task, so
 * nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.BLL.Intf;
using CaltaFen.ROL.Definitions.Intf;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    public class AttachmentsFormEditorBase : FormEditorBase<IAttachmentsFormEditorProvider>, IAttachmentsFormEditor
    {
        public AttachmentsFormEditorBase() : base("attachments") { }

        public override void LoadForm(int formId)
        {
            _formId = formId;
        }

        public void SaveData()
        {
            if (Provider.IsDeleteForm)
            {
                try
                {
                    IPFSServices pfs = Domain.FindModel<IPFSServices>();
                    FormFileAccess formFileAccess = new FormFileAccess(FormId, Context, EntityKeys, pfs.DataAreaCode, pfs.WorkingTask.ID);

                    IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    FormDefine formDefine = viewController.QueryFormById(FormId);

                    // 取得模板
                    BlobFiles fileTemplets = null;
                    // The form definition's binary data holds the template files. Here it is only
                    // used to count them.
                    if (formDefine.BinaryData != null && formDefine.BinaryData.Length > 0)
                    {
                        fileTemplets = new BlobFiles();
                        fileTemplets.DataBytes = formDefine.BinaryData;
                    }

                    // 取得用户附件
                    if (formFileAccess.Files == null || formFileAccess.Files.FileCount == 0)
                    {
                        Provider.AlertMessage = "没有任何附件！";
                        return ;
                    }

                    // Deletion is refused when the stored file count equals the template count,
                    // for example 2 stored and 2 templates. Only the counts are compared, not the
                    // files themselves.
                    if (fileTemplets != null && formFileAccess.Files.FileCount == fileTemplets.FileCount)
                    {
                        Provider.AlertMessage = "只有附件模板，不能进行删除";
                        return;
                    }
                    BlobFiles files = formFileAccess.Files;
                    // The count is read once, so the loop runs the original number of times while
                    // each removal at index 0 shrinks the set; 3 files give 3 removals.
                    int fileCount = files.FileCount;
                    for (int i = 0; i < fileCount; i++)
                    {
                        files.RemoveFile(0);
                    }

                    formFileAccess.Save(files, false);

                    // Reloading after the save republishes the file list, so the provider shows it
                    // empty.
                    LoadData();
                    Provider.AlertMessage = "用户附件全删成功";
                }
                catch (Exception e)
                {
                    Provider.AlertMessage = "附件全部删除失败，错误信息为：" +e.Message;
                }
            }
        }

        public void PreviewFile()
        { 
            IPFSServices pfs = Domain.FindModel<IPFSServices>();

            FormFileAccess formFileAccess = new FormFileAccess(FormId, Context, EntityKeys, pfs.DataAreaCode, pfs.WorkingTask.ID);
            // The chosen file is wrapped in a new BlobFiles of its own, since the preview event is
            // invoked with a collection.
            BlobSection blobSection = formFileAccess.Files[FileIndex];

            BlobFiles blobFs = new BlobFiles();
            blobFs.AddFile(blobSection);

            OnPreviewAttachedFile.Invoke(blobFs); 
        }

        public override void LoadData()
        {
            if (base.FormDefine != null)
            {
                // If no data links are defined for the form, the load stops after setting the
                // alert and leaves FormData unchanged.
                if (!DataInputCommon.HasDataLinksInForms(FormDefine.ID))
                {
                    Provider.AlertMessage = "参数错误：没有为附件定义数据链接！";
                    return;
                }

                IPFSServices pfs = Domain.FindModel<IPFSServices>();
                JsonArray files = new JsonArray();
                FormFileAccess formFileAccess = new FormFileAccess(FormId, Context, EntityKeys, pfs.DataAreaCode, pfs.WorkingTask.ID);
                BlobFiles tempFiles = formFileAccess.Files;
                // A null file set still publishes an empty "Files" array.
                if (tempFiles != null)
                {
                    int nCount = tempFiles.FileCount;
                    for (int i = 0; i < nCount; i++)
                    {
                        files.Add(tempFiles[i].InfoData);
                    }
                }
                Dictionary<string, object> data = new Dictionary<string, object>();
                data["Files"] = files;
                Provider.FormData = data;
            }
        }

        public int FileIndex
        {
            get
            {
                return Provider.FileIndex;
            }
        }
    }
}
