using System.Text;
using System.Web;

namespace CaltaFen.ROL.UI.ResourceManager
{
    /// <summary>
    /// The content an IResourceProvider returns; WriteTo sends it to the client.
    /// </summary>
    public abstract class ResourceResponse
    {
        public abstract void WriteTo(HttpResponse response);

        /// <summary>
        /// Text content, sent as UTF-8.
        /// </summary>
        public class StringResponse : ResourceResponse
        {
            private readonly string _content;

            public StringResponse(string content)
            {
                _content = content ?? string.Empty;
            }

            public override void WriteTo(HttpResponse response)
            {
                response.ContentEncoding = Encoding.UTF8;
                response.Write(_content);
            }
        }

        /// <summary>
        /// Binary content, sent as is.
        /// </summary>
        public class ByteResponse : ResourceResponse
        {
            private readonly byte[] _content;

            public ByteResponse(byte[] content)
            {
                _content = content ?? new byte[0];
            }

            public override void WriteTo(HttpResponse response)
            {
                response.BinaryWrite(_content);
            }
        }
    }
}
