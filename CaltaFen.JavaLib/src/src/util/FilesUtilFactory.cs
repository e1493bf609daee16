namespace CaltaFen.JavaLib.src.util
{
    /// <summary>
    /// Gives the FilesUtil to use.
    /// </summary>
    public static class FilesUtilFactory
    {
        public static FilesUtil NewFileUtilInstance()
        {
            return new FilesUtil();
        }
    }
}
