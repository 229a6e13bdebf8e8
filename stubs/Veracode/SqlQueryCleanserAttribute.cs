// Stand-in for Veracode's SqlQueryCleanser attribute (not served): a marker for a static
// scanner that the method's SQL is cleansed; no run-time behaviour.
using System;

namespace Veracode.Attributes
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public partial class SqlQueryCleanserAttribute : Attribute
    {
    }
}
