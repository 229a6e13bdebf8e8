// Stand-in for the maker's SmartView SDK (not served): what an image-loader host needs to find
// the plug-ins in an assembly (the attribute naming the plug-in type), the reference image kept
// as a file, and the short form of ImportIRBFile (no log, no progress bar).
using System;

namespace Selmetra.Thermography.SmartView.Components
{
    /// <summary>Marks an assembly holding an image-loader plug-in; names the plug-in's type.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public partial class ImageLoaderPlugInAttribute : Attribute
    {
        public ImageLoaderPlugInAttribute(string plugInTypeName)
        {
            PlugInTypeName = plugInTypeName;
        }

        public string PlugInTypeName { get; }
    }

    /// <summary>A reference image kept in a file of its own.</summary>
    public partial class ReferenceImageFromFile
    {
        public string Filename { get; set; }
    }

    public static partial class ImageLoaderPlugInExtensions
    {
        public static bool ImportIRBFile(this IImageLoaderPlugIn plugIn, string sourceFileName, ref string destinationFileName)
        {
            return plugIn.ImportIRBFile(sourceFileName, ref destinationFileName, null, false);
        }
    }
}
