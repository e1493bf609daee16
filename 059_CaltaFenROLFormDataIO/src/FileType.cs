namespace CaltaFen.ROL.FormDataIO
{
    public enum FileType
    {
        None = 0, Txt = 1, Excel = 2, Excel2007 = 3
    }
}
