using System.Runtime.CompilerServices;

// The kit's file systems, readers and locator registrations are internal; the tests reach them.
[assembly: InternalsVisibleTo("BriviFen.Tests")]
