/*
 * Builds the set of widget view models that the report-template editor offers for each page group,
 * such as cover, summary, measurement and appendix pages. GetGroupWidgets turns a page-group id
 * into a call to one of four private builders. Each builder creates new ReportImageButtonViewModel
 * instances on every call, so two calls never return the same objects. Text-capable widgets each
 * get their own GraphicMetaData from GetGenericTextProperty, filled with the TemplateConstants
 * defaults. The class keeps no fields, so calls can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Template_Creation;
using System.Windows.Media;
using ZenmeRex.ModelEntities.ReportGeneration.Template.Default;
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;

namespace ZenmeRex.Desktop.Services.Default
{
    /// <summary>
    /// Stateless: it has an empty constructor and no fields, and every result is built at the
    /// moment it is requested.
    /// </summary>
    public class TemplateGroupWidgetService : ITemplateGroupWidgetService
    {
        public TemplateGroupWidgetService() { }

        /// <summary>
        /// Returns null, not an empty sequence, when id is null or empty and also when it matches
        /// no known group, so callers must check for null. Matching is exact and case-sensitive, so
        /// "CoverPageId" matches but "coverpageid" does not, and the summary id must be spelled
        /// "SummaryPageID" with uppercase "ID".
        /// </summary>
        public IEnumerable<ICommandableWidgetControl> GetGroupWidgets(string id)
        {
            IEnumerable<ICommandableWidgetControl> Widgets = null;

            if (string.IsNullOrEmpty(id)) { return Widgets; }

            // Any id that begins with "OtherPageId" is reduced to that prefix, so "OtherPageId2"
            // and "OtherPageId7" both reach the appendix builder and get identical widget sets.
            id = id.StartsWith("OtherPageId") ? "OtherPageId" : id;

            // There is no default branch, so an unmatched id leaves Widgets at its initial null.
            switch (id)
            {
                case "CoverPageId":
                    {
                        Widgets = GetCoverPageWidgets();
                        break;
                    }
                case "SummaryPageID":
                    {
                        Widgets = GetSummaryWidgets();
                        break;
                    }
                case "MeasurementPageId":
                    {
                        Widgets = GetMeasurementWidgets();
                        break;
                    }
                case "OtherPageId":
                    {
                        Widgets = GetAppendixWidgets();
                        break;
                    }
            }

            return Widgets;
        }

        #region Private Methods

        /// <summary>
        /// Builds six widgets for appendix pages: an image at 150x150, date, free text, header and
        /// footer at 180x30, and a divider at 1x1.
        /// </summary>
        private IEnumerable<ICommandableWidgetControl> GetAppendixWidgets()
        {
            // The default image brush is loaded on each call and passed as the image widget's
            // initial content. DefaultAttach repeats the same pack URI as a plain string.
            Brush DefaultImageAttachedObject = PersistanceUtilites.GetDefaultImageBrush("pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/SELMETRA_desktop_icon_measurement.png");

            List<ICommandableWidgetControl> Widgets = new List<ICommandableWidgetControl>()
        {
            new ReportImageButtonViewModel(TemplateConstants.IMAGE_ID,ZenmeRex.Language.LanguageLookup.GetString("IMAGE"), "Image", DefaultImageAttachedObject,null, "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/widget_image.png")
            {
                // The image widget is given null instead of GraphicMetaData, so unlike the other
                // widgets here it carries no font settings.
                DefaultWidth = 150,
                DefaultHeight = 150,
                DefaultAttach = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/SELMETRA_desktop_icon_measurement.png",
            },

            new ReportImageButtonViewModel(TemplateConstants.REPORT_DATE,ZenmeRex.Language.LanguageLookup.GetString("DATE"), "DateText", DateTime.Now.ToShortDateString(), GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/calendar.png")

            { DefaultWidth = 180, DefaultHeight = 30
            },

            new ReportImageButtonViewModel(TemplateConstants.OTHER,TemplateConstants.OTHER, "Text", TemplateConstants.OTHER, GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/text_small.png")

            { DefaultWidth = 180, DefaultHeight = 30
            },

             new ReportImageButtonViewModel(TemplateConstants.PAGE_HEADER,ZenmeRex.Language.LanguageLookup.GetString("HEADER"), "HeaderText", ZenmeRex.Language.LanguageLookup.GetString("HEADER"), GetGenericTextProperty(),  "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/header_text.png")
            {  ShouldIgnore = true,
                DefaultWidth = 180,
                DefaultHeight = 30
            },

            new ReportImageButtonViewModel(TemplateConstants.PAGE_FOOTER,ZenmeRex.Language.LanguageLookup.GetString("FOOTER"), "FooterText", ZenmeRex.Language.LanguageLookup.GetString("CUSTOM_FOOTER_TEXT"),GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/footer_text.png")
             { ShouldIgnore = true,
                DefaultWidth  = 180,DefaultHeight = 30
            },

             new ReportImageButtonViewModel(TemplateConstants.DIVIDER_ID,ZenmeRex.Language.LanguageLookup.GetString("DIVIDER"), "Divider", null,GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/divider.png")
            {
                DefaultWidth = 1,
                DefaultHeight = 1
            }


         };

            return Widgets;
        }

        /// <summary>
        /// Builds the same six widget kinds as the appendix set, but the date and free-text widgets
        /// default to 70 wide instead of 180. The header and footer keep 180x30 and are also
        /// flagged ShouldIgnore.
        /// </summary>
        private IEnumerable<ICommandableWidgetControl> GetCoverPageWidgets()
        {
            // The brush is loaded again here rather than shared with the appendix builder, so each
            // image widget gets its own brush reference from PersistanceUtilites.
            Brush DefaultImageAttachedObject = PersistanceUtilites.GetDefaultImageBrush("pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/SELMETRA_desktop_icon_measurement.png");

            List<ICommandableWidgetControl> Widgets = new List<ICommandableWidgetControl>()
        {
            new ReportImageButtonViewModel(TemplateConstants.IMAGE_ID,ZenmeRex.Language.LanguageLookup.GetString("IMAGE"), "Image", DefaultImageAttachedObject,null, "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/widget_image.png")
            {
                // This size and DefaultAttach match the appendix image widget. Change both
                // builders together if the two sets should stay alike.
                DefaultWidth = 150,
                DefaultHeight = 150,
                DefaultAttach = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/SELMETRA_desktop_icon_measurement.png",
            },


             new ReportImageButtonViewModel(TemplateConstants.REPORT_DATE,ZenmeRex.Language.LanguageLookup.GetString("DATE"), "DateText",DateTime.Now.ToShortDateString(),  GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/calendar.png")


            { DefaultWidth = 70, DefaultHeight = 30
            },

             new ReportImageButtonViewModel(TemplateConstants.OTHER,TemplateConstants.OTHER, "Text", TemplateConstants.OTHER, GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/text_small.png")

            { DefaultWidth = 70, DefaultHeight = 30
            },

             new ReportImageButtonViewModel(TemplateConstants.PAGE_HEADER,ZenmeRex.Language.LanguageLookup.GetString("HEADER"), "HeaderText", ZenmeRex.Language.LanguageLookup.GetString("HEADER"), GetGenericTextProperty(),  "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/header_text.png")

            {  ShouldIgnore = true,
                DefaultWidth = 180,
                DefaultHeight = 30
            },

             new ReportImageButtonViewModel(TemplateConstants.PAGE_FOOTER,ZenmeRex.Language.LanguageLookup.GetString("FOOTER"), "FooterText", ZenmeRex.Language.LanguageLookup.GetString("CUSTOM_FOOTER_TEXT"),GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/footer_text.png")
             { ShouldIgnore = true,
                DefaultWidth  = 180,DefaultHeight = 30
            },


             new ReportImageButtonViewModel(TemplateConstants.DIVIDER_ID,ZenmeRex.Language.LanguageLookup.GetString("DIVIDER"), "Divider", null, GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/divider.png")
            {
                DefaultWidth = 1,
                DefaultHeight = 1
            }

         };

            return Widgets;
        }

        /// <summary>
        /// Summary pages get only text, header, footer and divider widgets. There is no image or
        /// date widget, so no brush is loaded here.
        /// </summary>
        private IEnumerable<ICommandableWidgetControl> GetSummaryWidgets()
        {
            List<ICommandableWidgetControl> Widgets = new List<ICommandableWidgetControl>()
        {


             new ReportImageButtonViewModel(TemplateConstants.OTHER,TemplateConstants.OTHER, "Text", TemplateConstants.OTHER, GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/text_small.png")

            { DefaultWidth = 70, DefaultHeight = 30
            },

             new ReportImageButtonViewModel(TemplateConstants.PAGE_HEADER,ZenmeRex.Language.LanguageLookup.GetString("HEADER"), "HeaderText", ZenmeRex.Language.LanguageLookup.GetString("HEADER"), GetGenericTextProperty(),  "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/header_text.png")

            {  ShouldIgnore = true,
                DefaultWidth = 180,
                DefaultHeight = 30
            },

             new ReportImageButtonViewModel(TemplateConstants.PAGE_FOOTER,ZenmeRex.Language.LanguageLookup.GetString("FOOTER"), "FooterText", ZenmeRex.Language.LanguageLookup.GetString("CUSTOM_FOOTER_TEXT"),GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/footer_text.png")
             { ShouldIgnore = true,
                DefaultWidth  = 180,DefaultHeight = 30
            },


             new ReportImageButtonViewModel(TemplateConstants.DIVIDER_ID,ZenmeRex.Language.LanguageLookup.GetString("DIVIDER"), "Divider", null, GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/divider.png")
            {
                DefaultWidth = 1,
                DefaultHeight = 1
            }
         };
            // The divider is last, so the list holds four widgets in this order.
            return Widgets;
        }

        /// <summary>
        /// Measurement pages get just two widgets, added one at a time: a 250x250 image widget with
        /// the "UIList" kind and no text metadata, and a 1x1 divider.
        /// </summary>
        private IEnumerable<ICommandableWidgetControl> GetMeasurementWidgets()
        {
            List<ICommandableWidgetControl> Widgets = new List<ICommandableWidgetControl>();
            // The brush is created after the empty list, but it is used only by the first Add.
            // Moving it later would leave the image widget without its default content.
            Brush DefaultImageAttachedObject = PersistanceUtilites.GetDefaultImageBrush("pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/SELMETRA_desktop_icon_measurement.png");

            Widgets.Add(new ReportImageButtonViewModel("IR Image", TemplateConstants.IR_IMAGE, "UIList", DefaultImageAttachedObject, null, "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/widget_image.png")
            {
                DefaultWidth = 250,
                DefaultHeight = 250,
            });

            // The divider still receives text metadata even though it gets no text content (null),
            // which matches the divider in the other three builders.
            Widgets.Add(new ReportImageButtonViewModel(TemplateConstants.DIVIDER_ID,ZenmeRex.Language.LanguageLookup.GetString("DIVIDER"), "Divider", null, GetGenericTextProperty(), "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/divider.png")
            {
                DefaultWidth = 1,
                DefaultHeight = 1,
            });

            return Widgets;
        }

        /// <summary>
        /// Creates a new GraphicMetaData on each call, so changing the font of one widget cannot
        /// change another widget's settings.
        /// </summary>
        private GraphicMetaData GetGenericTextProperty()
        {
            // The fully qualified type name is the same GraphicMetaData as in the return type,
            // which the using directive for that namespace already resolves.
            var result = new ZenmeRex.ModelEntities.ReportGeneration.Template.Default.GraphicMetaData();
            result.TextFontStyle = TemplateConstants.DEFAULT_FONT_STYLE;
            result.TextFontWeight = TemplateConstants.DEFAULT_FONT_WEIGHT;
            result.TextFontFamilyName = TemplateConstants.DEFAULT_FONT_FAMILY;
            result.TextFontSize = TemplateConstants.DEFAULT_FONT_SIZE;
            result.ObjectColor = TemplateConstants.DEFAULT_FONT_COLOR;
            // TextDecorator is set to null explicitly, so new text widgets start with no text
            // decoration, whatever the type's own default may be.
            result.TextDecorator = null;
            // Alignment is the last default applied. Every text widget in the four builders
            // therefore starts with the same style, weight, family, size, color and alignment.
            result.Alignment = TemplateConstants.DEFAULT_TEXT_ALIGNMENT;

            return result;

        }

        #endregion

    }

}
