/*
 * Byte-sized vertical alignment codes from 1 to 5; Top aliases qva_Top, and no member is 0.
 */
namespace CaltaFen.ROL.Query
{
   public enum QueryVertAlign : byte
    { 
        qva_Top=1,
        qva_Center=2,
        qva_Bottom=3,
        qva_TwoSide = 4,
        qha_Scatter=5,
        Top = qva_Top,
    }
}
