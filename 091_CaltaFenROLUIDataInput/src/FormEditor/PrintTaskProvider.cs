/*
 * Hands out a stored print task once: the text of TmpFile/{taskId}.pt is read, the file is
 * deleted, and the text is returned, or an empty string if any check fails.
 */
using CaltaFen.ROL.UI.ResourceManager;
using System;
using System.Web;
using System.IO;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    public class PrintTaskProvider : IResourceProvider
    {
        public ResourceResponse GetSource(HttpContext context)
        {
            var request = context.Request;
            var taskId = request["taskId"];

            // Trailing separators are trimmed so this folder matches the form
            // Path.GetDirectoryName returns.
            var baseDir = Path.GetFullPath(context.Server.MapPath("~/Data/TmpFile"))
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var filePath = Path.GetFullPath(context.Server.MapPath(string.Format("~/Data/TmpFile/{0}.pt",taskId)));
            string sourceText = string.Empty;
            if (taskId != null
                && string.Equals(Path.GetDirectoryName(filePath), baseDir, StringComparison.OrdinalIgnoreCase)
                && File.Exists(filePath))
            {
                sourceText = File.ReadAllText(filePath);
                // The file is deleted after reading, so a repeat request for the same taskId gets
                // an empty string.
                File.Delete(filePath);
            }
            return new ResourceResponse.StringResponse(sourceText);
        }
    }
}
