using System.Collections.Generic;
using System.IO;
using System.Net;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel.PlanTask
{
    /// <summary>
    /// One folder of an FTP server (ftp://host/path) read with the given account: the names it
    /// lists, and files copied from it into a local folder.
    /// </summary>
    public class FtpWeb
    {
        private readonly string _uri;
        private readonly string _userId;
        private readonly string _password;

        public FtpWeb(string host, string path, string userId, string password)
        {
            string folder = (path ?? string.Empty).Trim('/');
            _uri = "ftp://" + host.TrimEnd('/') + "/" + (folder.Length == 0 ? string.Empty : folder + "/");
            _userId = userId;
            _password = password;
        }

        /// <summary>
        /// The names the folder lists (NLST), one per line of the answer.
        /// </summary>
        public List<string> GetFileList()
        {
            var names = new List<string>();
            FtpWebRequest request = CreateRequest(_uri, WebRequestMethods.Ftp.ListDirectory);
            using (var response = (FtpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length > 0)
                        names.Add(line);
                }
            }
            return names;
        }

        /// <summary>
        /// Copies the named file of the folder to localFolder under the same name, replacing a file
        /// already there.
        /// </summary>
        public void Download(string localFolder, string fileName)
        {
            FtpWebRequest request = CreateRequest(_uri + fileName, WebRequestMethods.Ftp.DownloadFile);
            using (var response = (FtpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (var file = new FileStream(Path.Combine(localFolder, fileName), FileMode.Create, FileAccess.Write))
            {
                stream.CopyTo(file);
            }
        }

        private FtpWebRequest CreateRequest(string uri, string method)
        {
            var request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Credentials = new NetworkCredential(_userId, _password);
            request.UseBinary = true;
            return request;
        }
    }
}
