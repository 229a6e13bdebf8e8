/*
 * Wraps an image's annotations container and forwards reads of Annotations to it. The container is
 * held until Dispose clears the reference.
 */
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    internal class AnnotationsContainerWrapper : IAnnotationsContainerWrapper
    {
        private IAnnotationsContainer _annotationsContainer = null;

        internal AnnotationsContainerWrapper(IAnnotationsContainer annotationsContainer)
        {
            _annotationsContainer = annotationsContainer;
        }
        /// <summary>
        /// A wrapper built with null, when the image lacks IAnnotationsContainer, throws here.
        /// After Dispose it also throws, because the field is cleared and the container itself is
        /// not disposed.
        /// </summary>
        public Annotations Annotations { get { return _annotationsContainer.Annotations; } }

        public void Dispose()
        {
            _annotationsContainer = null;
        }
    }
}
