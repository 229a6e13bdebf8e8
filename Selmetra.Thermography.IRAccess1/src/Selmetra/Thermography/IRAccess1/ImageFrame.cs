/*
 * Holds an overlay image together with its location and size within an AVI, and returns them
 * through read-only properties. Disposing the frame disposes the image it was given, so the frame
 * owns that image from construction on, and OverlayImage returns null after Dispose.
 */
using System;
using System.Drawing;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRAccess1
{
	internal class ImageFrame : IImageFrame, IDisposable
	{
		private Image _image;

		private Point _location;

		private Size _size;

		public ImageFrame(Image image, Point location, Size size)
		{
			this._image = image;
			this._location = location;
			this._size = size;
		}

		private void ReleaseImage()
		{
			Image image = this._image;
			if (null != image)
			{
				image.Dispose();
				// Clearing the field makes a repeated Dispose call do nothing.
				this._image = null;
			}
		}

		public virtual object OverlayImage
		{
			get
			{
				return this._image;
			}
		}

		public virtual Point ImageLocationWithinAVI
		{
			get
			{
				return this._location;
			}
		}

		public virtual Size SizeWithinAVI
		{
			get
			{
				return this._size;
			}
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
