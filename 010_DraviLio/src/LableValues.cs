namespace DraviLio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the label value collection: it carries the IID of its default interface ILableValues, and
    /// "new LableValues()" creates a LableValuesClass.
    /// </summary>
    [ComImport]
    [Guid("CE90F81A-B99A-4E42-BF09-AAA5F350997E")]
    [CoClass(typeof(LableValuesClass))]
    public interface LableValues : ILableValues
    {
    }
}
