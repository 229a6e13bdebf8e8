/*
 * Filters a sequence of reports by applying a caller-supplied predicate to each report together
 * with the search text.
 */
using ZenmeRex.ModelEntities.ReportGeneration;
using System;
using System.Collections.Generic;

namespace ZenmeRex.Services.DataAccess.Default
{
    /// <summary>
    /// ReportFilter handles the filtering of reports
    /// </summary>
    public class ReportFilter : IDataFilter<IReport>
    {
        /// <summary>
        /// Filters the reports by the search criteria 
        /// </summary>
        /// <param name="text">entered text </param>
        public IEnumerable<IReport> FilterByText(IEnumerable<IReport> dataList, string text, Func<IReport, string, bool> filterPredicate)
        {
            // Null or empty text means no filtering: the input sequence is returned as is, even if
            // it is null.
            if (!string.IsNullOrEmpty(text))
            {
                // With non-empty text, a null predicate or a null list yields null. Otherwise
                // matches keep their input order; for example, three reports with one match give a
                // one-item list.
                if (filterPredicate != null && dataList != null)
                {
                    List<IReport> searchedRecords = new List<IReport>();
                    foreach (IReport item in dataList)
                    {
                        if (filterPredicate(item, text))
                        {
                            searchedRecords.Add(item);
                        }
                    }
                    return searchedRecords;
                }
            }
            else
                return dataList;
            return null;
        }
    }
}
