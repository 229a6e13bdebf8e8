/*
 * Keeps the measurement page's canvas in step with the sample data source and places its graphics
 * through a MeasurementPageLayoutInfo. Graphics are matched by Tag, which is the ActualTag kind
 * plus an optional suffix such as "2" that groups an IR image with its title, note and
 * visible-light image. Items arrive as drops, filtered by the allowed list and existing tags, or
 * as sample-data events subscribed in the constructor and unsubscribed in OnDispose. Both paths
 * create graphics in AddMatchingElements and, for IR or visible-light images, rebuild the
 * two-column grid in ReArrangeIrAndVl.
 */
using ZenmeRex.Desktop.Services.Default;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using TemplateCreationLibrary;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class MeasurementCanvasViewModel : ReportCanvasViewModel
    {
        /// <summary>
        /// Created in the constructor before existing graphics are placed, and disposed in
        /// DeleteItems.
        /// </summary>
        private Services.IPageLayoutInfo _pageLayoutInfo;

        /// <summary>
        /// Refreshes the picture of every graphic whose Tag starts with the category, so "IR Image"
        /// also updates "IR Image1" and "IR Image2". One brush is shared by all of them, and
        /// attachments are replaced only when the source returns some; otherwise the old ones stay.
        /// </summary>
        private void SampleData_OnDataBoundListChanged(object sender, string category)
        {
            if (!string.IsNullOrEmpty(category))
            {
                var imgBrush = new ImageBrush(_sampleData.GetBasicInfoImgSource(category));

                var gObject = GraphicsList.Where(item => item.Tag.StartsWith(category));
                if (gObject != null && gObject.Count() > 0)
                {
                    var attachments = _sampleData.GetAttachment(category);

                    foreach (var item in gObject)
                    {
                        item.Data = imgBrush;

                        if (attachments != null)
                        {
                            item.Attachment = attachments;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null drop is ignored and the divider always goes to the base handler. Any other id is
        /// added only if it is in the allowed list and no graphic has exactly that Tag yet.
        /// </summary>
        protected override void AddItemIfNotPresent(DropObject dropObject)
        {
            if (dropObject == null)
            {
                return;
            }

            var modelData = dropObject.Data as ReportImageButtonViewModel;
            if (modelData.Id.Equals(TemplateConstants.DIVIDER_ID))
            {
                base.AddItemIfNotPresent(dropObject);
                return;
            }
            if (!string.IsNullOrEmpty(_allowedItems.Where(item => item.Equals(modelData.Id)).FirstOrDefault()))
            {
                if (GraphicsList.Where(item => item.Tag.Equals(modelData.Id)).SingleOrDefault() == null)
                {
                    AddMatchingElements(modelData.Id);
                    ReArrangeItemsIfIrOrVisibleLightImage(modelData.Id);
                }
            }
        }

        private void ReArrangeItemsIfIrOrVisibleLightImage(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            if (id == "IR Image" || id == "Visible Light Image")
            {
                ReArrangeIrAndVl();
            }
        }

        /// <summary>
        /// Lays IR images on a grid whose columns and rows are 300 apart, starting at (70, 70);
        /// slot initialLeftPos gives column slot % 2 and row slot / 2. When any visible-light image
        /// exists, each IR takes one slot and its visible-light image the next: IR1 (70,70), VL1
        /// (370,70), IR2 (70,370), VL2 (370,370). Without visible-light images, IR images fill both
        /// columns in turn.
        /// </summary>
        private void ReArrangeIrAndVl()
        {           
            // Cast throws when enumerated if GraphicsList holds anything other than a
            // GraphicObjectEx, so every graphic here must be one.
            var objects = GraphicsList.Cast<GraphicObjectEx>();
            if (objects != null)
            {
                // Materialised with ToList because the loop removes and re-adds members of
                // GraphicsList, which a lazy query over it would still be enumerating.
                var irImages = objects.Where(item => item.ActualTag.Equals("IR Image")).ToList();
                var vlImages = objects.Where(item => item.ActualTag.Equals("Visible Light Image")).ToList();

                var measurementTitles = objects.Where(item => item.ActualTag.Equals("Measurement Titles")).ToList();
                var notes = objects.Where(item => item.ActualTag.Equals("Notes")).ToList();

                bool hasvlImage = vlImages != null && vlImages.Count() > 0;
                bool hastitle = measurementTitles != null && measurementTitles.Count() > 0;
                bool hasnote = notes != null && notes.Count() > 0;

                int initialLeftPos = 0;
                int initialTopPos = 70;
                int xCount = 300;
                int yCount = 300;

                foreach (var ir in irImages)
                {
                    string extraTag = "";
                    // The suffix after the kind name links the companions: Tag "IR Image2" with
                    // ActualTag "IR Image" gives "2", which is then looked up as "Measurement
                    // Titles2", "Notes2" and "Visible Light Image2". An unsuffixed tag gives ""
                    // and matches the plain names.
                    var count = ir.Tag.Length - ir.ActualTag.Length;
                    if (count > 0)
                    {
                        var tag = ir.Tag.Substring(ir.ActualTag.Length, count);
                        extraTag = tag;
                    }

                    GraphicsList.Remove(ir);
                    var x = initialLeftPos % 2;
                    var xp = x * xCount + initialTopPos;
                    var yp = (initialLeftPos / 2) * yCount + initialTopPos;
                    // Height minus Start.Y is the real height, so this keeps the bottom edge at or
                    // above 835: a 240-high image at 670 would end at 910 and is moved up to 595.
                    if ((yp + ir.Height - ir.Start.Y) > 835)
                    {
                        yp = (int)(835 - (ir.Height - ir.Start.Y));
                    }

                    // Width and Height here hold the right and bottom edge coordinates, so the
                    // edges move with the start and the size stays the same.
                    ir.Width = xp + ir.Width - ir.Start.X;
                    ir.Height = yp + ir.Height - ir.Start.Y;
                    ir.Start = new Point(xp, yp);
                    GraphicsList.Add(ir);

                    if (hastitle)
                    {
                        var title = GraphicsList.Where(item => item.Tag.Equals("Measurement Titles" + extraTag)).FirstOrDefault();
                        if (title != null)
                        {
                            GraphicsList.Remove(title);
                            title.Width = xp + title.Width - title.Start.X;
                            // The title keeps its size and sits 40 above the IR image's top.
                            title.Height = (yp - 40) + title.Height - title.Start.Y;
                            title.Start = new Point(xp, yp - 40);
                            GraphicsList.Add(title);
                        }
                    }

                    if (hasnote)
                    {
                        var note = GraphicsList.Where(item => item.Tag.Equals("Notes" + extraTag)).FirstOrDefault();
                        if (note != null)
                        {
                            GraphicsList.Remove(note);
                            note.Width = xp + note.Width - note.Start.X;
                            note.Height = (ir.Height + 5) + note.Height - note.Start.Y;
                            // ir.Height now holds the IR image's new bottom edge, so the note
                            // starts 5 below it in the same column.
                            note.Start = new Point(xp, ir.Height + 5);
                            GraphicsList.Add(note);
                        }
                    }

                    // The slot advances for the visible-light image even when this IR has no
                    // matching one, which leaves that grid cell empty.
                    if (hasvlImage)
                    {
                        initialLeftPos++;

                        var vl = GraphicsList.Where(item => item.Tag.Equals("Visible Light Image" + extraTag)).FirstOrDefault();
                        if (vl != null)
                        {
                            // The visible-light image takes the next column on the IR image's row,
                            // reusing its possibly clamped yp.
                            x = initialLeftPos % 2;
                            xp = x * xCount + initialTopPos;

                            GraphicsList.Remove(vl);
                            vl.Width = xp + vl.Width - vl.Start.X;
                            vl.Height = yp + vl.Height - vl.Start.Y;
                            vl.Start = new Point(xp, yp);
                            GraphicsList.Add(vl);
                        }
                    }
                    initialLeftPos++;
                }
            }
        }

        /// <summary>
        /// Asks the layout info to place each passed graphic that is a GraphicObject, forwarding
        /// updateTag; it does not add them to GraphicsList.
        /// </summary>
        private void AddExistingItemsToRelaventPosition(IEnumerable<IGraphic> graphicObjects, bool updateTag = true)
        {
            if (graphicObjects != null && graphicObjects.Count() > 0)
            {
                foreach (var item in graphicObjects)
                {
                    var grph = item as GraphicObject;
                    if (grph != null)
                    {
                        _pageLayoutInfo.GetPlacementPosition(grph, updateTag);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the layout info accepts the id. Normally it makes as many graphics
        /// of that id as the layout reports. For "IR Image" on a non-empty canvas, it instead makes
        /// one of each other kind already present plus the IR image, so a new IR set gets its own
        /// companions. Ids with no sample image produce nothing.
        /// </summary>
        private void AddMatchingElements(string id)
        {
            if (_pageLayoutInfo.CanAdd(id))
            {
                var cnt = _pageLayoutInfo.GetAddItemCount(id);
                var addids = GetAddIds(id);
                if(addids != null)
                {
                    cnt = addids.Count();
                }

                for (int i = 0; i < cnt; i++)
                {
                    if(addids != null)
                    {
                        id = addids.ElementAt(i);
                    }

                    var gObject = CreateGraphic(id);

                    if (gObject != null)
                    {
                        var modelObj = gObject as GraphicObjectEx;
                        // Only IR images are marked IR_IMAGE; every other graphic keeps the OTHER
                        // info set by CreateGraphic.
                        if (modelObj != null && modelObj.ActualTag.Equals("IR Image"))
                        {
                            gObject.Info = SelctionInfo.IR_IMAGE;                           
                        }

                        var attachments = _sampleData.GetAttachment(id);
                        if(attachments != null)
                        {
                            gObject.Attachment = attachments;
                        }

                        _pageLayoutInfo.GetPlacementPosition(gObject);
                        GraphicsList.Add(gObject);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null except for "IR Image" on a non-empty canvas. In that case it lists the
        /// distinct kinds other than the IR image, page header and footer, with "IR Image" last;
        /// for example, IR Image, Notes, Measurement Titles and a page header give Notes,
        /// Measurement Titles and then IR Image.
        /// </summary>
        private IEnumerable<string> GetAddIds(string id)
        {
            IEnumerable<string> str = null;
            if (!string.IsNullOrEmpty(id) && id.Equals("IR Image"))
            {
                var objects = GraphicsList.Cast<GraphicObjectEx>();
                if (objects != null && objects.Count() > 0)
                {
                    var tags = objects.Where(item =>
                    {
                        if (item.ActualTag.Equals(id) || item.ActualTag.Equals(TemplateConstants.PAGE_HEADER) || item.ActualTag.Equals(TemplateConstants.PAGE_FOOTER))
                        {
                            return false;
                        }
                        return true;
                    }).Select(item => item.ActualTag).Distinct().ToList();
                    tags.Add(id);
                    str = tags;
                }
            }
            return str;
        }

        /// <summary>
        /// Builds a non-resizable GraphicObjectEx whose Tag and ActualTag both start as the given
        /// tag; width and height are stored as given, and callers in this class pass the right and
        /// bottom edge coordinates.
        /// </summary>
        protected GraphicObject CreateGraphic(string tag, object data, double width, double height,
            System.Windows.Point start, int size, System.Windows.Media.Color strokeColor, GraphiType type, SelctionInfo info, ITextDecorator decorator = null)
        {

            var graphicObject = new GraphicObjectEx()
            {
                Tag = tag,
                ActualTag = tag,
                Data = data,
                Width = width,
                Height = height,
                Start = start,
                Size = size,
                StrokeColor = strokeColor,
                Type = type,
                Info = info,
                GraphicDecorator = decorator,
                CanResize = false
            };
            return graphicObject;
        }

        /// <summary>
        /// Centres the sample image on (350, 417.5): a 200 by 100 image starts at (250, 367.5) with
        /// right and bottom edges 450 and 467.5. Returns null when the sample data has no image for
        /// the id.
        /// </summary>
        private GraphicObject CreateGraphic(string id)
        {
            GraphicObject gObject = null;
            var imageSource = _sampleData.GetBasicInfoImgSource(id);
            if (imageSource != null)
            {
                var xforImage = (350 - (imageSource.Width / 2));
                var yForImage = (417.5 - (imageSource.Height / 2));

                var imgBrush = new ImageBrush(imageSource);
                gObject = CreateGraphic(id, imgBrush,
                    (xforImage + imageSource.Width), (yForImage + imageSource.Height),
                    new Point()
                    {
                        X = xforImage,
                        Y = yForImage
                    },
                    2, TemplateConstants.DEFAULT_STROKE_COLOR, GraphiType.image, SelctionInfo.OTHER);
            }
            return gObject;
        }

        /// <summary>
        /// Same creation and rearrangement as a drop, but without the allowed-list and duplicate
        /// checks.
        /// </summary>
        private void SampleData_OnItemAdded(object sender, string e)
        {
            AddMatchingElements(e);
            ReArrangeItemsIfIrOrVisibleLightImage(e);
        }

        /// <summary>
        /// Removes every graphic whose Tag starts with the id and logs any failure instead of
        /// propagating it. The finally block still deletes the id from the layout info after an
        /// exception.
        /// </summary>
        private void SampleData_OnItemRemoved(object sender, string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var existent = GraphicsList.Where(item => item.Tag.StartsWith(id)).ToList();
                if (existent != null && existent.Count() > 0)
                {
                    try
                    {
                        foreach (var graphic in existent)
                        {
                            var rGraphic = GraphicsList.Where(item => item.Tag.Equals(graphic.Tag)).FirstOrDefault();
                            if (rGraphic != null)
                            {
                                GraphicsList.Remove(rGraphic);
                            }
                        }                        
                    }
                    catch (Exception ex)
                    {
                        Logger.ZenmeRexLogger.Logger.LogException("Exception in SampleData_OnItemRemoved", ex);
                    }
                    finally
                    {
                        _pageLayoutInfo.Delete(id);
                        existent?.Clear();
                    }
                }
            }
        }
        
        /// <summary>
        /// Detaches the three sample-data handlers before base disposal so the source no longer
        /// calls into this disposed view model.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if(_sampleData != null)
            {
                _sampleData.OnItemAdded -= SampleData_OnItemAdded;
                _sampleData.OnItemRemoved -= SampleData_OnItemRemoved;
                _sampleData.OnDataBoundListChanged -= SampleData_OnDataBoundListChanged;
            }
            base.OnDispose(disposing);
        }

        /// <summary>
        /// _sampleData is subscribed right after the base constructor, so the base must have set
        /// it. sholdPalce is passed to placement as its updateTag flag, and the layout info must
        /// exist before that placement.
        /// </summary>
        public MeasurementCanvasViewModel(string id, string title, bool isVisible, ICommand command, IEnumerable<IGraphic> graphicObjects, IEnumerable<string> allowedItems, bool sholdPalce = true)
           : base(id, title, isVisible, command, graphicObjects, allowedItems)
        {
            _pageLayoutInfo = new MeasurementPageLayoutInfo();
            _sampleData.OnItemAdded += SampleData_OnItemAdded;
            _sampleData.OnItemRemoved += SampleData_OnItemRemoved;
            _sampleData.OnDataBoundListChanged += SampleData_OnDataBoundListChanged;
            AddExistingItemsToRelaventPosition(graphicObjects, sholdPalce);
        }

        /// <summary>
        /// The sample data maps the property to a graphic id. An existing IR image gets the raw
        /// image source and Flag 0 when on or 1 when off, and nothing else. An existing
        /// visible-light image switched off is removed; any other existing graphic gets a fresh
        /// brush. With no graphic for the id, only switching the visible-light image on creates
        /// one, at (30, 130) with right edge 360 and bottom edge 130 plus the image height.
        /// </summary>
        public override void Update(string property, bool value)
        {
            var propId = _sampleData.UpdateSource(property, value);
            var graphicObject = GraphicsList.Where(item => item.Tag.Equals(propId)).FirstOrDefault();

            if (graphicObject != null)
            {
                if (graphicObject.Tag.Equals(TemplateConstants.IR_IMAGE))
                {
                    graphicObject.Data = _sampleData.GetBasicInfoImgSource(propId);
                    graphicObject.Flag = value ? 0 : 1;
                    return;
                }
                else if (graphicObject.Tag.Equals(TemplateConstants.VL_IMAGE) && !value)
                {
                    GraphicsList.Remove(graphicObject);
                }
                var imgBrush = new ImageBrush(_sampleData.GetBasicInfoImgSource(propId));
                graphicObject.Data = imgBrush;
            }
            else
            {
                if (propId.Equals(TemplateConstants.VL_IMAGE))
                {
                    if(value == true)
                    {
                        var imageSource = _sampleData.GetBasicInfoImgSource(TemplateConstants.VL_IMAGE);
                        var imgBrush = new ImageBrush(imageSource);
                        GraphicObject gObject = new GraphicObjectEx()
                        {
                            Tag = propId,
                            ActualTag = propId,
                            Data = imgBrush,
                            Width = 360,
                            Height = 130 + imageSource.Height,
                            Start = new Point()
                            {
                                X = 30,
                                Y = 130
                            },
                            Size = 4,
                            StrokeColor = Colors.Red,
                            Type = GraphiType.image,
                            Info = SelctionInfo.OTHER
                        };
                        GraphicsList.Add(gObject);
                    }
                }
            }
        }

        /// <summary>
        /// For an IR image, the tag comes from GetLastAddedIr: with three IR graphics it is "IR
        /// Image3", so every graphic whose Tag ends in "3" is removed. The layout info then forgets
        /// that tag, Notify(null) runs, and the remaining IR images are laid out again. Any other
        /// graphic goes to the base Delete, and null is ignored.
        /// </summary>
        public override void Delete(object data)
        {
            if (data != null)
            {
                var gObject = data as GraphicObjectEx;
                if (gObject != null && gObject.ActualTag.Equals("IR Image"))
                {
                    var lastAdded = GetLastAddedIr();
                    if(!string.IsNullOrEmpty(lastAdded))
                    {
                        var grphEndId = lastAdded.Substring(gObject.ActualTag.Length);
                        var objectsToRemove = GraphicsList.Where(item => item.Tag.EndsWith(grphEndId)).ToList();
                        if (objectsToRemove != null && objectsToRemove.Count > 0)
                        {
                            foreach (var item in objectsToRemove)
                            {
                                GraphicsList.Remove(item);
                            }
                        }
                        _pageLayoutInfo.Delete(lastAdded);
                        Notify(null);

                        ReArrangeItemsIfIrOrVisibleLightImage("IR Image");
                    }
                }
                else
                {
                    base.Delete(data);
                }
            }
        }

        /// <summary>
        /// Builds "IR Image" plus the number of IR graphics, so zero IR graphics give "IR Image0".
        /// The result is empty only when GraphicsList is null, and the hard cast needs every
        /// graphic to be a GraphicObjectEx.
        /// </summary>
        private string GetLastAddedIr()
        {
            string irTag = "";
            if(GraphicsList != null)
            {
                int count = GraphicsList.Where(item => ((GraphicObjectEx)item).ActualTag.Equals("IR Image")).Count();
                irTag = "IR Image" + count.ToString();
            }

            return irTag;
        }

        /// <summary>
        /// Disposes the layout info and switches off the sample data's info, marker, photo note,
        /// note, measurement title, visible-light image and annotation flags before returning the
        /// base result.
        /// </summary>
        public override string DeleteItems()
        {
            _pageLayoutInfo.Dispose();
            _sampleData.SetInfoStatus(false);
            _sampleData.SetMarkerInfo(false);
            _sampleData.SetPhotoNote(false);
            _sampleData.SetNote(false);
            _sampleData.SetMeasurementTitle(false);
            _sampleData.SetVisibleLightImageStatus(false);
            _sampleData.SetAnnotations(false);
            return base.DeleteItems();
        }
    }
}
