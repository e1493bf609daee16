/*
 * Wraps FtpWebRequest for an attachment store rooted at one folder URL. Every operation builds a
 * fresh binary, non-keep-alive request through CreateRequest, which adds credentials only when a
 * user name is set. Existence is checked by listing the parent directory and parsing the listing
 * with FTPdirectory, and an upload creates each parent folder first. FTP status 550 means "not
 * there" to the existence check and to delete, and "already there" to directory creation. Other
 * WebExceptions propagate to the caller.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    using System;
    using System.IO;
    using System.Net;

    /// <summary>
    /// FTP access to the attachment store: paths are relative to the root folder
    /// (for example "ftp://host/attachments"), separated by '/'.
    /// </summary>
    public class FTPClient
    {
        private readonly string _rootFolder;
        private readonly string _userName;
        private readonly string _password;

        public FTPClient(string rootFolder, string userName, string password)
        {
            _rootFolder = rootFolder.TrimEnd('/');
            _userName = userName;
            _password = password;
        }

        /// <summary>
        /// Looks the file up in the listing of its directory; a directory that cannot be listed
        /// (it does not exist) means the file does not exist.
        /// </summary>
        public bool FtpFileExists(string filePath)
        {
            string path = filePath.TrimStart('/');
            int index = path.LastIndexOf('/');
            // Example: "/docs/x/a.pdf" trims to "docs/x/a.pdf", which gives directory "docs/x" and
            // fileName "a.pdf"; a bare "a.pdf" has index -1, so directory is empty and the root
            // folder is listed.
            string directory = index < 0 ? "" : path.Substring(0, index);
            string fileName = path.Substring(index + 1);
            string listing;
            try
            {
                // The trailing '/' aims the request at the directory itself, and the detailed
                // listing text is handed to FTPdirectory below.
                listing = ReadText(CreateRequest(directory + "/", WebRequestMethods.Ftp.ListDirectoryDetails));
            }
            catch (WebException ex)
            {
                if (IsNotAvailable(ex))
                {
                    return false;
                }
                throw;
            }
            return new FTPdirectory(listing, "/" + directory).GetFiles("").FileExists(fileName);
        }

        /// <summary>
        /// Reads the whole file into buffer.
        /// </summary>
        public void Download(string filePath, ref byte[] buffer)
        {
            FtpWebRequest request = CreateRequest(filePath.TrimStart('/'), WebRequestMethods.Ftp.DownloadFile);
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream memory = new MemoryStream())
            {
                // The response length is not known in advance, so the stream is copied into a
                // MemoryStream and only then assigned to buffer; if the transfer fails, buffer
                // keeps its previous value.
                stream.CopyTo(memory);
                buffer = memory.ToArray();
            }
        }

        /// <summary>
        /// Writes the bytes to filePath, creating the directories on the way that do not exist yet.
        /// </summary>
        public void Upload(byte[] fileBytes, string filePath)
        {
            string path = filePath.TrimStart('/');
            string[] folders = path.Split('/');
            string directory = "";
            // The last segment is the file name, so only the segments before it become
            // directories, built up cumulatively: "a/b/f.txt" creates "a/" and then "a/b/".
            for (int i = 0; i < folders.Length - 1; i++)
            {
                directory += folders[i] + "/";
                MakeDirectory(directory);
            }
            FtpWebRequest request = CreateRequest(path, WebRequestMethods.Ftp.UploadFile);
            request.ContentLength = fileBytes.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(fileBytes, 0, fileBytes.Length);
            }
            // Getting and disposing the response completes the upload command; the response
            // carries no body, so the using block is empty.
            using (request.GetResponse())
            {
            }
        }

        /// <summary>
        /// Deletes the file; false when the server refuses (it does not exist).
        /// </summary>
        public bool FtpDelete(string filePath)
        {
            try
            {
                using (CreateRequest(filePath.TrimStart('/'), WebRequestMethods.Ftp.DeleteFile).GetResponse())
                {
                }
                return true;
            }
            catch (WebException ex)
            {
                if (IsNotAvailable(ex))
                {
                    return false;
                }
                throw;
            }
        }

        private void MakeDirectory(string directory)
        {
            try
            {
                using (CreateRequest(directory, WebRequestMethods.Ftp.MakeDirectory).GetResponse())
                {
                }
            }
            catch (WebException ex)
            {
                // 550: the directory is there already
                if (!IsNotAvailable(ex))
                {
                    throw;
                }
            }
        }

        private static bool IsNotAvailable(WebException ex)
        {
            FtpWebResponse response = ex.Response as FtpWebResponse;
            // Only 550 counts here; a WebException with no FTP response, such as a connection
            // failure, returns false, so the callers rethrow it.
            return response != null && response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable;
        }

        private FtpWebRequest CreateRequest(string relativePath, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(_rootFolder + "/" + relativePath);
            request.Method = method;
            request.UseBinary = true;
            request.KeepAlive = false;
            // Without a user name no Credentials are set, and the request goes without explicit
            // credentials.
            if (!string.IsNullOrEmpty(_userName))
            {
                request.Credentials = new NetworkCredential(_userName, _password);
            }
            return request;
        }

        private static string ReadText(FtpWebRequest request)
        {
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
