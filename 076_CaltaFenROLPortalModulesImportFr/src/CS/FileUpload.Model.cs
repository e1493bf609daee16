/*
 * Handles the "FileUpload" action. It fetches the uploaded bytes from `CacheMgr` under
 * `Provider["FileGuid"]`. An xls file is stored under its own name in a new `FileManage` folder,
 * and a zip archive is unpacked into one. The folder name goes to `Provider["FolderName"]`, the
 * key that the file listing and import models read. Any other extension, or any exception, ends in
 * an alert message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.FormDataIO.ImportFromExcel;
using CaltaFen.Framework.Cache;
using System.IO;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS
{
    public class FileUploadModel : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "FileUpload":
                    UploadFile();
                    break;
            }          
        }

        private void UploadFile()
        {
            try
            {
                // Names of three characters or fewer, such as "a.x", are skipped without any
                // alert.
                if (Provider["FileName"].ToString().Length > 3)
                {
                    string fileName = Provider["FileName"].ToString();
                    // The extension is the text after the last dot, lower-cased, so "Data.XLS"
                    // gives "xls". A name with no dot yields the whole name, because `LastIndexOf`
                    // returns -1.
                    string fileType = fileName.Substring(fileName.LastIndexOf('.') + 1).ToLower();                    
                    if (fileType == "xls")
                    {
                        FileManage fileManage = new FileManage();
                        // The folder name is published before the cache is read, so it is set even
                        // when no bytes are found.
                        Provider["FolderName"] = fileManage.Folder;

                        object data = CacheMgr.Get(Provider["FileGuid"].ToString());
                        // The cache entry must be a `List<byte>`; another type throws into the
                        // catch below, and a missing entry stores nothing.
                        List<byte> bytes = (List<byte>)data;
                        if (bytes != null)
                        {
                            using (MemoryStream ms = new MemoryStream(bytes.ToArray()))
                            {
                                fileManage.AddFile(fileName, ms);
                            }
                        }
                    }
                    else if (fileType == "zip")
                    {
                        FileManage fileManage = new FileManage();
                        Provider["FolderName"] = fileManage.Folder;
                       
                        object data = CacheMgr.Get(Provider["FileGuid"].ToString());
                        List<byte> bytes = (List<byte>)data;
                        if (bytes != null)
                        {
                            using (MemoryStream ms = new MemoryStream(bytes.ToArray()))
                            {
                                fileManage.Unzip(ms);
                            }
                        }
                    }
                    else
                        Provider["AlertMessage"] = "文件格式不正确。";
                }
            }
            catch (Exception er)
            {
                Provider["AlertMessage"] = "上传文件错误，错误原因：" + er.Message;
            }
        }
    }
}
