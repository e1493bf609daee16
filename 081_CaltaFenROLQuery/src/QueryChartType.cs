/*
 * Chart kinds: the first four are single bits, qct_Point is 0x10 and qct_Area is 0x11.
 */
namespace CaltaFen.ROL.Query
{
    public enum QueryChartType
    {
        qct_None = 0,
        //柱型图
        qct_Bar = 1,
        //条形图
        qct_HorizBar = 2,
        //线形图 
        qct_Line = 4,
        //饼图
        qct_Pie = 8,

        qct_Point = 0x0010,

        qct_Area = 0x0011
    }
}
