/*
 * A flag set of grid options whose values are distinct powers of two, so they combine with OR; for
 * example, gs_ZebraicRows | gs_ColSizable = 10.
 */
using System;

namespace CaltaFen.Library.UIClient.SimpleDataGridControl
{
    [Flags()]
    public enum GridStyle
    {
        gs_DataWritable = 32,
        gs_Thousandth  = 1,
        gs_ZebraicRows  = 2,
        gs_ColSizable = 8,
        gs_RowSizable  = 4,
        gs_RangeSelect = 16
    }
}
