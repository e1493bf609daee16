/*
 * Declares one method that produces a row number from a start value and an increment.
 */
using System;

namespace CaltaFen.ROL.Definitions.Expression.Functions
{
    public interface IRowGenerator
    {
        Int32 GenerateRowNum(Int32 start, Int32 increment);
    }
}
