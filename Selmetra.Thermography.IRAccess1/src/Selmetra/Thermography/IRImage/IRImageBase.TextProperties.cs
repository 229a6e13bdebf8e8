/*
 * Maps the named text properties of an image or a movie onto text segments that its loader holds,
 * and keeps each segment object in a field once it is found or made. Readers look a segment up by
 * name and never create one, so a property that is absent reads as null. Writers go through
 * SetTextProperty with the same cache field, so a segment a writer creates is the one later reads
 * return. The image and movie base classes repeat the same members over their own loader and
 * caches, and three sensor-owning classes place their centre point as a 2x2 block around the
 * middle of the sensor.
 */
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IS2;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>
    /// The named text properties of an image (title, comments, presentation settings, severity):
    /// each is a text segment of the file carrying the property's name, made on first write.
    /// </summary>
    internal static class ImageTextProperties
    {
        /// <summary>
        /// These strings are both the property names written into segments and the keys they are
        /// found by, so changing one leaves segments already stored under the old name unfound.
        /// </summary>
        public const string Title = "Title";
        public const string Comments = "Comments";
        public const string PresentationSettings = "PresentationSettings";
        public const string Severity = "Severity";
        public const string UserAnnotations = "UserAnnotations";

        /// <summary>The cached property, else the loader's text segment of the name, else (when asked) a new one.</summary>
        public static IStringProperty GetNamedProperty(IS2Loader loader, ref IStringProperty cachedTextPropertyObject, string propName, bool createIfNotExists)
        {
            // Once an object is cached it is returned without asking the loader again; with no
            // loader, whatever the cache holds comes back, null included.
            if (cachedTextPropertyObject != null || loader == null)
            {
                return cachedTextPropertyObject;
            }
            // A negative index means no text segment carries the name; only then is the segment
            // treated as missing.
            int index = loader.FindNamedTextSegment(propName);
            TextDataSegment segment = index >= 0 ? loader.GetTextDataSegment(index) : null;
            // A segment is created only on request; the plain getters pass false, so reading a
            // property never adds a segment.
            if (segment == null && createIfNotExists)
            {
                int err = 0;
                segment = loader.AddTextDataSegment(SegmentType.SEGMENT_TEXT, ref err);
                // A new segment whose name cannot be set is deleted again, so no unnamed text
                // segment stays in the loader, and the property is reported as missing.
                if (segment != null && segment.SetPropertyName(propName) != 0)
                {
                    loader.DeleteSegment(segment);
                    segment = null;
                }
            }
            // A null result is stored too, but null fails the check at the top, so the next call
            // searches again and a later creating call can still fill the cache.
            cachedTextPropertyObject = segment;
            return segment;
        }

        public static string GetValue(IStringProperty property)
        {
            // A missing property reads as null, not as an empty string.
            return property?.GetPropertyValue();
        }
    }

    internal abstract partial class IRImageBase
    {
        /// <summary>
        /// One cache per property, shared by that property's getter and setter so both see the same
        /// segment.
        /// </summary>
        private IStringProperty _titleProperty;
        private IStringProperty _commentsProperty;
        private IStringProperty _presentationSettingsProperty;
        private IStringProperty _severityProperty;

        /// <summary>
        /// The loader is fetched on every call, so when it is null only what the cache already
        /// holds can come back.
        /// </summary>
        protected IStringProperty GetNamedProperty(ref IStringProperty cachedTextPropertyObject, string propName, bool createIfNotExists)
        {
            return ImageTextProperties.GetNamedProperty(_loader.Get(), ref cachedTextPropertyObject, propName, createIfNotExists);
        }

        public override IStringProperty GetTitleProperty(bool createIfNotExists) => GetNamedProperty(ref _titleProperty, ImageTextProperties.Title, createIfNotExists);
        public override IStringProperty GetCommentsProperty(bool createIfNotExists) => GetNamedProperty(ref _commentsProperty, ImageTextProperties.Comments, createIfNotExists);
        /// <summary>
        /// The title and comment getters pass false, so on an image without them they return null
        /// and add nothing.
        /// </summary>
        public override string GetTitle() => ImageTextProperties.GetValue(GetTitleProperty(false));
        public override string SetTitle(string titleStr) => SetTextProperty(ref _titleProperty, ImageTextProperties.Title, titleStr);
        public override string GetComments() => ImageTextProperties.GetValue(GetCommentsProperty(false));
        public override string SetComments(string commentStr) => SetTextProperty(ref _commentsProperty, ImageTextProperties.Comments, commentStr);
        public override string GetPresentationSettings() => ImageTextProperties.GetValue(GetNamedProperty(ref _presentationSettingsProperty, ImageTextProperties.PresentationSettings, false));
        public override string SetPresentationSettings(string str) => SetTextProperty(ref _presentationSettingsProperty, ImageTextProperties.PresentationSettings, str);
        public override string GetSeverity() => ImageTextProperties.GetValue(GetNamedProperty(ref _severityProperty, ImageTextProperties.Severity, false));
        public override string SetSeverity(string severityStr) => SetTextProperty(ref _severityProperty, ImageTextProperties.Severity, severityStr);
        /// <summary>
        /// When there is no loader, the lifted comparison of a null index is false, so the answer
        /// is no rather than an exception; only the segment's presence is checked.
        /// </summary>
        public override bool ContainsUserAnnotationsSegment() => _loader.Get()?.FindNamedTextSegment(ImageTextProperties.UserAnnotations) >= 0;
        /// <summary>
        /// True whenever a meter data object is attached, whatever it contains.
        /// </summary>
        public override bool ContainsCNXReadings() => MeterData != null;
        public override System.Drawing.Size GetTIDeviceModelIRSensorSize() => GetTIDeviceIRModelSensorSize_ImageTypeSpecific();
    }

    internal abstract partial class IRMovieObjectBase
    {
        /// <summary>
        /// The same members as the image class, kept in step with it but over the movie's own
        /// loader and caches.
        /// </summary>
        private IStringProperty _titleProperty;
        private IStringProperty _commentsProperty;
        private IStringProperty _presentationSettingsProperty;
        private IStringProperty _severityProperty;

        protected IStringProperty GetNamedProperty(ref IStringProperty cachedTextPropertyObject, string propName, bool createIfNotExists)
        {
            return ImageTextProperties.GetNamedProperty(_loader.Get(), ref cachedTextPropertyObject, propName, createIfNotExists);
        }

        public override IStringProperty GetTitleProperty(bool createIfNotExists) => GetNamedProperty(ref _titleProperty, ImageTextProperties.Title, createIfNotExists);
        public override IStringProperty GetCommentsProperty(bool createIfNotExists) => GetNamedProperty(ref _commentsProperty, ImageTextProperties.Comments, createIfNotExists);
        public override string GetTitle() => ImageTextProperties.GetValue(GetTitleProperty(false));
        public override string SetTitle(string titleStr) => SetTextProperty(ref _titleProperty, ImageTextProperties.Title, titleStr);
        public override string GetComments() => ImageTextProperties.GetValue(GetCommentsProperty(false));
        public override string SetComments(string commentStr) => SetTextProperty(ref _commentsProperty, ImageTextProperties.Comments, commentStr);
        public override string GetPresentationSettings() => ImageTextProperties.GetValue(GetNamedProperty(ref _presentationSettingsProperty, ImageTextProperties.PresentationSettings, false));
        public override string SetPresentationSettings(string str) => SetTextProperty(ref _presentationSettingsProperty, ImageTextProperties.PresentationSettings, str);
        public override string GetSeverity() => ImageTextProperties.GetValue(GetNamedProperty(ref _severityProperty, ImageTextProperties.Severity, false));
        public override string SetSeverity(string severityStr) => SetTextProperty(ref _severityProperty, ImageTextProperties.Severity, severityStr);
        public override bool ContainsUserAnnotationsSegment() => _loader.Get()?.FindNamedTextSegment(ImageTextProperties.UserAnnotations) >= 0;
        public override bool ContainsCNXReadings() => MeterData != null;
        public override System.Drawing.Size GetTIDeviceModelIRSensorSize() => GetTIDeviceIRModelSensorSize_ImageTypeSpecific();
    }

    internal partial class IRImageRomulus
    {
        /// <summary>The centre 2x2 block of the sensor, as the FlexCam image gives it.</summary>
        public override System.Drawing.Rectangle GetCenterPointIRSensorLocation()
        {
            IRSensor irSensor = GetIRSensor();
            // Integer halving puts the upper-left pixel just before the middle: a 320x240 sensor
            // gives (159, 119), covering columns 159-160 and rows 119-120; an odd width of 321
            // also gives 159, and the block then covers column 160, the true centre.
            return new System.Drawing.Rectangle(irSensor.GetWidth() / 2 - 1, irSensor.GetHeight() / 2 - 1, 2, 2);
        }
    }

    internal partial class IRImagePritara
    {
        /// <summary>The centre 2x2 block of the sensor, as the FlexCam image gives it.</summary>
        public override System.Drawing.Rectangle GetCenterPointIRSensorLocation()
        {
            IRSensor irSensor = GetIRSensor();
            // The same computation as the Romulus image, so both report the same block for the
            // same sensor size.
            return new System.Drawing.Rectangle(irSensor.GetWidth() / 2 - 1, irSensor.GetHeight() / 2 - 1, 2, 2);
        }
    }

    internal partial class IRMovieObjectRomulus
    {
        /// <summary>The centre 2x2 block of the sensor, as the FlexCam image gives it.</summary>
        public override System.Drawing.Rectangle GetCenterPointIRSensorLocation()
        {
            IRSensor irSensor = GetIRSensor();
            // The movie places its centre point exactly as the still image does.
            return new System.Drawing.Rectangle(irSensor.GetWidth() / 2 - 1, irSensor.GetHeight() / 2 - 1, 2, 2);
        }
    }
}
