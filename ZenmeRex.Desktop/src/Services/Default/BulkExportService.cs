using DevExpress.Pdf;
using DevExpress.Xpf.Grid;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZenmeRex.Desktop.Services.Default
{
	/// <summary>
	/// Holds static state shared by all export calls: one PDF processor, one Word server and one
	/// target file name. Callers must create the processor or server first, then add pages, then
	/// close. Exports running at the same time would overwrite each other's state.
	/// </summary>
	public static class BulkExportService
	{
        private static PdfDocumentProcessor _processor;

        private static string _documentFileName;

        private static RichEditDocumentServer _measurementsDocumentserver;

        /// <summary>
		/// For referring initial value as One
		/// </summary>
        private const int INITIAL_VALUE_ONE = 1;

        private const int INITIAL_VALUE_ZERO = 0;

        /// <summary>
        /// Checks if it is a insulation thermal report
        /// </summary>
        public static bool IsInsulationReport { get; set; }


        #region Partial document creation
        /// <summary>
        /// Creates the PDF processor and empty PDF file
        /// </summary>
        /// <param name="grid">tabular value which is of type<see cref="GridControl"></param>
        /// <param name="pdfFileName">Name of the to be pdf file which is of type <see cref="string"/></param>
        /// <returns>No return</returns>
        public static void CreatePdfProcessor(this GridControl grid, string pdfFileName)
		{
			// The empty document is created at the target path. Later partial pages are appended
			// to it or inserted into it.
			_processor = new PdfDocumentProcessor();
			_processor.CreateEmptyDocument(pdfFileName);
            _documentFileName = pdfFileName;
        }

        /// <summary>
        /// Creates measurements document server
        /// </summary>
        /// <param name="grid">tabular value which is of type<see cref="GridControl"></param>
        /// <param name="docxFileName">Docx file name which is of type <see cref="string"/></param>
        public static void CreateDocumentServer(this GridControl grid, string docxFileName)
        {
            _measurementsDocumentserver = new RichEditDocumentServer();
            _documentFileName = docxFileName;
        }

        /// <summary>
        /// Save and closes the PDF.
        /// </summary>
        /// <param name="grid">tabular value which is of type<see cref="GridControl"></param>
        /// <returns>No return</returns>
        public static void ClosePdfProcessor(this GridControl grid)
		{
			// Throws if CreatePdfProcessor was not called first. The processor field still refers
			// to the disposed object afterwards.
			_processor.CloseDocument();
			_processor.Dispose();			
		}

        public static void CloseDocProcessor(this GridControl grid)
        {
            _measurementsDocumentserver?.Dispose();
        }

        /// <summary>
        /// This method is to create a partial PDF document from the list of items source that is inserted as a parameter
        /// </summary>
        /// <param name="grid">tabular value which is of type<see cref="GridControl"></param>
        /// <param name="tempItemsSource">The item source within the <see cref="GridView"/> that needs to be converted as a part of the pdf document</param>
        /// <returns>Local path of the partial pdf file</returns>
        public static string CreatePartialDocumentForToolBar(this GridControl grid,IEnumerable<object> tempItemsSource)
        {
            //Assign the data in the tempItemsSource to the rows of GridControl
            grid.ItemsSource = tempItemsSource;

            string res;

            // The export callback runs before the stream is disposed, so the stream must be used
            // only inside the callback.
            using (Stream pdfStream = new MemoryStream())
            {
                LocalExportService export = new LocalExportService(grid.View, _documentFileName);

                res = export.ExportToPdfAsync(pdfStream, stream =>
                {
                    if (stream != null)
                    {

                        //Creation of a new pdf processor to merge the documents 
                        PdfDocumentProcessor tempProcessor = new PdfDocumentProcessor();
                        tempProcessor.CreateEmptyDocument();
                        //Load the data from stream to the tempProcessor
                        tempProcessor.AppendDocument(stream);

                        // Pages are inserted at index 0 from last to first, so the new block keeps
                        // its order and comes before everything already in the document. For
                        // example, with pages A, B, C the inserts run C, B, A, which gives A B C
                        // followed by the earlier pages.
                        var pageCollection = tempProcessor.Document.Pages;

                        // Insert all the pages of the pdf at the beginning, keeping their order
                        for(int i=pageCollection.Count-1;i>=0;i--)
                        {
                            //Merge all the tabular documents as they are partial documents 
                            _processor.Document.Pages.Insert(0, pageCollection[i]);
                        }

                        tempProcessor.CloseDocument();
                        tempProcessor.Dispose();
                    }
                });
            }

            //Collect the garbage since the below code will utilize more memory usage
            GC.Collect();

            return res;
        }

        public static string CreatePartialDocument(this GridControl grid, IEnumerable<object> tempItemsSource)
        {
            //Assign the data in the tempItemsSource to the rows of GridControl
            grid.ItemsSource = tempItemsSource;

            string res;

            using (Stream pdfStream = new MemoryStream())
            {
                LocalExportService export = new LocalExportService(grid.View, _documentFileName);

                res = export.ExportToPdfAsync(pdfStream, stream =>
                {
                    if (stream != null)
                    {
                        // Unlike the toolbar variant, this appends the pages after the existing
                        // ones.
                        _processor.AppendDocument(stream);
                    }
                });
            }

            //Collect the garbage since the below code will utilize more memory usage
            GC.Collect();

            return res;
        }

        /// <summary>
        /// This method creates a  partial word document
        /// </summary>
        /// <param name="grid">Gridcontrol where the measurements are stored</param>
        /// <param name="tempItemsSource">The item source within the <see cref="GridView"/> that needs to be converted as a part of the document</param>
        /// <returns>Local path of the word file</returns>
        public static string CreateStandardDataPartialDocumentDocx(this GridControl grid, IEnumerable<object> tempItemsSource)
        {
            if (grid.View == null)
            {
                return null;
            }

            //Assign the data in the tempItemsSource to the rows of GridControl
            grid.ItemsSource = tempItemsSource;
            var standardDataDocumentserver = new RichEditDocumentServer();

            bool isFirstPageOfThermal = false;
            bool isLastPageOfThermal = false;

            if (tempItemsSource != null)
            {
                // A cover page item marks the first table as thermal content, and a summary item
                // marks the last table. Those tables keep their layout and are not fixed-width.
                if (tempItemsSource.ToList().Exists(x => x is ThermalReportCoverPagePreviewViewModel))
                {
                    isFirstPageOfThermal = true;
                }

                if (tempItemsSource.ToList().Exists(x => x is ThermalReportSummaryPreviewViewModel))
                {
                    isLastPageOfThermal = true;
                }
            }

            using (Stream docxStream = new MemoryStream())
            {
                LocalExportService export = new LocalExportService(grid.View, _documentFileName);
                //Create a doc stream which is to be used to load the gridstream
                export.ExportToDocx(docxStream, stream =>
                {
                    if (stream != null)
                    {
                        stream.Position = 0;
                        standardDataDocumentserver.Document.LoadDocument(stream, DocumentFormat.OpenXml);
                    }
                });
            }

            if (!IsInsulationReport)
            {
                // i is the 1-based index of the table, which is compared against Tables.Count to
                // find the last table.
                int i = 1;

                foreach (Table table in standardDataDocumentserver.Document.Tables)
                {
                    if ((isFirstPageOfThermal && i == 1) || (isLastPageOfThermal && i == standardDataDocumentserver.Document.Tables.Count))
                    {
                        i++;
                        continue;
                    }
                    table.PreferredWidthType = WidthType.Fixed;
                    table.TableLayout = TableLayoutType.Fixed;
                    table.ForEachCell((cell, rowIndex, cellIndex) =>
                    {
                        cell.PreferredWidthType = WidthType.Fixed;
                    });
                    i++;
                }
            }

            //Insert a new section for the next measurements page
            standardDataDocumentserver.Document.InsertSection(standardDataDocumentserver.Document.Range.End);
            //Copy the measurements details
            if (_measurementsDocumentserver != null && _measurementsDocumentserver.Document != null)
            {
				// The measurement pages collected by CreatePartialDocumentDocx are placed after
				// the standard data, in a new section.
				standardDataDocumentserver.Document.AppendDocumentContent(_measurementsDocumentserver.Document.Range, InsertOptions.KeepSourceFormatting);
            }

            // This overwrites the shared file name, so the call is meant to run after the
            // measurement pages have been built.
            standardDataDocumentserver.SaveDocument(_documentFileName, DocumentFormat.OpenXml);

            //Collect the garbage since the below code will utilize more memory usage
            GC.Collect();          
            standardDataDocumentserver.Dispose();
            return _documentFileName;
        }

        /// <summary>
        /// This method is to create a partial word document from the list of items source that is inserted as a parameter
        /// </summary>
        /// <param name="grid">Gridcontrol where the measurements are stored</param>
        /// <param name="tempItemsSource">The item source within the <see cref="GridView"/> that needs to be converted as a part of the document</param>
        /// <param name="isLastPage">The bool indicator to know whether it is last page or not</param>
        /// <returns>Local path of the word file</returns>
        public static string CreatePartialDocumentDocx(this GridControl grid, IEnumerable<object> tempItemsSource, bool isLastPage = false)
        {
            // Returns null without exporting if CreateDocumentServer was not called or the grid
            // has no view.
            if (_measurementsDocumentserver == null || grid.View == null)
            {
                return null;
            }

            //Assign the data in the tempItemsSource to the rows of GridControl
            grid.ItemsSource = tempItemsSource;

            using (Stream docxStream = new MemoryStream())
            {
                LocalExportService export = new LocalExportService(grid.View, _documentFileName);

                //Create a doc stream which is to be used to load the gridstream
                export.ExportToDocx(docxStream, stream =>
                {
                    if (stream != null)
                    {
                        stream.Position = 0;

                        //Append the datagridview stream to that of the docstream 
                        //Also maintain the format of the body object so that inseration page doesn't have margins
                        _measurementsDocumentserver.Document.AppendDocumentContent(stream, DocumentFormat.OpenXml);

                      // A section break follows every page except the last, which avoids a
                      // trailing empty section.
                      if(!isLastPage)
                      {
                        //Insert a new section for the next measurements page
                        _measurementsDocumentserver.Document.InsertSection(_measurementsDocumentserver.Document.Range.End);
                      }
                    }
                });
            }

            //Collect the garbage since the below code will utilize more memory usage
            GC.Collect();
            // The whole accumulated document is saved again on each call, so the file always
            // reflects every page added so far.
            _measurementsDocumentserver.SaveDocument(_documentFileName, DocumentFormat.OpenXml);

            return _documentFileName;
        }
        #endregion Partial document creation
    }
}
