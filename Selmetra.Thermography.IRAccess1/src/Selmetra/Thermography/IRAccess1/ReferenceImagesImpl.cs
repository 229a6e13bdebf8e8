/*
 * Counts, fetches and deletes the reference images held by a loaded IR file, and passes property
 * changes from bitmap generation settings on to subscribers. All three image operations share one
 * index layout: when the loadable reports an embedded control image it takes index 0, and the
 * streamed-image segments found through the loader follow in segment order. Type 1 yields nothing
 * in every operation: a count of 0, a null image and no deletion. Each forwarded change goes
 * through its own PropertyChangesCollector, which is created, filled and fired at once.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Security;
using SmartHandles;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IS2;

namespace Selmetra.Thermography.IRAccess1
{
	internal class ReferenceImagesImpl : ReferenceImages
	{
		protected IRLoadableBase _irLoadable;

		protected System.ComponentModel.PropertyChangedEventHandler _handlers;

		protected PropertyChangesCollector _accumulatedChanges;

		/// <summary>
		/// Example: an embedded control image plus three streamed-image segments gives 1 + 3 = 4.
		/// </summary>
		public virtual int GetReferenceImageCount(int type)
		{
			int count = 0;
			IS2Loader loader = default(IS2Loader);
			loader = this._irLoadable.GetLoader();
			switch (type)
			{
				case 1:
					break;
				default:
					if (this._irLoadable.ContainsEmbeddedControlImage())
					{
						count = 1;
					}
					if (!(null == loader))
					{
						int segmentIndex = 0;
						// After each hit the search restarts at segmentIndex + 1, so the loop ends
						// once the lookup returns null.
						while (null != loader.LookupDataSegmentByType(SegmentType.StreamedImage, ref segmentIndex))
						{
							count++;
							segmentIndex++;
						}
					}
					break;
			}
			GC.KeepAlive(this);
			return count;
		}

		/// <summary>
		/// With index 0 and an embedded control image, the image comes from the first Metadata
		/// segment. If that gives no data, count starts at 1 and no streamed image can match index
		/// 0, so the result is null. Otherwise the first streamed image is index 1.
		/// </summary>
		public virtual ReferenceImage GetReferenceImageByIndex(Size requestedSize, int type, int index)
		{
			int count = 0;
			int segmentIndex = 0;
			IS2Loader loader = default(IS2Loader);
			loader = this._irLoadable.GetLoader();
			IVLData vlData = null;
			switch (type)
			{
				case 1:
					break;
				default:
					if (this._irLoadable.ContainsEmbeddedControlImage())
					{
						if (0 == index)
						{
							// A negative result means there is no Metadata segment, and vlData
							// stays null.
							int metadataIndex = loader.FindFirstSegmentOfType(SegmentType.Metadata);
							if (metadataIndex >= 0)
							{
								vlData = loader.GetVLData(metadataIndex, null);
							}
							if (null != vlData)
							{
								break;
							}
						}
						count = 1;
					}
					if (!(null == loader))
					{
						segmentIndex = 0;
						loader.LookupDataSegmentByType(SegmentType.StreamedImage, ref segmentIndex);
						// The loop stops once the lookup leaves segmentIndex negative, which the
						// code treats as no further streamed-image segment.
						while (0 <= segmentIndex)
						{
							if (count == index)
							{
								vlData = loader.GetVLData(segmentIndex, null);
								break;
							}
							segmentIndex++;
							count++;
							loader.LookupDataSegmentByType(SegmentType.StreamedImage, ref segmentIndex);
						}
					}
					break;
			}
			ReferenceImage referenceImage = null;
			if (null != vlData)
			{
				int eError = 0;
				// The bitmap becomes owned by the returned ReferenceImage_Visible_Impl; a null
				// bitmap gives a null result.
				Bitmap bitmap = vlData.GetVLDataBitmap(requestedSize.Width, requestedSize.Height, ref eError);
				if (null != bitmap)
				{
					referenceImage = new ReferenceImage_Visible_Impl(bitmap);
				}
			}
			GC.KeepAlive(this);
			return referenceImage;
		}

		public virtual ReferenceImage GetReferenceImageByIndex(int type, int index)
		{
			// (-1, -1) is passed unchanged to GetVLDataBitmap as the requested width and height.
			Size size = new Size(-1, -1);
			GC.KeepAlive(this);
			return GetReferenceImageByIndex(size, type, index);
		}

		/// <summary>
		/// Uses the same index layout as the getters, so with a control image index 0 deletes
		/// nothing and the first streamed segment is index 1.
		/// </summary>
		public virtual void DeleteReferenceImageByIndex(int type, int index)
		{
			int count = 0;
			IS2Loader loader = default(IS2Loader);
			int segmentIndex = 0;
			loader = this._irLoadable.GetLoader();
			switch (type)
			{
				case 1:
					break;
				default:
					if (this._irLoadable.ContainsEmbeddedControlImage())
					{
						count = 1;
					}
					if (!(null == loader))
					{
						segmentIndex = 0;
						DataSegment dataSegment = loader.LookupDataSegmentByType(SegmentType.StreamedImage, ref segmentIndex);
						while (0 <= segmentIndex)
						{
							if (count == index)
							{
								// Only the one matching segment is deleted before the loop exits.
								loader.DeleteSegment(dataSegment);
								break;
							}
							segmentIndex++;
							count++;
							dataSegment = loader.LookupDataSegmentByType(SegmentType.StreamedImage, ref segmentIndex);
						}
					}
					break;
			}
			GC.KeepAlive(this);
		}

		internal ReferenceImagesImpl(IRLoadableBase irLoadable)
		{
			this._irLoadable = irLoadable;
		}

		/// <summary>
		/// A change is forwarded only when its sender's type is exactly IRBitmapGenerationSettings,
		/// not a subclass, and at least one handler is subscribed.
		/// </summary>
		internal virtual void HandlePropertyChange(object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			if (sender != null && !(this._handlers == null))
			{
				if (sender.GetType() == typeof(IRBitmapGenerationSettings))
				{
					// _handlers was checked above, so StartAccumulatingChanges leaves a collector
					// for AddPropertyChange to use.
					this.StartAccumulatingChanges();
					string propertyName = args.PropertyName;
					this._accumulatedChanges.AddPropertyChange(propertyName);
					this.StopAccumulatingChanges(true);
				}
				return;
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Any collection in progress is dropped without firing; with no subscribers
		/// _accumulatedChanges stays null.
		/// </summary>
		internal void StartAccumulatingChanges()
		{
			this._accumulatedChanges = null;
			if (this._handlers != null)
			{
				this._accumulatedChanges = new PropertyChangesCollector(this, this._handlers);
			}
		}

		/// <summary>
		/// Passing false discards the collected changes. In either case the collector is cleared,
		/// so a second call does nothing.
		/// </summary>
		internal void StopAccumulatingChanges(bool fireChanges)
		{
			PropertyChangesCollector accumulatedChanges = this._accumulatedChanges;
			if (accumulatedChanges != null)
			{
				if (fireChanges)
				{
					accumulatedChanges.FireAccumulatedChanges();
				}
				this._accumulatedChanges = null;
			}
		}

		/// <summary>
		/// Subscribers are combined into the single multicast delegate in _handlers, which
		/// raise_PropertyChanged and each new collector use.
		/// </summary>
		public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				this._handlers = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(this._handlers, value);
				GC.KeepAlive(this);
			}
			remove
			{
				this._handlers = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(this._handlers, value);
				GC.KeepAlive(this);
			}
		}

		[SpecialName]
		protected virtual void raise_PropertyChanged(object o, System.ComponentModel.PropertyChangedEventArgs args)
		{
			if (this._handlers != null)
			{
				this._handlers(o, args);
			}
			GC.KeepAlive(this);
		}
	}
}
