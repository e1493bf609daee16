namespace CaltaFen.ROL.SystemOption
{
    /// <summary>
    /// Told when a system option has been set: its code, its group and its new value.
    /// </summary>
    public interface ISetSystemOptionCallBack
    {
        void SetSystemOptionCallBack(string code, string group, object value);
    }
}
