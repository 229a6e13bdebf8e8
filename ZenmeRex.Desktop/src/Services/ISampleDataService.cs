/*
 * Declares a disposable sample-data service. It raises string-carrying events when its bound list
 * changes or an item is added or removed, and serves image sources and attachments by id. It keeps
 * boolean flags for optional parts: image info, visible light image, palette, photo note, note,
 * measurement title, marker info and annotations. Each of these flags has a setter taking a bool
 * and a matching read-only property.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace ZenmeRex.Desktop.Services
{
    public interface ISampleDataService : IDisposable
    {
        event EventHandler<string> OnDataBoundListChanged;
        event EventHandler<string> OnItemAdded;
        event EventHandler<string> OnItemRemoved;
        string GetVisibleImage();
        BitmapSource GetBasicInfoImgSource(string id);
        string UpdateSource(string property, bool value);
        void Update(string tag, IEnumerable<string> allowedTypes);
        void SetInitialValues(string type, IEnumerable<string> allowedTypes);
        void SetUpResources();
        void AddItem(string id);
        void RemoveItem(string id);
        void ResetImageInfoStatus(string category, IEnumerable<string> allowedTypes);
        IEnumerable<string> GetAttachment(string id);
        void SetInfoStatus(bool imageInfo);
        bool IsImageInfoAdded { get; }

        void SetVisibleLightImageStatus(bool imageInfo);
        bool IsVisibleImageAdded { get; }

        void SetPalatteStatus(bool hasImage);
        bool IsPallateAdded { get; }
        void SetPhotoNote(bool hasImage);
        bool IsPhotoNoteAdded { get; }
        void SetNote(bool hasImage);
        bool IsNoteAdded { get; }
        void SetMeasurementTitle(bool hasImage);
        bool MeasurementTitleAdded { get; }
        void SetMarkerInfo(bool hasImage);
        bool IsMakerInfoAdded { get; }
       
        /// <summary>
        /// Separate from SetPalatteStatus, and has no matching read-only property in this
        /// interface.
        /// </summary>
        void SetPallete(bool value);
        
        void SetAnnotations(bool hasAnnotations);
        bool IsAnnotationsAdded { get; }
    }
}
