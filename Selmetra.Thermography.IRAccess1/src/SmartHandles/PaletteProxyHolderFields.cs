/*
 * Each partial holder class gets its one field, the palette-scale proxy of one image kind; the
 * Romulus image and Romulus movie holders use different nested types of the same name.
 */
namespace SmartHandles
{
    // The palette-scale proxy each holder owns.
    partial class RomulusPaletteScaleProxyHolder
    {
        private Selmetra.Thermography.IRImage.IRImageRomulus.IRPaletteScaleProxyRomulusInternal m_handle;
    }

    partial class PritaraPaletteScaleProxyHolder
    {
        private Selmetra.Thermography.IRImage.IRImagePritara.IRPaletteScaleProxyPritaraInternal m_handle;
    }

    partial class PaletteScaleProxyHolder
    {
        private Selmetra.Thermography.IRImage.IRImageNemesis.IRPaletteScaleProxyNemesisInternal m_handle;
    }

    partial class RomulusMoviePaletteScaleProxyHolder
    {
        private Selmetra.Thermography.IRImage.IRMovieObjectRomulus.IRPaletteScaleProxyRomulusInternal m_handle;
    }
}
