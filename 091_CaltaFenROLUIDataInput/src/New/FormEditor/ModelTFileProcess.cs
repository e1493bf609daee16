/*
 * Moves attachment files between the provider and the blob store of the attachment editor's form.
 * Action routes the upload or download command. Each path resolves the editor from the domain,
 * opens a FormFileAccess for the editor's form, entity keys, data area and working task, and
 * exchanges CsFileInfo lists through the provider. Upload merges the buffered files into the
 * stored container and saves it. Download copies the sections at the editor's indexes into a fresh
 * list.
 */
using System.Collections.Generic;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    using FileProcessProviderConst = CaltaFen.ROL.UI.DataInput.New.ProviderConst.FileProcessProviderConst;

    /// <summary>
    /// File process model of the client's attachment upload and download (ModelTFileProcess).
    /// UpLoad stores the files the client sent under FileBuffers in the current attachment form;
    /// a stored file of the same name and type is replaced (the client has asked whether to
    /// overwrite). DownLoad hands the files selected in the attachment editor (its FileIndexs)
    /// back under DownLoadFileInfo. Form, entity, data area and task are the attachment editor's
    /// in the same domain.
    /// </summary>
    public class ModelTFileProcess : Model
    {
        /// <summary>
        /// Any name other than the two action constants falls through the switch and does nothing.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case ModelConst.FileProcessConst.ActionUpLoad:
                    UpLoad();
                    break;
                case ModelConst.FileProcessConst.ActionDownLoad:
                    DownLoad();
                    break;
            }
        }

        private AttachmentsFormEditorBase Editor
        {
            // The editor is looked up in the domain on every access, so DownLoad reads it once
            // into a local.
            get { return Domain.FindModel<AttachmentsFormEditorBase>().Origin<AttachmentsFormEditorBase>(); }
        }

        private FormFileAccess NewFileAccess(AttachmentsFormEditorBase editor)
        {
            // Each call builds a new access object, so UpLoad saves through the same instance
            // whose Files it read.
            return new FormFileAccess(editor.FormId, Context, editor.EntityKeys, editor.DataAreaCode, editor.WorkingTask.ID);
        }

        private void UpLoad()
        {
            // The as-cast yields null when the buffer holds anything but a List<CsFileInfo>, so a
            // wrong or missing value ends the upload just like an empty list.
            List<CsFileInfo> fileBuffers = Provider[FileProcessProviderConst.FileBuffer] as List<CsFileInfo>;
            if (fileBuffers == null || fileBuffers.Count == 0)
            {
                return;
            }
            FormFileAccess fileAccess = NewFileAccess(Editor);
            BlobFiles files = fileAccess.Files;
            // Files is null when the form has no stored container yet; isNew then tells Save to
            // create the container rather than update it.
            bool isNew = files == null;
            if (isNew)
            {
                files = new BlobFiles();
            }
            foreach (CsFileInfo fileInfo in fileBuffers)
            {
                BlobSection section = new BlobSection();
                section.FileName = fileInfo.FileName;
                section.DataType = fileInfo.DataType;
                section.Description = fileInfo.Description;
                section.ModifyTime = fileInfo.ModifyTime;
                section.DataStream = fileInfo.GetStream();
                // A match needs both name and type. With a stored "a.txt" of one type, an incoming
                // "a.txt" of the same type takes its slot, and one of another type is appended. A
                // later buffer entry equal to an earlier one replaces the section that the earlier
                // entry added.
                int index = IndexOf(files, fileInfo.FileName, fileInfo.DataType);
                if (index >= 0)
                {
                    files[index] = section;
                }
                else
                {
                    files.AddFile(section);
                }
            }
            // Save disposes the files.
            fileAccess.Save(files, isNew);
        }

        private static int IndexOf(BlobFiles files, string fileName, string dataType)
        {
            for (int i = 0; i < files.FileCount; i++)
            {
                // Null slots are skipped, and names and types are compared with ordinal string
                // equality.
                if (files[i] != null && files[i].FileName == fileName && files[i].DataType == dataType)
                {
                    return i;
                }
            }
            return -1;
        }

        private void DownLoad()
        {
            AttachmentsFormEditorBase editor = Editor;
            int[] fileIndexs = editor.FileIndex;
            List<CsFileInfo> downLoadFiles = new List<CsFileInfo>();
            using (BlobFiles files = NewFileAccess(editor).Files)
            {
                // With no stored container or no indexes the loop is skipped, and an empty list is
                // still published.
                if (files != null && fileIndexs != null)
                {
                    foreach (int index in fileIndexs)
                    {
                        BlobSection section = files[index];
                        CsFileInfo fileInfo = new CsFileInfo();
                        fileInfo.FileName = section.FileName;
                        fileInfo.DataType = section.DataType;
                        fileInfo.Description = section.Description;
                        fileInfo.ModifyTime = section.ModifyTime;
                        fileInfo.SetStream(section.DataStream);
                        downLoadFiles.Add(fileInfo);
                    }
                }
            }
            Provider[FileProcessProviderConst.DownLoadFileInfo] = downLoadFiles;
        }
    }
}
