/*
 * Gives an analysis table's result code and title, its analysis time and its classic diameter
 * value.
 */
using System;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public interface IAnalysisTableEntity
    {
        string GetResultCode();
        DateTime GetAnalysisTime();
        string GetResultTitle(string resultCode);
        string GetClassicDiameter();
    }
}
