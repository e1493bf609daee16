using System.Drawing;
using System.Reflection;
using System.Resources;

namespace CaltaFen.Library.UIClient
{
    /// <summary>
    /// The pictures of a client resource class (a Properties.Resources, ResourcePicture or ResourceImage),
    /// read by name from the assembly's resources of that class's base name. A picture that the resources
    /// lack is a blank 16x16 one, so image lists and tool bars still take it.
    /// </summary>
    public class ResourcePictures
    {
        private readonly ResourceManager manager;

        public ResourcePictures(string baseName, Assembly assembly)
        {
            manager = new ResourceManager(baseName, assembly);
        }

        public Bitmap Get(string name)
        {
            Bitmap bitmap = null;
            try
            {
                bitmap = manager.GetObject(name) as Bitmap;
            }
            catch (MissingManifestResourceException)
            {
            }
            return bitmap ?? new Bitmap(16, 16);
        }
    }
}
