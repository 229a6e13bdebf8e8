using System;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface IIsiImageWrapper : IDisposable
    {
        /// <summary>
        /// IIR Image
        /// </summary>
        IsiImage IsiImage { get; set; }

        /// <summary>
        /// Type of image movie, thermal or IsiLive.
        /// </summary>
        ImageTypes ImageType { get; }

        /// <summary>
        /// Sub Class to access info of the loaded annotated movie
        /// </summary>
        IImageInfoWrapper ImageInfoWrapper { get; }

        /// <summary>
        /// The index of the current live view movie frame if the currently displayed image is a movie and not a still image.
        /// </summary>
        int MovieFrameIndex { get; }

        /// <summary>
        /// To Access info related to image fusion
        /// </summary>
        IFusionWrapper FusionWrapper { get; }

        /// <summary>
        /// To Access info related to camera type
        /// </summary>
        ICameraTypeWrapper CameraTypeWrapper { get; }

        /// <summary>
        /// To access info related to audio
        /// </summary>
        IAudioAnnotationContainerWrapper AudioAnnotationContainerWrapper { get; }

        /// <summary>
        /// To access info related to software version of thermal image
        /// </summary>
        IOANemesisImageWrapper OANemesisImageWrapper { get; }

        /// <summary>
        /// To access info related to current opened thermal image
        /// </summary>
        IIsiImageFileWrapper IsiImageFileWrapper { get; }

        /// <summary>
        /// To access info related to annotations of thermal image
        /// </summary>
        IAnnotationsContainerWrapper AnnotationsContainerWrapper { get; }

        /// <summary>
        /// To access info related to histogram of current thermal image
        /// </summary>
        IHistogramWrapper HistogramWrapper { get; }

        /// <summary>
        /// To access info related to IR and Visible References
        /// </summary>
        IReferenceImagesContainerWrapper ReferenceImagesContainerWrapper { get; }

        /// <summary>
        /// To access info related to marker details
        /// </summary>
        IMarkersWrapper MarkersWrapper { get; }

        /// <summary>
        /// To access asset info of the thermal image
        /// </summary>
        IImageAssetInfo AssetInfo { get; }

        /// <summary>
        /// To access capabilities of thermal image
        /// </summary>
        ICapabilitiesWrapper ImageCapabilitiesWrapper { get; }
        /// <summary>
        /// Load whole IIR Image content from IIR file
        /// Needs to be fired before accessing any of the active images' objects
        /// </summary>
        /// <param name="path">IIR images' full path</param>
        void LoadImage(string path);
        /// <summary>
        /// To unload the loaded image
        /// </summary>
        void UnLoadImage();

        /// <summary>
        /// To get IsiImage object 
        /// </summary>
        /// <param name="measurementDetail">Part of Measurement object holds all measurements against current image</param>
        /// <param name="temperatureUnits">Required temperature units</param>
        /// <returns>IsiImage</returns>
        IsiImage GetIsiImage(IMeasurementDetail measurementDetail, TemparatureUnit? temperatureUnits);

        /// <summary>
        /// This reads properties from the named file rather than from the loaded image.
        /// </summary>
        IMeasurementProperties GetMeasurementProperties(string filename);

        /// <summary>
        /// Returns the capture date recorded in the loaded image's file.
        /// </summary>
        DateTime GetMeasurementCaptureDateFromFile();
    }
}
