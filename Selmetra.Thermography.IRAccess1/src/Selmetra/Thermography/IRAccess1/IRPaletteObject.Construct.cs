/*
 * Builds palette objects over an image or a movie. The public constructors take the palette,
 * isotherm and colour alarm settings from their owner, make an empty mapper handle and finish in
 * Initialize. The private constructor copies another palette's owner, units, display range and
 * settings, and fills its mapper straight from the factory for a chosen number of entries. That
 * gives a palette of another length without touching the source's mapper.
 */
using Selmetra.Thermography.IRImage;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
    public sealed partial class IRPaletteObject
    {
        /// <summary>The palette of an image: its scale, isotherm and colour alarm setups, mapped over its display and calibration ranges.</summary>
        internal IRPaletteObject(IRImgISI img)
        {
            _img = img;
            _internalPaletteSettings = img.InternalPaletteSettings;
            _internalIsothermSettings = img.InternalIsothermSettings;
            _internalColorAlarmSettings = img.InternalColorAlarmSettings;
            _tcMapper = new TCMapperHandle();
            Initialize();
        }

        /// <summary>The palette of a movie.</summary>
        internal IRPaletteObject(IRMovieObjectISI movie)
        {
            // Only _movie is set here, so _img stays null and a palette copied from this one reads
            // its sensor from the movie.
            _movie = movie;
            _internalPaletteSettings = movie.InternalPaletteSettings;
            _internalIsothermSettings = movie.InternalIsothermSettings;
            _internalColorAlarmSettings = movie.InternalColorAlarmSettings;
            _tcMapper = new TCMapperHandle();
            Initialize();
        }

        /// <summary>A temporary palette of the source's settings laid out over another number of colour buckets.</summary>
        private IRPaletteObject(int numEntries, IRPaletteObject source)
        {
            _img = source._img;
            _movie = source._movie;
            _defaultUnits = source._defaultUnits;
            _displayMinC = source._displayMinC;
            _displayMaxC = source._displayMaxC;
            _internalPaletteSettings = source._internalPaletteSettings;
            _internalIsothermSettings = source._internalIsothermSettings;
            _internalColorAlarmSettings = source._internalColorAlarmSettings;
            _tcMapper = new TCMapperHandle();
            int error = 0;
            IRSensor irSensor = (_img != null) ? _img.GetIRSensor() : _movie.GetIRSensor();
            // Failure is judged by the mapper being null, which the next line checks, not by the
            // error code.
            _tcMapper.reset(TCMapperFactory.New(numEntries, irSensor, _internalPaletteSettings, _internalIsothermSettings, _internalColorAlarmSettings, ref error));
            if (_tcMapper.get() == null)
                throw new IRAccessLibException();
        }

        /// <summary>The palette's entries as colours (see GetLinearPaletteARGBEntries).</summary>
        internal System.Drawing.Color[] GetLinearPaletteColorEntries(int numEntries, bool useIsothermSettings, bool useColorAlarmsSettings)
        {
            // The unchecked cast keeps the bits, so 0xFF0000FF becomes a negative int that
            // FromArgb still reads as opaque blue.
            return System.Array.ConvertAll(GetLinearPaletteARGBEntries(numEntries, useIsothermSettings, useColorAlarmsSettings), argb => System.Drawing.Color.FromArgb((int)argb));
        }
    }
}
