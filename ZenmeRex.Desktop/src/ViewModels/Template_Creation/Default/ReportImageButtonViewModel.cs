/*
 * View model for a report image button: it holds the object type and default value given at
 * construction, an optional source and text metadata, and the default width, height and attachment
 * that the IDimension contract exposes.
 */
using ZenmeRex.ModelEntities.ReportGeneration.Template;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class ReportImageButtonViewModel : DynamicRenderControlViewModel, TemplateCreationLibrary.IDimension
    {
        /// <summary>
        /// Adds nothing to the base cleanup.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
        }

        public ReportImageButtonViewModel(string id, string title, string objectType, object defaultValue, ICommand command) : base(id, title, command)
        {
            Type = objectType;
            Default = defaultValue;
        }

        /// <summary>
        /// Chains to the first constructor with a null command, so buttons built this way have no
        /// base command.
        /// </summary>
        public ReportImageButtonViewModel(string id, string title, string objectType, object defaultValue, ITextMetaData metaData, string source=null) : this(id, title, objectType, defaultValue, null)
        {
            Source = source;
            MetaData = metaData;
        }


        /// <summary>
        /// Type and Default can be set only through the constructors.
        /// </summary>
        public string Type
        {
            get;
            private set;
        }

        public object Default
        {
            get;
            private set;
        }

        public string Source
        {
            get;set;
        }

        public double DefaultWidth
        {
            get;set;
        }

        public double DefaultHeight
        {
            get;set;
        }
        public string DefaultAttach
        {
            get;set;
        }

        public bool ShouldIgnore
        {
            get;set;
        }
    }
}
