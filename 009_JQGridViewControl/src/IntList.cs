namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of a list of integers: it carries the IID of its default interface IIntList, and
    /// "new IntList()" creates a IntListClass.
    /// </summary>
    [ComImport]
    [Guid("AF936400-884B-415E-8C8E-9B041A7105AC")]
    [CoClass(typeof(IntListClass))]
    public interface IntList : IIntList
    {
    }
}
