using System.Drawing;

namespace Selmetra.Thermography.IRData
{
    internal static class IVLDataHelpers
    {
        /// <summary>The visible-light picture drawn at the size asked for; null with err 5023 when there is none.</summary>
        public static Bitmap GetVLDataBitmap(this IVLData vlData, int requiredWidth, int requiredHeight, ref int err)
        {
            Image picture = vlData.GetVLDataImage();
            if (picture == null)
            {
                err = 5023;
                return null;
            }
            Bitmap bitmap = new Bitmap(requiredWidth, requiredHeight);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.DrawImage(picture, 0, 0, requiredWidth, requiredHeight);
            }
            err = 0;
            return bitmap;
        }
    }
}
