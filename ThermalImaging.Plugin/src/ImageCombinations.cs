/*
 * Enumerates four image combination choices: IrImage, MuseImage, Mixed and None.
 */
using System.Windows.Ink;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace ThermalImaging.Plugin
{
    public enum ImageCombinations
    {
        IrImage,
        MuseImage,
        Mixed,
        None
    }
}
