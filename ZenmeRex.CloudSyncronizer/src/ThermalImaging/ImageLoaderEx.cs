using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.Language;
using Selmetra.Thermography.SmartView.Components;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace ThermalImaging.Plugin.Model
{
    /// <summary>
    /// Provides a mechanism for loading products using SmartView Image Plugins.
    /// The object also provide caching of images that can be used for cross x-grams or trends.
    /// </summary>
    public static class ImageLoaderEx
    {
        #region Plugin Management Code
        /// <summary>
        /// Order is priority: every lookup walks this list front to back and stops at the first
        /// plugin that succeeds.
        /// </summary>
        private static List<IImageLoaderPlugIn> plugins = new List<IImageLoaderPlugIn>();
        /// <summary>
        /// List of plugins known to the ImageLoaderEx object.
        /// </summary>
        public static List<IImageLoaderPlugIn> Plugins { get { return plugins; } }

        /// <summary>
        /// Shared by all callers and keyed by file name; ImageCache upper-cases keys, so names
        /// differing only in case share one entry.
        /// </summary>
        static ImageCache imageCache = new ImageCache();

        /// <summary>
        /// Static Constructor -- static objects only they are initialized when an instance of this class
        /// is attempted.  You don't need an instance.  This initalizes everything we need to process
        /// images.
        /// </summary>
        static ImageLoaderEx()
        {
            // Plugins are discovered once, from the folder holding this assembly, the first time
            // any static member of this class is used.
            var location = System.Reflection.Assembly.GetExecutingAssembly().Location;
            location = Path.GetDirectoryName(location);
            LoadPluginsFromDir(new DirectoryInfo(location));
        }

        /// <summary>
        /// Load the ImageLoaderPlugins we find in the given directory.
        /// </summary>
        /// <param name="pluginDir">the directory to search.</param>
        private static void LoadPluginsFromDir(DirectoryInfo pluginDir)
        {
            //Get a listing of the files
            FileInfo[] pluginFiles = pluginDir.GetFiles("*.Plugin.dll");

            // Iterate to find all plugin files.
            foreach (FileInfo file in pluginFiles)
            {
                // A file that fails to load is skipped so that one bad assembly does not stop the
                // remaining plugins being found.
                try
                {
                    LoadPluginsFromFile(file);
                }
                catch { }
            }

            //We want to ensure the OpenAccess plugin goes first.
            foreach (var loader in plugins)
            {
                // The OpenAccess plugin is swapped into slot 0, and the plugin that was there
                // takes its old place. If it is already first, it swaps with itself. The break is
                // required: setting a List item during foreach makes the next iteration throw.
                if (loader.Name.Contains("OpenAccess"))
                {
                    int index = plugins.IndexOf(loader);
                    var tmp = plugins[0];
                    plugins[0] = plugins[index];
                    plugins[index] = tmp;
                    break;
                }
            }
        }

        /// <summary>
        /// Figure Out the Plugins in the given file.
        /// </summary>
        /// <param name="file">the assembly file to inspect.</param>
        private static void LoadPluginsFromFile(FileInfo file)
        {
            //Get all the IR Analysis Plugins in each assembly
            if (String.Compare(Path.GetExtension(file.Name), ".dll") == 0)
            {
                try
                {
                    var assembly = System.Reflection.Assembly.LoadFile(file.FullName);
                    // Only the first ImageLoaderPlugInAttribute is used, so each assembly
                    // contributes at most one loader.
                    object[] attributes = assembly.GetCustomAttributes(typeof(ImageLoaderPlugInAttribute), false);
                    if (attributes.Length != 0)
                    {
                        ImageLoaderPlugInAttribute plugInAttribute = (ImageLoaderPlugInAttribute)attributes[0];

                        // An unknown type name gives null here, and a type that does not implement
                        // IImageLoaderPlugIn fails the cast. Either case throws into the catch
                        // below, and the assembly is dropped.
                        Type classType = assembly.GetType(plugInAttribute.PlugInTypeName);
                        var exporter = (IImageLoaderPlugIn)Activator.CreateInstance(classType);
                        if (exporter != null)
                        {
                            plugins.Add(exporter);
                        }
                    }
                }
                catch { }
            }
        }
        #endregion

        #region Load an image using a plugin

        /// <summary>
        /// Will attempt to find the best plugin for a given Image Reference.
        /// </summary>
        /// <param name="imageReference">ISIImage or Filename we want to find a plugin for.</param>
        /// <returns>The plugin that should be used to load the given filename.</returns>
        public static IImageLoaderPlugIn FindBestPlugIn(object imageReference)
        {
            // Returns null if the reference is not a path to an existing file (an Image included)
            // or if no plugin answers Sure. Lower confidence levels never select a plugin.
            IImageLoaderPlugIn targetPlugIn = null;

            string filename = imageReference as string;
            if ((filename != null) && File.Exists(filename))
            {
                foreach (IImageLoaderPlugIn loader in plugins)
                {
                    //Check to see if the file is openable by a specific plugin.
                    var confidence = loader.GetConfidenceToLoadImage(imageReference);
                    if (ImageLoadingConfidence.Sure == confidence)
                    {
                        targetPlugIn = loader;
                        break;
                    }
                }

            }
            return targetPlugIn;
        }

        /// <summary>
        /// Will attempt to find the best plugin for a given Image Reference and load the given image.
        /// </summary>
        /// <param name="imageReference">ISIImage or Filename we want to find a plugin for.</param>
        /// <returns>The plugin that should be used to load the given filename.</returns>
        public static IsiImage LoadUsingBestPlugIn(object imageReference)
        {
            // Returns the first non-null image in plugin order. A plugin that throws counts as not
            // handling the reference.
            IsiImage isiImage = null;
            bool hasImageReference = false;

            // Only a System.Drawing.Image or a path to an existing file is passed to the plugins;
            // anything else returns null.
            Image image = imageReference as Image;
            if (image != null)
                hasImageReference = true;
            else
            {
                string filename = imageReference as string;
                if ((filename != null) && File.Exists(filename))
                {
                    hasImageReference = true;
                }
            }

            if (hasImageReference)
            {
                foreach (IImageLoaderPlugIn loader in plugins)
                {
                    isiImage = null;
                    try
                    {
                        isiImage = loader.LoadImage(imageReference, null, false);
                        //Check to see if the file is openable by a specific plugin.
                        if (isiImage != null)
                        {
                            break;
                        }
                    }
                    catch
                    {
                        isiImage = null;
                    }
                }
            }
            
            // A generation-0 collection runs after every attempt, successful or not, to reclaim
            // short-lived objects left by the plugins.
            GC.Collect(0);

            return isiImage;
        }


        /// <summary>
        /// Will attempt to find the best plugin for a given Image Reference.  Once the plugin
        /// is found ask it to load the given image and then return the isiImage and pre-handled
        /// datasets.
        /// </summary>
        /// <param name="imageReference">ISIImage or Filename we to load the file for.</param>
        /// <returns>An object that contains the ISIImage and pre-loaded datasets</returns>
        public static IsiImage LoadImage(object imageReference)
        {            
            // Images are never cached. File paths go through the cache, so repeated loads of one
            // file share one IsiImage.
            IsiImage isiImage = null;
            var image = imageReference as Image;
            //If we are loading an image
            if (image != null)
            {
                isiImage = LoadUsingBestPlugIn(image);
            }
            else
            {             
                string filename = imageReference as string;
                object pair = null;
                // Peek leaves the reference count unchanged, while the hit branch uses
                // GetReferenceTo, which increments it. Each LoadImage of a path therefore needs
                // one matching UnloadImage. A null or missing path returns null.
                pair = Cache.Peek(filename);
                if (pair == null)
                {
                    if (File.Exists(filename))
                    {
                        isiImage = LoadUsingBestPlugIn(imageReference);
                        if (isiImage == null)
                        {
                            // Fallback that calls the first Sure plugin directly. Unlike the loop
                            // in LoadUsingBestPlugIn, an exception here reaches the caller.
                            IImageLoaderPlugIn targetPlugIn = FindBestPlugIn(imageReference);
                            if (targetPlugIn != null)
                            {
                                isiImage = targetPlugIn.LoadImage(imageReference, null, false);
                            }
                        }
                        // Caches the result with a count of one. A null result, or an image that
                        // is not an IIsiImageFile, is not cached.
                        AddToImageCache(isiImage);
                    }
                }
                else
                {
                    pair = Cache.GetReferenceTo(filename);
                    isiImage = pair as IsiImage;
                }
            }

            return isiImage;
        }
        #endregion

        #region Import IRB file
        /// <summary>
        /// Will attempt to find the best plugin for a given Image Reference.  Once the plugin
        /// is found ask it to import the given image and reuturn.
        /// </summary>
        /// <param name="sourceFileName">File we want to import the IRB file for.</param>
        /// <param name="destinationFileName">ref parameter to return the converted filename.</param>
        /// <returns></returns>
        public static bool ImportIRBFile(string sourceFileName, ref string destinationFileName)
        {
            // Returns true at the first plugin reporting success; plugins that throw are skipped.
            // A missing file or a directory path returns false without asking any plugin.
            bool converted = false;

            // Don't try to convert non-existent files, or a full directory of files.
            if (File.Exists(sourceFileName))
            {
                foreach (IImageLoaderPlugIn loader in plugins)
                {
                    try
                    {
                        converted = loader.ImportIRBFile(sourceFileName, ref destinationFileName);
                        if (converted)
                            return true;
                    }
                    catch { }
                }
            }
            return false;
        }
        #endregion

        #region Image Cache
        /// <summary>
        /// Only an IsiImage that also carries a file name is cached, keyed by that name.
        /// </summary>
        private static void AddToImageCache(object o)
        {
            IsiImage isiImage = o as IsiImage;
            if (isiImage != null)
            {
                IIsiImageFile isiImageFile = isiImage as IIsiImageFile;
                if(isiImageFile != null)
                {
                    Cache.Add(isiImageFile.FileName, isiImage);
                }
            }
        }

        /// <summary>
        /// Implements the UnLoad Image function for optimizing when we are loading
        /// items repetitively.
        /// </summary>
        /// <param name="imageReference"></param>
        public static void UnloadImage(object imageReference)
        {
            // Accepts a path, an IsiImage that is also an IIsiImageFile, or a
            // ReferenceImageFromFile. For anything else nothing is released, but the collection
            // below still runs.
            string filename = imageReference as string;

            //Fetch the filename of what we are going to unload.
            if (filename == null)
            {
                var isiImage = imageReference as IsiImage;
                if (isiImage != null)
                {
                    IIsiImageFile isiImageFile = isiImage as IIsiImageFile;
                    if (isiImageFile != null)
                    {
                        filename = isiImageFile.FileName;
                    }
                }
                else
                {
                    var referenceImage = imageReference as ReferenceImageFromFile;
                    if (referenceImage != null)
                    {
                        filename = referenceImage.Filename;
                    }
                }
            }

            //If we have the filename then go ahead and remove the reference.
            if (filename != null)
                Cache.Remove(filename);

            //Force the GC to execute so that we release the references.
            if (Cache.Count > 0)
            {
                // While other images stay cached, only generation 0 is collected. Once the cache
                // is empty, two full collections run; the second can reclaim objects held for
                // finalization by the first.
                GC.Collect(0);
            }
            else
            {
                GC.Collect();
                GC.Collect();
            }
        }

        /// <summary>
        /// Property to access the Cached ISiImages.
        /// </summary>
        public static ImageCache Cache { get { return imageCache; } }
        #endregion

        #region Filter and Filespec
        /// <summary>
        /// Builds a file-dialog filter: a "supported files" entry first, then one
        /// description|pattern pair per distinct description. Example: one non-ROMULUS plugin with
        /// "JPEG|*.jpg" gives "&lt;localized supported text&gt;|*.jpg|JPEG|*.jpg".
        /// </summary>
        public static string GetFileFilters(ImageTypes types, bool irReferenceImagesOnly = false)
        {
            var FilterList = new List<Tuple<string, string>>();
            var SupportedList = new List<string>();

            foreach (IImageLoaderPlugIn plugin in plugins)
            {
                if ((types & plugin.ImageType) != ImageTypes.None)
                {
                    string fileSpec;
                    if (irReferenceImagesOnly)
                    {
                        fileSpec = plugin.IRReferenceImageFileFilter;
                    }
                    else
                    {
                        fileSpec = plugin.FileFilter;
                    }

                    // An odd number of parts cannot be paired as description and pattern, so the
                    // plugin's whole spec is skipped. An empty spec splits into one part and is
                    // skipped too.
                    var split = fileSpec.Split("|".ToCharArray());
                    if (split.Length % 2 == 1)
                    {
                        continue;
                    }

                    for (int i = 0; i < split.Length; i += 2)
                    {
                        //Check for a duplicate...as they are not valid in the OSFileDialog!!
                        var filterToAdd = Tuple.Create(split[i], split[i + 1]);
                        // Exact pairs already listed are dropped. The loop below also drops a pair
                        // whose description is already listed, even when its pattern differs.
                        if (!FilterList.Contains(filterToAdd))
                        {
                            bool skip = false;

                            foreach (var tuple in FilterList.Where(tuple => tuple.Item1 == filterToAdd.Item1))
                                skip = true;

                            if (skip)
                                continue;

                            // For ROMULUS or ROMULUSOPENACCESS plugins, only descriptions
                            // containing "is2" (case-sensitive) get a line, each inserted at the
                            // front. A later is2 entry therefore precedes an earlier one.
                            if (((plugin.ImageType & ImageTypes.ROMULUS) != ImageTypes.None) || ((plugin.ImageType & ImageTypes.ROMULUSOPENACCESS) != ImageTypes.None))
                            {
                                if (filterToAdd.Item1.Contains("is2"))
                                    FilterList.Insert(0, filterToAdd);
                            }
                            else
                            {
                                FilterList.Add(filterToAdd);
                            }
                            // Runs for every accepted pair, including ROMULUS pairs given no line
                            // of their own, so the supported entry can match patterns the dialog
                            // does not list separately.
                            SupportedList.Add(filterToAdd.Item2);
                        }

                    }
                }
            }

            string filter = string.Empty;
            foreach (var filepair in FilterList)
            {
                filter += filepair.Item1 + "|" + filepair.Item2 + "|";
            }

            filter = filter.TrimEnd("|".ToCharArray());

            string supportedFiles = LanguageLookup.GetString("FILESPEC_DESCRIPTION_SUPPORTED_FILES");
            supportedFiles = supportedFiles + "|";
            foreach (string sub in SupportedList)
            {
                supportedFiles += sub +";";
            }
            supportedFiles = supportedFiles.TrimEnd(";".ToCharArray());
            // The supported entry is always first, so it is the dialog's default selection.
            filter = supportedFiles + "|" + filter;

            return filter;
        }
        #endregion


    }

    /// <summary>
    /// A cached value and its count of users. It starts at zero, and ImageCache.Add increments the
    /// count right after creating the record.
    /// </summary>
    public class CacheRecord
    {
        public Object item = null;
        public int referenceCount = 0;

        public CacheRecord(Object o)
        {
            item = o; //Item on cache reference to.
            referenceCount = 0; //Inital reference to zero.
        }
    }

    /// <summary>
    /// Reference-counted store keyed by upper-cased name. An entry is removed, and disposed if it
    /// is IDisposable, when its count drops to zero.
    /// </summary>
    public class ImageCache
    {
        private System.Collections.Concurrent.ConcurrentDictionary<string, CacheRecord> cache = null;

        public ImageCache()
        {
            cache = new System.Collections.Concurrent.ConcurrentDictionary<string, CacheRecord>();
        }

        /// <summary>
        /// A null value is ignored; a null key throws on ToUpperInvariant.
        /// </summary>
        public void Add(string key, object value)
        {
            var upperKey = key.ToUpperInvariant();

            if (value != null)
            {
                // Adding an existing key keeps the first stored value and only increases its
                // count; the new value is not stored.
                if (!cache.ContainsKey(upperKey))
                {
                    cache.TryAdd(upperKey, new CacheRecord(value));
                }
                cache[upperKey].referenceCount++;
            }
        }

        /// <summary>
        /// Returns the item without counting a reference. A null or empty key returns null.
        /// </summary>
        public object Peek(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                string upperKey = key.ToUpperInvariant();
                if (cache.ContainsKey(upperKey))
                {
                    return cache[upperKey].item;
                }
            }
            return null;
        }

        /// <summary>
        /// Each call that finds the key counts one more user. A miss returns null and changes
        /// nothing.
        /// </summary>
        public object GetReferenceTo(string key)
        {
            var upperKey = key.ToUpperInvariant();
            if (cache.ContainsKey(upperKey))
            {
                var pair = cache[upperKey];
                pair.referenceCount++;
                return pair.item;
            }
            else
                return null;
        }

        /// <summary>
        /// Drops one reference. At zero or below, the entry is removed, disposed if possible, and a
        /// forced gen-0 collection runs. An unknown key does nothing.
        /// </summary>
        public void Remove(string key)
        {
            string upperKey = key.ToUpperInvariant();

            if (cache.ContainsKey(upperKey))
            {
                cache[upperKey].referenceCount--;

                if (0 >= cache[upperKey].referenceCount)
                {
                    CacheRecord record = null;

                    if(cache.TryRemove(upperKey, out record))
                    {
                        (record.item as IDisposable)?.Dispose();
                    }

                    GC.Collect(0, GCCollectionMode.Forced);
                }
            }
        }

        /// <summary>
        /// Empties the store without disposing any item or touching counts.
        /// </summary>
        public void Clear()
        {
            cache.Clear();
        }

        public int Count => cache.Count; 
    }
}
