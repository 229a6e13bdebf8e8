using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Selmetra.Thermography.IRAccess1.Tests")]
