/*
 * Holds an image's infrared and visible reference images as separate lists, with add and remove
 * methods for each kind.
 */
using System;
using System.Collections.Generic;
using Selmetra.Thermography.SmartView.Components;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface IReferenceImagesContainerWrapper : IDisposable
    {
        List<IReferenceImage> InfraredReferenceImages { get; }
        List<IReferenceImage> VisibleReferenceImages { get; }
        /// <summary>
        /// Use the method that matches the image's kind, because the IR and visible lists are kept
        /// apart.
        /// </summary>
        void AddIR(IReferenceImage referenceImage);
        void AddVisible(IReferenceImage referenceImage);
        void RemoveIR(IReferenceImage referenceImage);
        void RemoveVisible(IReferenceImage referenceImage);
    }
}
