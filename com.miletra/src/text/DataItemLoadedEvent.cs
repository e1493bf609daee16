namespace com.miletra.text
{
    /// <summary>
    /// GridTextLoader 读出一个数据项时的通知：列号、行号从 0 起。
    /// </summary>
    public delegate void DataItemLoadedEvent(object sender, int colNum, int rowNum, string dataItem);
}
