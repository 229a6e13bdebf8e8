/*
 * Passes the reference image lists, and the add and remove calls for infrared and visible images,
 * straight to the wrapped container. The wrapper adds no checks and no state of its own.
 */
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using System.Collections.Generic;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    internal class ReferenceImagesContainerWrapper : IReferenceImagesContainerWrapper
    {
        private IReferenceImagesContainer _referenceImagesContainer;

        internal ReferenceImagesContainerWrapper(IReferenceImagesContainer referenceImagesContainer)
        {
            _referenceImagesContainer = referenceImagesContainer;
        }

        /// <summary>
        /// Returned as the container yields them; this wrapper makes no copy.
        /// </summary>
        public List<IReferenceImage> InfraredReferenceImages { get { return _referenceImagesContainer.InfraredReferenceImages; } }
        public List<IReferenceImage> VisibleReferenceImages { get { return _referenceImagesContainer.VisibleReferenceImages; } }

        /// <summary>
        /// Duplicate and null handling is left entirely to the container.
        /// </summary>
        public void AddIR(IReferenceImage referenceImage)
        {
            _referenceImagesContainer.AddIR(referenceImage);
        }

        public void AddVisible(IReferenceImage referenceImage)
        {
            _referenceImagesContainer.AddVisible(referenceImage);
        }

        public void RemoveIR(IReferenceImage referenceImage)
        {
            _referenceImagesContainer.RemoveIR(referenceImage);
        }

        public void RemoveVisible(IReferenceImage referenceImage)
        {
            _referenceImagesContainer.RemoveVisible(referenceImage);
        }

        #region IDisposable

        /// <summary>
        /// Nothing is released; the container is not disposed.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
