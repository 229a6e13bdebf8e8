/*
 * Wraps one visible-light Image and owns it until disposal; callers only ever receive copies.
 */
using System;
using System.Drawing;

namespace Selmetra.Thermography.IRAccess1
{
	internal class ReferenceImage_Visible_Impl : Selmetra.Thermography.IRAccess.ReferenceImage_Visible, IDisposable
	{
		protected Image _image;

		public virtual Image GetImage()
		{
			Image image = null;
			Image image2 = this._image;
			if (null != image2)
			{
				// A clone is returned so callers can dispose their copy without touching the
				// stored image; after Dispose the field is null and GetImage returns null.
				image = (Image)image2.Clone();
			}
			GC.KeepAlive(this);
			return image;
		}

		private void ReleaseImage()
		{
			Image image = this._image;
			if (null != image)
			{
				image.Dispose();
				this._image = null;
			}
		}

		internal ReferenceImage_Visible_Impl(Image img)
		{
			this._image = img;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.ReleaseImage();
			}
		}

		public void Dispose()
		{
			try
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
				GC.KeepAlive(this);
			}
			catch
			{
				throw;
			}
		}
	}
}
