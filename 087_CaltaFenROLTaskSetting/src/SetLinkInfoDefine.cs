/*
 * Holds six string values, such as key, size and privacy flag, set by the constructor and each
 * with a public setter.
 */
namespace CaltaFen.ROL.TaskSetting
{
    public class SetLinkInfoDefine
    {
        public string Key { get; set; }
        public string Description { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        public string IsPrivate { get; set; }
        public string SetLink { get; set; }
        /// <summary>
        /// Arguments are stored in order without checks, so null or empty strings are kept as
        /// given.
        /// </summary>
        public SetLinkInfoDefine(string key, string description, string width, string height, string isPrivate, string setlink)
        {
            Key = key;
            Description = description;
            Width = width;
            Height = height;
            IsPrivate = isPrivate;
            SetLink = setlink;
        }
    }
}
