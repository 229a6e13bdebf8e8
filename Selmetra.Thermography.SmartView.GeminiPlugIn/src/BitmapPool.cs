/*
 * Reuses System.Drawing bitmaps by width and height. It hands pooled bitmaps out with GetBitmap
 * and takes them back with PutBitmap. Callers own a bitmap from GetBitmap until they return it.
 * Any size that is missing or has run out is created on demand in the pool's pixel format. A size
 * gets a list only when it is prefilled or a bitmap of that size is returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    public class BitmapPool
    {
        /// <summary>
        /// Maps each width and height to the bitmaps currently free for reuse; an empty list means
        /// every bitmap of that size is checked out.
        /// </summary>
        private Dictionary<Size, List<Bitmap>> m_bitmaps;
        /// <summary>
        /// Pixel format for every bitmap the pool creates itself.
        /// </summary>
        private PixelFormat m_pixelFormat;

        /// <summary>
        /// Duplicate sizes are skipped, so {640x480, 640x480, 320x240} yields two entries holding
        /// one bitmap each.
        /// </summary>
        public BitmapPool(Size[] sizesToKeep, PixelFormat pixelFormat)
        {
            m_bitmaps = new Dictionary<Size, List<Bitmap>>();
            m_pixelFormat = pixelFormat;
            // Prefill the pool with the sizes we need:
            for (int i = 0; i < sizesToKeep.Length; i++)
            {
                if (!m_bitmaps.ContainsKey(sizesToKeep[i]))
                {
                    Console.WriteLine("BitmapPool::BitmapPool creating new BMP size (" + sizesToKeep[i].Width.ToString() + "x" + sizesToKeep[i].Height.ToString() + ")");
                    Bitmap bitmap = new Bitmap(sizesToKeep[i].Width, sizesToKeep[i].Height, pixelFormat);
                    List<Bitmap> newBitmapList = new List<Bitmap>();
                    newBitmapList.Add(bitmap);

                    m_bitmaps.Add(sizesToKeep[i], newBitmapList);
                }
            }
        }
        /// <summary>
        /// Starts empty, so the first request for any size creates a new bitmap.
        /// </summary>
        public BitmapPool(PixelFormat pixelFormat)
        {
            m_bitmaps = new Dictionary<Size, List<Bitmap>>();
            m_pixelFormat = pixelFormat;
        }
        /// <summary>
        /// An unknown size creates a bitmap without adding a key. The key appears when that bitmap
        /// comes back through PutBitmap.
        /// </summary>
        public Bitmap GetBitmap(Size sizeRequest)
        {
            Bitmap returnBitmap = null;
            if (!m_bitmaps.ContainsKey(sizeRequest))
            {
                Console.WriteLine("BitmapPool::GetBitmap creating new BMP size (" + sizeRequest.Width.ToString() + "x" + sizeRequest.Height.ToString() + ")");
                returnBitmap = new Bitmap(sizeRequest.Width, sizeRequest.Height, m_pixelFormat);
            }
            else
            { // We have pooled Bitmaps we could return, but do we have any:
                List<Bitmap> listOfBitmaps = m_bitmaps[sizeRequest];
                if (listOfBitmaps.Count > 0)
                {
                    // Takes the last entry, so the pool hands out bitmaps last-in first-out and
                    // RemoveAt shifts nothing.
                    returnBitmap = listOfBitmaps[listOfBitmaps.Count - 1];
                    listOfBitmaps.RemoveAt(listOfBitmaps.Count - 1);
                }
                else
                {
                    Console.WriteLine("BitmapPool::GetBitmap creating new BMP size (" + sizeRequest.Width.ToString() + "x" + sizeRequest.Height.ToString() + ")");
                    returnBitmap = new Bitmap(sizeRequest.Width, sizeRequest.Height, m_pixelFormat);
                }
            }

            return returnBitmap;
        }
        /// <summary>
        /// Files the bitmap under its own width and height, creating the list for a new size. Both
        /// paths return true. The pool keeps the bitmap alive until GetBitmap hands it out again
        /// and never disposes it.
        /// </summary>
        public bool PutBitmap(Bitmap bmp)
        {
            bool returnValue = false;
            Size dimension = new Size(bmp.Width, bmp.Height);
            if (!m_bitmaps.ContainsKey(dimension))
            {
                List<Bitmap> newBitmapList = new List<Bitmap>();
                newBitmapList.Add(bmp);
                m_bitmaps[dimension] = newBitmapList;
                returnValue = true;
            }
            else
            {
                m_bitmaps[dimension].Add(bmp);
                returnValue = true;
            }
            return returnValue;
        }
    }
}
