/*
 * Gathers what a report shows for one image: a preview bitmap, lists of basic and image key/value
 * entries, marker readings and a reference image. Dispose releases these parts in turn. After it
 * runs, the two key/value lists are null, so readers must check them before enumerating.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    public class ImageInfoModel : ZenmeRexSavableModelBase, IDisposable
    {
        #region Properties
        public BitmapSource Preview { get; set; }

        public IEnumerable<KeyValueModel> BasicInfosDisplayList { get; set; }
        public IEnumerable<KeyValueModel> ImageInfosDisplayList { get; set; }
        public IEnumerable<MarkerInfoDisplayModel> MarkerInfosDisplayList { get; set; }
        public ReportRefererenceImageModel VisualReferenceImageInfos { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// A list is cleared only when the stored sequence is an IList&lt;KeyValueModel&gt;, and
        /// other sequences are just dropped. Null marker entries are skipped, and the marker
        /// sequence itself stays assigned.
        /// </summary>
        public void Dispose()
        {
            (this.BasicInfosDisplayList as IList<KeyValueModel>)?.Clear();
            this.BasicInfosDisplayList = null;
            (this.ImageInfosDisplayList as IList<KeyValueModel>)?.Clear();
            this.ImageInfosDisplayList = null;
            if (this.MarkerInfosDisplayList != null)
            {
                foreach (MarkerInfoDisplayModel item in this.MarkerInfosDisplayList)
                {
                    item?.Dispose();
                }
            }
            this.VisualReferenceImageInfos?.Dispose();
        }
        #endregion Methods
    }
}
