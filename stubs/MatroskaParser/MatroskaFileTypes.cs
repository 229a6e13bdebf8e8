// Stand-in for the MatroskaParser library (not served): the Matroska file-type names callers pass.
namespace MatroskaParser
{
    public enum MatroskaFileTypes
    {
        Unknown,
        Matroska_V1,
        Matroska_V2
    }
}
