namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models.Interface
{
    using System;

    /// <summary>
    /// This adds a palette event named "Palette". The base interface spells its own palette event
    /// "Pallette", so these are two separate events.
    /// </summary>
    public interface IIsiImageSourceModel: IIrImageSourceModel
    {
        /// <summary>
        /// Occurs when the Palette for the model has changed.
        /// </summary>
        event EventHandler RaisePaletteChangedEvent;
    }
}
