// Stands in for StdVCL.IStrings (the string-list interface of the StdVCL type library that
// Delphi-built ActiveX controls return), which no package registry serves.
namespace StdVCL
{
    public interface IStrings
    {
    }
}
