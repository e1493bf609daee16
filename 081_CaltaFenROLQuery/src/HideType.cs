namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// QuerySelectItem.HideType 的取值：两个标志位合成一个值，1 位为隐藏行，2 位为隐藏列，两位都有为行列都隐藏。
    /// </summary>
    public enum HideType
    {
        Show = 0,

        HideRow = 1,

        HideCol = 2,

        Hide = 3
    }
}
