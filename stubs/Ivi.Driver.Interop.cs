// Stand-in for the IVI Foundation's Ivi.Driver.Interop assembly, which no registry serves:
// only the members that Class1.cs calls.
namespace Ivi.Driver.Interop
{
    public interface IIviDriver
    {
        IIviDriverUtility Utility { get; }
    }

    public interface IIviDriverUtility
    {
        void ErrorQuery(ref int errorCode, ref string errorMessage);
    }
}
