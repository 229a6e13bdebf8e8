// Stand-in for Veracode's FilePathCleanser attribute (not served): a marker for a static
// scanner that the method cleans a file path; no run-time behaviour.
using System;

namespace Veracode.Attributes
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public partial class FilePathCleanserAttribute : Attribute
    {
    }
}
