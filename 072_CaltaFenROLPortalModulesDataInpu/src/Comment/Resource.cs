using System.Resources;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment
{
    /// <summary>
    /// The strings of the comment pages (the form style the approval document and the Word
    /// preview put in front of the form html), read by name from the resources
    /// "CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment.Resource" of this assembly. The first
    /// commit came without them: a string that is absent is empty (no style).
    /// </summary>
    internal class Resource
    {
        private static readonly System.Resources.ResourceManager manager = new System.Resources.ResourceManager("CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment.Resource", typeof(Resource).Assembly);

        private static string GetString(string name)
        {
            string value = null;
            try
            {
                value = manager.GetString(name);
            }
            catch (MissingManifestResourceException)
            {
            }
            return value ?? "";
        }

        internal static string formStyle
        {
            get { return GetString("formStyle"); }
        }
    }
}
