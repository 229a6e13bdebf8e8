/*
 * Stands in as an ICanvasEditor that does nothing: GetInstance hands back one shared object whose
 * three mouse handlers ignore their events, so no drag, resize or reorder ever happens.
 */
using System.Windows.Input;
using ZenmeRex.Desktop.ViewModels.Report_Generation.Interfaces;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class EmptyEditor : ICanvasEditor
    {
        private static ICanvasEditor _emptyEditorInstace;

        /// <summary>
        /// Private, so the only way to obtain one is GetInstance.
        /// </summary>
        private EmptyEditor()
        {
        }


        public static ICanvasEditor GetInstance()
        {
            if (_emptyEditorInstace == null)
            {
                _emptyEditorInstace = new EmptyEditor();
            }
            return _emptyEditorInstace;
        }

        public void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
        }

        public void OnPreviewMouseMove(MouseEventArgs e)
        {
           
        }

        public void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
           
        }
    }
}
