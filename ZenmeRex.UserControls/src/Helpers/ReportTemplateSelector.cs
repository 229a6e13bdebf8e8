/*
 * Chooses a card's DataTemplate from the page type of the row behind a DevExpress CardData item,
 * mapping the COVER_PAGE, SUMMARY, TABLE_OF_CONTENNT and NON_THERMAL_IMAGE page types to their own
 * templates.
 */
using System.Windows;
using System.Windows.Controls;
using ZenmeRex.ModelEntities.ReportGeneration;
using DevExpress.Xpf.Grid;

namespace ZenmeRex.UserControls.Helpers
{
    public class ReportTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each template is set from outside; one left unset is returned as null for its page type,
        /// with no fallback to OtherPageTemplate.
        /// </summary>
        public DataTemplate FirtsPageTemplate { get; set; }
        public DataTemplate SummaryPageTemplate { get; set; }
        public DataTemplate TocPageTemplate { get; set; }
        public DataTemplate OtherPageTemplate { get; set; }
        public DataTemplate NonThermalImageTemplate { get; set; }
        /// <summary>
        /// Picks a template by the page type of the card's row; a non-card item, a row without
        /// IIsiPageDetails, or any other page type gets OtherPageTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Both casts use as, so an item or row of another type yields null here instead of
            // throwing, and every branch test then fails.
            var isiPage = (item as CardData)?.Row as IIsiPageDetails;
            if (isiPage != null && isiPage.PageType == PageType.COVER_PAGE)
            {
                return FirtsPageTemplate;
            }
            else
            if (isiPage != null && isiPage.PageType == PageType.SUMMARY)
            {
                return SummaryPageTemplate;
            }
            else
            if (isiPage != null && isiPage.PageType == PageType.TABLE_OF_CONTENNT)
            {
                return TocPageTemplate;
            }
            else
            if (isiPage != null && isiPage.PageType == PageType.NON_THERMAL_IMAGE)
            {
                return NonThermalImageTemplate;
            }

            return OtherPageTemplate;
        }
    }
}
