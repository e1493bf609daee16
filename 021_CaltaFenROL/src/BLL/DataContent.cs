namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// The numbers do not follow the order of the names: both together is 2 and total is 3. Keep
    /// the stored values as they are.
    /// </summary>
    public enum DataContent
    {
        Detail = 1,
        Total = 3,
        DetaiAndTotal = 2
    }
}
