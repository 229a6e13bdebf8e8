/*
 * Tracks the graphics placed on a measurement report page so that each new graphic gets a unique
 * numbered tag and, for IR images, a grid position. Tags issued so far live in _allTags, while the
 * IR-image dictionary holds a rectangle per tag. The CanAdd and GetAddItemCount methods count
 * these two stores to decide whether and how many items fit, and Delete removes entries by prefix
 * or numeric suffix. Dispose clears the layout but keeps the entry tagged "IR Image1".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;

namespace ZenmeRex.Desktop.Services.Default
{
    public class MeasurementPageLayoutInfo : IPageLayoutInfo, IDisposable
    {
        public const double AVAILABLE_WIDTH = 700;
        public const double AVAILABLE_HEIGHT = 835;
        /// <summary>
        /// Limit on the weighted count of image items that CanAdd(string) allows on one page.
        /// </summary>
        public const double MAX_LARGE_ITEMS_IN_PAGE = 5;

        /// <summary>
        /// Every tag issued by the first GetPlacementPosition overload, used for suffix numbering
        /// and the CanAdd counts.
        /// </summary>
        private List<string> _allTags = new List<string>();
        /// <summary>
        /// Layout rectangle per tag, filled by both GetPlacementPosition overloads and reset by
        /// Delete and Dispose.
        /// </summary>
        private Dictionary<string, Rect> _irImageLayoutDictionary = new Dictionary<string, Rect>();

        public MeasurementPageLayoutInfo()
        {

        }

        public Point GetPlacementPosition(GraphicObject graphic)
        {
            if (graphic != null)
            {
                if (graphic.Tag.StartsWith(TemplateConstants.IR_IMAGE))
                {
                    // The number of IR images already placed picks the cell in a two-column grid
                    // of 250-unit images with 50-unit gaps.
                    int irImageCount = _irImageLayoutDictionary.Count;

                    // Column is count % 2 and row is count / 2, so counts 0, 1, 2 and 3 give
                    // starts (65,70), (365,70), (65,370) and (365,370).
                    var startX = 250 * (irImageCount % 2) + 65 + (50 * (irImageCount % 2));
                    var startY = 250 * (irImageCount / 2) + 70 + (50 * (irImageCount / 2));
                    graphic.Start = new Point { X = startX, Y = startY };
                    // Width and Height receive the right and bottom edges, which are the start
                    // plus 250, not the size alone.
                    graphic.Width = graphic.Start.X + 250;
                    graphic.Height = graphic.Start.Y + 250;

                    if (!graphic.Tag.Equals(_irImageLayoutDictionary.Count + 1))
                    {
                        graphic.Tag = graphic.Tag + (_irImageLayoutDictionary.Count + 1).ToString();
                    }
                    // Dictionary.Add throws ArgumentException if this tag is already a key.
                    _irImageLayoutDictionary.Add(graphic.Tag, new Rect(graphic.Start, new Size(graphic.Width, graphic.Height)));

                    _allTags.Add(graphic.Tag);
                }
                else
                {
                    // The suffix is one more than the number of issued tags that begin with this
                    // tag, so "Chart" becomes "Chart3" when "Chart1" and "Chart2" exist; any
                    // longer tag sharing the prefix also counts.
                    int count = _allTags.Where(item => item.StartsWith(graphic.Tag)).Count();
                    graphic.Tag = graphic.Tag + (count + 1).ToString();

                    _allTags.Add(graphic.Tag);
                }
            }
            // A null graphic yields the default point (0,0).
            return graphic != null ? graphic.Start : new Point();
        }

        public Point GetPlacementPosition(GraphicObject graphic, bool updateTag = true)
        {
            double startX;
            double startY;
            if (graphic != null)
            {
                int irImageCount = _irImageLayoutDictionary.Count;
                /* Incremented Tag for Nested Summary */
                int count = 0;
                startY = 0;
                if (updateTag)
                {
                    // The count starts from the number of keys with this prefix, then goes up
                    // until an unused key is found, so existing "Summary1" gives "Summary2".
                    count = _irImageLayoutDictionary.Where(item => item.Key.StartsWith(graphic.Tag)).Count();
                    while (_irImageLayoutDictionary.ContainsKey(graphic.Tag + (++count).ToString()))
                    {
                    }
                    graphic.Tag = graphic.Tag + (count).ToString();
                }

                if (irImageCount == 0)
                {
                    startX = 250 * (irImageCount % 2) + 65 + (50 * (irImageCount % 2));
                    startY = 250 * (irImageCount / 2) + 70 + (50 * (irImageCount / 2));
                }
                else
                {
                    var lastImage = _irImageLayoutDictionary.Last();
                    startX = 50 + lastImage.Value.Width; startY = lastImage.Value.Y;
                    if ((graphic.Width + startX) >= AVAILABLE_WIDTH)
                    {
                        var maxHeight = _irImageLayoutDictionary.Max(item => item.Value.Height);
                        startX = 50;
                    }
                }
                // Records the graphic's current Start and size; with updateTag false, a tag
                // already present makes Add throw.
                _irImageLayoutDictionary.Add(graphic.Tag, new Rect(graphic.Start, new Size(graphic.Width, graphic.Height)));

                return graphic.Start;
            }
            return new Point();
        }

        public bool CanAdd(GraphicObject graphic)
        {
            // The graphic is ignored, and only the number of recorded rectangles matters: adding
            // is allowed until four exist.
            if (_irImageLayoutDictionary.Count == 0) return true;
            else if (_irImageLayoutDictionary.Count >= 4) return false;
            return true;
        }

        public bool CanAdd(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                // Large items share the page quota, while other ids may be added only once, when
                // no issued tag starts with the id.
                if (IsLargeItem(id))
                {
                    int irImageCount = 0;
                    // IR, visible-light and photo-notes tags are counted, and for ids other than
                    // IR images each IR image weighs double. With 2 IR tags, adding a
                    // visible-light image gives max(2,4)=4, below 5, which allows it. With 3 IR
                    // tags it gives max(3,6)=6, which refuses it.
                    int itemCount = irImageCount = _allTags.Where(item => item.StartsWith(TemplateConstants.IR_IMAGE)).Count();
                    itemCount += _allTags.Where(item => item.StartsWith(TemplateConstants.VL_IMAGE)).Count();
                    itemCount += _allTags.Where(item => item.StartsWith("Photo Notes Image")).Count();
                    if (!id.StartsWith(TemplateConstants.IR_IMAGE))
                        itemCount = Math.Max(itemCount, irImageCount * 2);

                    return itemCount < MAX_LARGE_ITEMS_IN_PAGE;
                }
                else if (_allTags.Where(item => item.StartsWith(id)).FirstOrDefault() == null)
                    return true;
            }
            // Null or empty ids, and non-large ids already present, are refused.
            return false;
        }

        public int GetAddItemCount(GraphicObject graphic)
        {
            if (graphic != null)
            {
                graphic.Tag.StartsWith(TemplateConstants.IR_IMAGE);
            }
            return 0;
        }

        public int GetAddItemCount(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                // For ids other than IR images, the result is the number of IR entries in the
                // layout, or 1 when there are none.
                if (!id.StartsWith("IR Image"))
                {
                    /* Return items in first page as the same can be added in next pages also */
                    var irImageItems = _irImageLayoutDictionary.Where(item => item.Key.StartsWith("IR Image"));
                    if (irImageItems != null && irImageItems.Count() > 0)
                    {
                        return irImageItems.Count();
                    }
                }
                else
                {
                    var totalIRImageItems = _irImageLayoutDictionary.Where(item => item.Key.StartsWith("IR Image"));
                    var nonIRImageItems = _irImageLayoutDictionary.Where(item => !item.Key.StartsWith("IR Image"));

                    int irImageCount = totalIRImageItems.Count();
                    int result = 0;
                    // For IR ids, the result is non-IR entries per IR entry, rounded down, with a
                    // minimum of 1: 5 others and 2 IR give 2, and zero IR gives 1.
                    if (irImageCount != 0)
                        result = nonIRImageItems.Count() / irImageCount;

                    return Math.Max(1, result);
                }
            }

            return 1;
        }

        public IEnumerable<string> GetAffectedItemTags(GraphicObject graphic)
        {
            return null;
        }

        public void Delete(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                // Ids other than IR images remove every layout entry and tag that starts with the
                // id.
                if (!id.StartsWith("IR Image"))
                {
                    /* Delete items in first page as the same can be added in next pages also */
                    var availableitems = _irImageLayoutDictionary.Where(item => item.Key.StartsWith(id));
                    if ((availableitems != null && availableitems.Count() > 0))
                    {
                        // ToList snapshots the matches first, because removing keys while the lazy
                        // query is still enumerating the dictionary would throw.
                        foreach (var item in availableitems.ToList())
                        {
                            _irImageLayoutDictionary.Remove(item.Key);
                        }
                    }
                    _allTags.RemoveAll(tag => tag.StartsWith(id));
                }
                else
                {
                    // For IR ids, the text after "IR Image" (for example "2" from "IR Image2")
                    // selects every entry and tag ending with it, whatever its prefix.
                    string graphicEndId = id.Substring("IR Image".Length);
                    var irmageItems = _irImageLayoutDictionary.Where(item => item.Key.EndsWith(graphicEndId)).ToList();
                    if (irmageItems != null && irmageItems.Count > 0)
                    {
                        foreach (var item in irmageItems)
                        {
                            _irImageLayoutDictionary.Remove(item.Key);
                        }
                    }
                    _allTags.RemoveAll(tag => tag.EndsWith(graphicEndId));
                }
            }
        }
        
        private bool IsLargeItem(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                // Only exact names match, so numbered tags such as "IR Image1" are not large items
                // here.
                if (id == "IR Image" || id == "Visible Light Image" || id == "Photo Notes Image" || id == "ImageInfo" || id == "MarkerInfo")
                    return true;
            }
            return false;
        }

        //Dispose
        public void Dispose()
        {

            // FirstOrDefault on a KeyValuePair returns a pair with a null key when nothing
            // matches, which the check below relies on; _allTags is left untouched.
            KeyValuePair<string, Rect> firstItem = _irImageLayoutDictionary.Where(item => item.Key.Equals("IR Image" + 1.ToString())).FirstOrDefault();
            _irImageLayoutDictionary?.Clear();
            if (firstItem.Key != null)
            {
                _irImageLayoutDictionary.Add(firstItem.Key, firstItem.Value);
            }
        }

    }
}
