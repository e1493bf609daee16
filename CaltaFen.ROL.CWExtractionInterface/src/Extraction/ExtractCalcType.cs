namespace CaltaFen.ROL.CWExtractionInterface.Extraction
{
    /// <summary>取数前后运算的时机</summary>
    public enum ExtractCalcType
    {
        /// <summary>取数后</summary>
        AfterExtract,
        /// <summary>保存后</summary>
        SaveAfter
    }
}
