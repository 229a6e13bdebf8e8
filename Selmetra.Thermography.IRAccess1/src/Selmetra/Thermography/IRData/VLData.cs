/*
 * Wraps an IVLData source and turns what it reports about the visible-light image into a set of
 * capability bits, computed once in the constructor. The query methods test those bits before they
 * read width, height or PIP area fields from the source. The FOV methods combine the bits with the
 * stored maximum FOV rectangle dimensions and pass the computation to the source.
 * GetRemainingFOVTravelLimit builds on GetFOV to measure how far the FOV rectangle can still move
 * inside the image. Parallax offsets are read from and written back to the source, so the wrapper
 * keeps no offset state of its own.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using Selmetra.Thermography.LibSupport1;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRData
{
	// This class at first glance may seem redundant. However using a wrapper like this allows us to
	// isolate the implementation that can retrieve a VL image on the native side from implementations on
	// the managed side such as GetPIPAreaSize that can provide PIP and FOV-related services that are
	// truly managed-side features. In a way, this class can be said to provide a managed side façade
	// for the underlying implementation that happens to be provided by the native side on some camera
	// platforms.
	partial class VLData: IDisposable
	{
		#region constructors
	    /// <summary>
	    /// Every capability bit is gated on the source passing IsValidVLDataInfo. A null or invalid
	    /// source leaves _flags at zero, so every query then reports no data. The maximum FOV
	    /// dimensions are filled by reference and count as usable only when GetMaxFOVRectDims
	    /// returns true.
	    /// </summary>
	    public VLData(IVLData vlData)
		{
			_flags = 0;
   
			_vlData = vlData;

			IVLData vlDataInfo = _vlData;
			if (null != vlDataInfo && IVLDataInfo.IsValidVLDataInfo(vlDataInfo))
			{
				_flags |= VLDataAvailableMask;
				if (IVLDataInfo.GetMaxFOVRectDims(_vlData, ref _maxFOVRectWidth, ref _maxFOVRectHeight))
					_flags |= VLFOVVerificationAvailableMask;
				if (IVLDataInfo.IsPIPModeSupported(_vlData))
					_flags |= VLPIPModeSupportedMask;
				if (IVLDataInfo.IsPIPModeRequired(_vlData))
					_flags |= VLPIPModeRequiredMask;
				if (IVLDataInfo.IsFSModeRequired(_vlData))
					_flags |= VLFOVStretchRequiredMask;
			}	
	}

		/// <summary>
		/// Builds an empty wrapper with no capability bits and no source.
		/// </summary>
		private VLData()
		{
			_flags = 0;
			_maxFOVRectWidth = 0;
			_maxFOVRectHeight = 0;
			_vlData = null;
		}

		#endregion
                    
		#region QueryAbility

		/// <summary>
		/// Both size getters return 0 without touching the source when the data-available bit is
		/// clear.
		/// </summary>
		public virtual int GetVLDataWidth() { return ((0 == (_flags & VLDataAvailableMask)) ?			0 : _vlData.ReadVLDataWidthField()); }
		public virtual int GetVLDataHeight() { return ((0 == (_flags & VLDataAvailableMask)) ?			0 : _vlData.ReadVLDataHeightField()); }
		/// <summary>
		/// Shifts the data-available bit and the FOV verification bit down to bit 0 and ANDs them,
		/// so the result is true only when both are set; e.g. _flags 0b11 gives 1 &amp; 1, which is
		/// true, while 0b10 gives false.
		/// </summary>
		public virtual bool IsFOVAdjustmentSupported() { return 0 != (((_flags & VLDataAvailableMask) >> VLDataAvailableFlagIndex) & (_flags >> VLFOVVerificationAvailableFlagIndex) & 0x01); }
		public virtual bool IsPIPModeSupported() { return ((0 == (_flags & VLDataAvailableMask)) ? false : (0 != ((_flags >> VLPIPModeSupportedFlagIndex) & 0x01))); }
		/// <summary>
		/// True only when the required bit is set and the supported bit is clear.
		/// </summary>
		public virtual bool IsPIPModeRequired() { return ((0 == (_flags & VLDataAvailableMask)) ? false : ((0 == (_flags & VLPIPModeSupportedMask)) && (0 != ((_flags >> VLPIPModeRequiredFlagIndex) & 0x01)))); }
		/// <summary>
		/// True only when data is available, the PIP-supported bit is set, the PIP-required bit is
		/// clear and the stretch bit is set.
		/// </summary>
		public virtual bool IsFSModeRequired() { return ((0 == (_flags & VLDataAvailableMask)) ? false : (((((0 != ((_flags >> VLPIPModeSupportedFlagIndex) & 0x01)) && (0 == (_flags & VLPIPModeRequiredMask))) && (0 == ((_flags >> VLPIPModeRequiredFlagIndex) & 0x01))) && (0 != ((_flags >> VLFOVStretchRequiredFlagIndex) & 0x01))))); }

		#endregion

		#region RenderingSupport

		/// <summary>
		/// The size comes from the source's PIP area fields; without PIP support the result is 0 by
		/// 0.
		/// </summary>
		public virtual Size GetPIPAreaSize(Size irSensorSize)
		{
			// For now we ignore the argument (cannot think of a use case at this point in time).
			return ((!IsPIPModeSupported()) ?
				(new Size(0, 0)) : (new Size(_vlData.ReadPIPModeAreaWidthField(), _vlData.ReadPIPModeAreaHeightField())));
		}
		
		/// <summary>
		/// fovRect is reset to Rectangle.Empty before any check, so every error return leaves it
		/// empty. A PIP request is refused when the supported bit is clear; otherwise the source
		/// computes the rectangle, bounded by the maximum dimensions stored at construction.
		/// </summary>
		public virtual int GetFOV(bool pipMode, int fovOffsetX, int fovOffsetY, ref Rectangle fovRect) 
		{ 
			fovRect = Rectangle.Empty;

			if (0 == (_flags & VLDataAvailableMask))
				return ErrorInvalidState;

			if (pipMode && 0 == (_flags & VLPIPModeSupportedMask))
				return ErrorNotSupported;

			IVLData vlData = _vlData;
			if (null != vlData)
			{
				return vlData.GetFOV(pipMode, fovOffsetX, fovOffsetY, _maxFOVRectWidth, _maxFOVRectHeight, ref fovRect);
			}
			else
			{
				return ErrorInvalidState;
			}
		}

		/// <summary>
		/// Returns how many pixels the FOV rectangle can still move toward the chosen edge, or 0
		/// when FOV verification is unavailable or GetFOV fails. When the FOV already touches or
		/// passes that edge, half the FOV width or height is returned instead; e.g. a 100-wide FOV
		/// whose Left is 0 gives 50 for a leftward move.
		/// </summary>
		public virtual int GetRemainingFOVTravelLimit(bool pipMode, bool xDirSelector, bool leftOrUp)
		{
			if (0 != (_flags & VLDataAvailableMask) && 0 != (_flags & VLFOVVerificationAvailableMask))
			{
				Rectangle tmp = Rectangle.Empty;

				// The FOV and its parallax offsets are taken in the mode pipMode asks for.
				if (GetFOV(pipMode,
							_vlData.ReadXParallaxOffsetField(pipMode), 
							_vlData.ReadYParallaxOffsetField(pipMode), 
							ref tmp) != ErrorSuccess)
					return 0;

				// The limit is the whole image, from the origin to the image width and height.
				Rectangle limitRect = GeometryHelpers.InitRectFromLTRB(0, 0, _vlData.ReadVLDataWidthField(), _vlData.ReadVLDataHeightField());

				int rval;

				if (xDirSelector)
				{
					if (leftOrUp)
						rval = tmp.Left - limitRect.Left;
					else
						rval = limitRect.Right - tmp.Right;

					if (0 >= rval)
						rval = tmp.Width/2;
				}
				else
				{
					if (leftOrUp)
						rval = tmp.Top - limitRect.Top;
					else
						rval = limitRect.Bottom - tmp.Bottom;

					if (0 >= rval)
						rval = tmp.Height/2;
				}; 
					
				return rval;
			}
			else
				return 0;
		}

		/// <summary>
		/// Writes the point as the non-PIP parallax offsets and always reports success.
		/// </summary>
		public virtual int ZeroAdjustment(Point zeroPoint) { _vlData.WriteXParallaxOffsetField(false, zeroPoint.X); _vlData.WriteYParallaxOffsetField(false, zeroPoint.Y); return ErrorSuccess; }
		
		public virtual Point GetCurrentOffset() { return new Point(_vlData.ReadXParallaxOffsetField(false), _vlData.ReadYParallaxOffsetField(false)); }
		
		public virtual void SetCurrentOffset(Point value) { _vlData.WriteXParallaxOffsetField(false, value.X); _vlData.WriteYParallaxOffsetField(false, value.Y); }
		
		/// <summary>
		/// Maps a direction to a unit step: x for left and right, y for top and bottom. An unknown
		/// direction asserts in debug builds and yields (0, 0).
		/// </summary>
		public virtual Point GetImageOffsetDelta(FusionAdjustmentDirection direction)
		{
			int dx;
			int dy;

			dx = dy = 0;
			switch(direction)
			{
			case FusionAdjustmentDirection.FusionAdjustmentDirection_LEFT:
				dx = -1;
				break;
			case FusionAdjustmentDirection.FusionAdjustmentDirection_RIGHT:
				dx = 1;
				break;
			case FusionAdjustmentDirection.FusionAdjustmentDirection_TOP:
				dy = -1;
				break;
			case FusionAdjustmentDirection.FusionAdjustmentDirection_BOTTOM:
				dy = 1;
				break;
			default:
				Debug.Assert(false);
				break;
			}

			int width = _vlData.ReadVLDataWidthField();

			const int vlWidthQuirkAFDXP8004 = 1200;

			// When the image width is exactly 1200, the horizontal step is reversed, so LEFT gives
			// +1; the vertical step is unchanged.
			if (vlWidthQuirkAFDXP8004 == width)
				dx = -dx;

			return new Point(dx, dy);
		}
		#endregion

		#region Cleanup

		private void Cleanup()
		{
			_vlData = null;
		}

		/// <summary>
		/// Only explicit disposal drops the source reference, and the source itself is not disposed
		/// here.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				Cleanup();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		#endregion

		#region MemberDataMembers
		/// <summary>
		/// Bit positions in _flags; each mask below is 1 shifted left by its index.
		/// </summary>
		protected const int VLDataAvailableFlagIndex = 0;
		protected const int VLFOVVerificationAvailableFlagIndex = 1;
		protected const int VLPIPModeSupportedFlagIndex = 2;
		protected const int VLPIPModeRequiredFlagIndex = 3;
		protected const int VLFOVStretchRequiredFlagIndex = 4;

		protected const uint VLDataAvailableMask = 1u << VLDataAvailableFlagIndex;
		protected const uint VLFOVVerificationAvailableMask = 1u << VLFOVVerificationAvailableFlagIndex;
		protected const uint VLPIPModeSupportedMask = 1u << VLPIPModeSupportedFlagIndex;
		protected const uint VLPIPModeRequiredMask = 1u << VLPIPModeRequiredFlagIndex;
		protected const uint VLFOVStretchRequiredMask = 1u << VLFOVStretchRequiredFlagIndex;

		/// <summary>
		/// Status codes returned by the FOV and offset methods; 0 means success.
		/// </summary>
		const int ErrorSuccess = 0;
		const int ErrorNotSupported = 50;
		const int ErrorInvalidState = 5023;

		protected uint _flags;
		/// <summary>
		/// Filled by GetMaxFOVRectDims in the constructor and otherwise left at 0.
		/// </summary>
		protected int _maxFOVRectWidth;
		protected int _maxFOVRectHeight;
		protected IVLData _vlData;
		#endregion
	}
}
