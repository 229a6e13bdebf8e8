namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models
{
    using System.Windows.Media;

    using Selmetra.Thermography.IRAccess.ProtocolBuffers;

    /// <summary>
    /// Interface for image source palette model
    /// </summary>
    public interface IImageSourcePaletteModel
    {
        /// <summary>
        /// The cold color
        /// </summary>
        Color ColdColor { get; }

        /// <summary>
        /// The hot color
        /// </summary>
        Color HotColor { get; }

        /// <summary>
        /// The name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The standard saturation high color
        /// </summary>
        Color StandardSaturationHighColor { get; }

        /// <summary>
        /// The solid low color
        /// </summary>
        Color StandardSaturationLowColor { get; }

        /// <summary>
        /// A PaletteSchemes representing the palette scheme
        /// </summary>
        PaletteSchemes PaletteScheme { get; }
    }
}
