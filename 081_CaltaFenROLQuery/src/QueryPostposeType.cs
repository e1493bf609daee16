namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Stored as a byte; keep values in 0 to 255.
    /// </summary>
    public enum QueryPostposeType : byte
    {
        /// <summary>
        /// QPPT_none
        /// </summary>
        qppt_none = 0,
        /// <summary>
        /// QPPT_and == ""
        /// </summary>
        qppt_and = 1,
        /// <summary>
        ///  QPPT_or == ",,"
        /// </summary>
        qpt_or = 2,
    }
}
