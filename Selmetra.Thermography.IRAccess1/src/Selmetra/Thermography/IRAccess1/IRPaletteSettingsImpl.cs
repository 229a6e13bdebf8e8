/*
 * Reads and changes a palette's settings: its scheme, the colors used for temperatures outside the
 * scale, and its ultra-contrast and autoscale flags. All state lives in the scale setup that the
 * palette object provides. Each setter first compares the request with the current state, writes
 * any change through the setup, and then calls Invalidate on the palette so that later use sees
 * the change. The saturation-color setters sort a requested color into one choice kind: standard
 * when it equals the setup's standard color, blue/red, black/white, and otherwise manual with raw
 * ARGB values. A nonzero result from the setup raises IRAccessLibException. Most members end with
 * GC.KeepAlive(this), which keeps the wrapper reachable until the setup calls have returned.
 */
using System;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using IRPaletteDef = Selmetra.Thermography.IRAccess.ProtocolBuffers.IRPaletteDef;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IRData;

using System.Drawing;
using System.ComponentModel;

namespace Selmetra.Thermography.IRAccess1
{
	internal class IRPaletteSettingsImpl : IRPaletteSettings2
	{
		/// <summary>
		/// Passed to IRAccessLibException.ThrowUnexpected, together with an integer, at each point
		/// where a saturation-color write fails.
		/// </summary>
		private const string SourceFile = "C:\\Projects\\OpenAccess\\Gen5\\OpenAccess\\IRAccess1\\PaletteSettings.cpp";

		/// <summary>
		/// Returned by Palette and invalidated after every change that is actually written.
		/// </summary>
		private IRPaletteObject _palette;
		/// <summary>
		/// Fetched once from the palette in the constructor. Every scheme, saturation and mode read
		/// or write in this class goes through it.
		/// </summary>
		private IIRPaletteScaleSetup _palScaleSetup;


		public IRPaletteSettingsImpl(IRPaletteObject palette)
		{
			_palette = palette;
			_palScaleSetup = palette.GetInternalPaletteSettings();
			// A stored scheme that is neither user-defined nor supported by IRPaletteDef is
			// replaced with iron. This goes through the PaletteScheme setter, so it is validated
			// and invalidates the palette, and a failed write throws out of the constructor.
			if ((_palScaleSetup.GetPaletteScheme() != IR_PALETTE.IR_PALETTE_USER_DEFINED)
				&& (IRPaletteDef.IsSupportedPaletteScheme(_palScaleSetup.GetPaletteScheme()) == false))
			{
				PaletteScheme = IR_PALETTE.IR_PALETTE_IRON;
			}
		}


		#region IRPaletteSettings2 Implementation

		public virtual IRPalette Palette
		{
			get { return _palette; }
		}


		public virtual IRTempRange TempRange
		{
			get 
			{
				IRTempRange range = _palette.GetPaletteTempRange();

				GC.KeepAlive(this);

				return range; 
			}
		}


		public virtual IR_PALETTE PaletteScheme
		{
			get
			{
				IR_PALETTE scheme = _palScaleSetup.GetPaletteScheme();

				GC.KeepAlive(this);

				return scheme;
			}

			set
			{
				// When the current scheme is user-defined, asking for user-defined again returns
				// at once, before validation runs.
				if (_palScaleSetup.GetPaletteScheme() == IR_PALETTE.IR_PALETTE_USER_DEFINED)
				{
					if (value == IR_PALETTE.IR_PALETTE_USER_DEFINED)
					{
						GC.KeepAlive(this);
						return;
					}
				}

				//Don't check with the other UI-palettes in the list, i.e. standard+user defined palettes
				bool bIsValidIRPaletteScheme = Validators.IsValidIRPaletteScheme(false, /*bool check_advanced_palettes*/
																				value, /*IR_PALETTE palette*/
																				true /*bool check_user_palette*/ );
				// An invalid scheme, or one equal to the current scheme, is ignored without an
				// exception and without Invalidate. For example, setting iron while the scheme is
				// already iron does nothing.
				if ( (bIsValidIRPaletteScheme == true) && (value != _palScaleSetup.GetPaletteScheme()))
				{
					if (_palScaleSetup.SetPaletteScheme(value) != 0)
					{
						// The message reads the scheme again after the failed write, so it reports
						// whatever the setup holds at that moment.
						throw new IRAccessLibException(String.Format(
							"Failed to change IR palette scheme. Current scheme: {0}, New scheme: {1}",
							_palScaleSetup.GetPaletteScheme(), value));
					}

					_palette.Invalidate();
				}

				GC.KeepAlive(this);
			}
		}


		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetLowTempSaturationColor(out Color lowSaturationColor)
		{
			// Set before the early return, so a caller gets Color.Empty together with false when
			// saturation colors are off.
			lowSaturationColor = Color.Empty;

			if (AreSaturationColorsInUse == false)
			{
				return false;
			}

			// The setup returns ARGB as a uint. The unchecked cast keeps the bit pattern:
			// 0xFF0000FF becomes -16776961, which Color.FromArgb turns into opaque blue.
			uint nArgb = _palScaleSetup.GetMinSaturationColor(true);
            Color colorResult = Color.FromArgb(unchecked((int)nArgb));
			lowSaturationColor = colorResult; 

			GC.KeepAlive(this);

			return true;
		}


		public virtual void SetLowTempSaturationColor(Color lowSaturationColor)
		{
			// An empty color is rejected before the setup is touched.
			if (lowSaturationColor.IsEmpty)
			{
				throw new ArgumentException("Empty/Invalid low temperature saturation color");
			}

            int irResult;

			// With saturation off, the low color alone decides the choice kind. The high ARGB is
			// always passed as 0 on this path.
			if (AreSaturationColorsInUse == false)
			{
				//Saturation colors not set, set the new color as the min. saturation color but keep a standard
					
				PaletteSaturationColorChoice nColorChoice;
				uint nLowColorArgb;
				uint nHighColorArgb;
				bool bManualColor = false;

				//Try to set std. palette for low and high temp. saturation
				Color stdLowColor = Color.FromArgb(unchecked((int)_palScaleSetup.GetStdMinSaturationColor(true)));
				// System.Drawing Color equality also compares known-color and name state, not only
				// ARGB. So this matches only a color that is equal in that full sense to the one
				// built from the setup's standard ARGB.
				if (stdLowColor == lowSaturationColor)
				{
					nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD;
					nLowColorArgb = 0;
					nHighColorArgb = 0;
				}
				else
				{
					// Only a value equal to Color.Blue by that same full equality selects
					// BLUE_RED. Both ARGB arguments are 0 because the choice kind alone carries
					// the colors.
					if (lowSaturationColor == Color.Blue)
					{
						nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLUE_RED;
						nLowColorArgb = 0;
						nHighColorArgb = 0;
					}
					else
					{
                        if (lowSaturationColor == Color.Black)
						{
							nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLACK_WHITE;
							nLowColorArgb = 0;
							nHighColorArgb = 0;
						}
						else
						{
                            // Any other color becomes manual. Its ARGB goes in the low slot, and
                            // bManualColor turns on the fourth and sixth arguments. For the three
                            // preset kinds, those arguments stay false.
                            nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_MANUAL;
							nLowColorArgb = unchecked((uint)lowSaturationColor.ToArgb());
							nHighColorArgb = 0;
							bManualColor = true;
						}
					}
				}

                irResult = _palScaleSetup.SetSaturationColors(nColorChoice,
                    nLowColorArgb,
                    nHighColorArgb,
                    bManualColor,
                    false,
                    bManualColor);
                if (irResult != 0)
				{
					IRAccessLibException.ThrowUnexpected(SourceFile, 129);
				}

				_palette.Invalidate();
			}
			else
			{
				//Saturation colors set already, set new color as the min. saturation color 

				Color oldLowColor = Color.Empty;
				Color oldHighColor = Color.Empty;

				// Saturation is in use on this branch, so both getters return true and fill real
				// colors. Only the low color is compared below.
				GetHighTempSaturationColor(out oldHighColor);
				GetLowTempSaturationColor(out oldLowColor);

				//If no change, just return,
				if (lowSaturationColor == oldLowColor)
				{
					GC.KeepAlive(this);
					return; //nothing changed
				}

				//Set the new color as the min.
				PaletteSaturationColorChoice nColorChoice;
				uint nLowColorArgb;
				// Once saturation is active, any new low color is written as manual, even if it
				// equals the standard or blue color. The high ARGB is passed as 0.
				nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_MANUAL;
				nLowColorArgb = unchecked((uint)lowSaturationColor.ToArgb());

                irResult =  _palScaleSetup.SetSaturationColors(nColorChoice,
                    nLowColorArgb,
                    0,
                    true,
                    false,
                    true);            
                
                if (irResult != 0)
				{
					IRAccessLibException.ThrowUnexpected(SourceFile, 154);
				}

				_palette.Invalidate();
			}

			GC.KeepAlive(this); // in case that SET or GET was the actual final use
		}


		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetHighTempSaturationColor(out Color highSaturationColor)
		{
			highSaturationColor = Color.Empty;

			if (AreSaturationColorsInUse == false)
			{
				return false;
			}

			uint nArgb = _palScaleSetup.GetMaxSaturationColor(true);
            Color colorResult = Color.FromArgb(unchecked((int)nArgb));
			highSaturationColor = colorResult;

			GC.KeepAlive(this);

			return true; // overflow color is active
		}


		public virtual void SetHighTempSaturationColor(Color highSaturationColor)
		{
			if (highSaturationColor.IsEmpty)
			{
				throw new ArgumentException("Empty/Invalid high temperature saturation color");
			}

			int irResult;

			// Mirrors the low-color setter for the high side. The std/red/white checks choose the
			// kind, and a manual color goes in the high ARGB slot.
			if (AreSaturationColorsInUse == false)
			{
				//Saturation colors not set, set the new color as the max. saturation color but keep a standard
					
				PaletteSaturationColorChoice nColorChoice;
				
                uint nLowColorArgb;
				uint nHighColorArgb;
				bool bManualColor = false;

				//Try to set std. palette for low and high temp. saturation
				Color stdHighColor = Color.FromArgb(unchecked((int)_palScaleSetup.GetStdMaxSaturationColor(true)));
				if (stdHighColor == highSaturationColor)
				{
					nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD;
					nLowColorArgb = 0;
					nHighColorArgb = 0;
				}
				else
				{
					if (highSaturationColor == Color.Red)
					{
						nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLUE_RED;
						nLowColorArgb = 0;
						nHighColorArgb = 0;
					}
					else
					{
                        if (highSaturationColor == Color.White)
						{
							nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLACK_WHITE;
							nLowColorArgb = 0;
							nHighColorArgb = 0;
						}
						else
						{
							nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_MANUAL;
							nLowColorArgb = 0;
							nHighColorArgb = unchecked((uint)highSaturationColor.ToArgb());
							bManualColor = true;
						}
					}
				}

                // On the high side, bManualColor drives max_fixed and affected_by_temp_range,
                // while check_sat_overflow stays false.
                irResult = _palScaleSetup.SetSaturationColors(
                    nColorChoice, 
                    nLowColorArgb,
                    nHighColorArgb, 
                    false, /*bool check_sat_overflow*/
                    bManualColor, /*bool max_fixed*/
                    bManualColor /*bool affected_by_temp_range */);

                if (irResult != 0)
				{
					IRAccessLibException.ThrowUnexpected(SourceFile, 290);
				}

				_palette.Invalidate();
			}
			else
			{
				//Saturation colors set already, set new color as the max. saturation color 

				Color oldLowColor = Color.Empty;
				Color oldHighColor = Color.Empty;
					
				GetHighTempSaturationColor(out oldHighColor);
				GetLowTempSaturationColor(out oldLowColor);

				//If no change, just return,
				if (highSaturationColor == oldHighColor)
				{
					GC.KeepAlive(this);
					return; //nothing changed
				}

				//Set the new color as the max.
				PaletteSaturationColorChoice nColorChoice;
				uint nLowColorArgb;
				uint nHighColorArgb;
				nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_MANUAL;
				nLowColorArgb = 0;
				nHighColorArgb = unchecked((uint)highSaturationColor.ToArgb());

                // Every change made while saturation is active is written as manual with max_fixed
                // true. The low ARGB is 0.
                irResult = _palScaleSetup.SetSaturationColors(
                    nColorChoice, 
                    nLowColorArgb,
                    nHighColorArgb, 
                    false, /*bool check_sat_overflow*/
                    true, /*bool max_fixed*/
                    true /*bool affected_by_temp_range */);

                if (irResult != 0)
				{
					IRAccessLibException.ThrowUnexpected(SourceFile, 315);
				}

				_palette.Invalidate();
			}

			GC.KeepAlive(this); // in case that SET or GET was the actual final use
		}


		/// <summary>
		/// Sets both colors in one write, whether or not saturation was already active. A preset
		/// kind is chosen only when both colors match it. A mixed pair, such as the standard low
		/// color with red, falls to manual with both ARGBs.
		/// </summary>
		public virtual void SetSaturationColors(Color lowSaturationColor, Color highSaturationColor)
		{
			if (lowSaturationColor.IsEmpty)
			{
				throw new System.ArgumentException("Empty/Invalid low temperature saturation color");
			}

			if (highSaturationColor.IsEmpty)
			{
				throw new System.ArgumentException("Empty/Invalid high temperature saturation color");
			}

			PaletteSaturationColorChoice nColorChoice;
			uint nLowColorArgb;
			uint nHighColorArgb;
			bool bManualColor = false;

			Color colorStdMin = Color.FromArgb(unchecked((int)_palScaleSetup.GetStdMinSaturationColor(true)));
			Color colorStdMax = Color.FromArgb(unchecked((int)_palScaleSetup.GetStdMaxSaturationColor(true)));

			// standard?
			if (colorStdMin == lowSaturationColor && colorStdMax == highSaturationColor)
			{
				nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD;
				nLowColorArgb = 0;
				nHighColorArgb = 0;
			}
			else
			{
				if (lowSaturationColor == Color.Blue && highSaturationColor == Color.Red)
				{
					nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLUE_RED;
					nLowColorArgb = unchecked(0);
					nHighColorArgb = unchecked(0);
				}
				else
				{
					if (lowSaturationColor == Color.Black && highSaturationColor == Color.White)
					{
						nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLACK_WHITE;
						nLowColorArgb = 0;
						nHighColorArgb = 0;
					}
					else
					{
						nColorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_MANUAL;
						nLowColorArgb = unchecked((uint)lowSaturationColor.ToArgb());
						nHighColorArgb = unchecked((uint)highSaturationColor.ToArgb());
						bManualColor = true;
					}
				}
			}

			// Only a manual choice sets check_sat_overflow and affected_by_temp_range. max_fixed
			// is always false here.
			int irResult = _palScaleSetup.SetSaturationColors(
				nColorChoice, 
				nLowColorArgb,
				nHighColorArgb, 
				bManualColor, /*bool check_sat_overflow*/
				false, /*bool max_fixed*/
				bManualColor /*bool affected_by_temp_range */);
			if (irResult != 0)
			{
				IRAccessLibException.ThrowUnexpected(SourceFile, 215);
			}

			_palette.Invalidate();

			GC.KeepAlive(this);
		}


		public virtual void SelectStdSaturationColors()
		{
			int irResult;

			// When the choice is already standard, nothing is written and the palette is not
			// invalidated.
			if (_palScaleSetup.GetSaturationColorChoice() != PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD)
			{
				// Set standard for min/max saturation
				irResult = _palScaleSetup.SetSaturationColors(
					PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD, 
					0,
					0, 
					false, /*bool check_sat_overflow*/
					false, /*bool max_fixed*/
					false /*bool affected_by_temp_range */);
				if (irResult != 0)
				{
					IRAccessLibException.ThrowUnexpected(SourceFile, 333);
				}

				_palette.Invalidate();
			}

			GC.KeepAlive(this); // in case that SET or GET was the actual final use
		}


		public virtual bool AreSaturationColorsInUse
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Any choice other than NONE counts as in use, including manual.
				var result = _palScaleSetup.GetSaturationColorChoice() != PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_NONE;

				GC.KeepAlive(this);

				return result;
			}
		}


		public virtual bool AreStdSaturationColorsInUse
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				var result = (_palScaleSetup.GetSaturationColorChoice() == PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD);

				GC.KeepAlive(this);

				return result;
			}
		}


		public virtual void EnableSaturationColors([MarshalAs(UnmanagedType.U1)] bool enable)
		{
			int irResult;

			// Enabling does something only when the current choice is NONE. It rebuilds a choice
			// from the min/max colors the setup still holds, so colors stored when saturation was
			// disabled come back.
			if (enable)
			{
				if (_palScaleSetup.GetSaturationColorChoice() == PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_NONE)
				{
					Color lowColor = Color.FromArgb(unchecked((int)_palScaleSetup.GetMinSaturationColor(true)));
                    Color highColor = Color.FromArgb(unchecked((int)_palScaleSetup.GetMaxSaturationColor(true)));

					Color stdMinColor = Color.FromArgb(unchecked((int)_palScaleSetup.GetStdMinSaturationColor(true)));
					Color stdMaxColor = Color.FromArgb(unchecked((int)_palScaleSetup.GetStdMaxSaturationColor(true)));

					// Check if custom colors equal to standard colors. If not,
					// restore old custom colors
					if (lowColor == stdMinColor && highColor == stdMaxColor)
					{
						irResult = _palScaleSetup.SetSaturationColors(
							PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD, 
							0, 
							0, 
							false, /*bool check_sat_overflow*/
							false, /*bool max_fixed*/
							false /*bool affected_by_temp_range */);
					}
					else
					{
						// Starts as manual with both stored ARGBs and all three flags true. The
						// checks below switch to a preset kind with zero ARGBs and flags off.
						var colorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_MANUAL;
						var lowColorArgb = unchecked((uint)lowColor.ToArgb());
                        var highColorArgb = unchecked((uint)highColor.ToArgb());
						bool manualColor = true;

						if (lowColor == Color.Blue &&
							highColor == Color.Red)
						{
							colorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLUE_RED;
							lowColorArgb = 0;
							highColorArgb = 0;
							manualColor = false;
						}
						else
						{
							if (lowColor == Color.Black &&
								highColor == Color.White)
							{
								colorChoice = PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLACK_WHITE;
								lowColorArgb = 0;
								highColorArgb = 0;
								manualColor = false;
							}
						}
						irResult = _palScaleSetup.SetSaturationColors(
							colorChoice, 
							lowColorArgb, 
							highColorArgb, 
							manualColor, /*bool check_sat_overflow*/
							manualColor, /*bool max_fixed*/
							manualColor /*bool affected_by_temp_range */);
					}
			
					if (irResult != 0)
					{
						IRAccessLibException.ThrowUnexpected(SourceFile, 408);
					}

					_palette.Invalidate();
				}
			}
			else
			{
				// Disabling first stores the current colors as manual and only then switches to
				// NONE. The getters return Empty once the choice is NONE, so reading them must
				// come first. Reversing the two writes would lose the colors that enabling later
				// restores.
				if (_palScaleSetup.GetSaturationColorChoice() != PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_NONE)
				{
					// Save orig low/high sat colors / temp levels
					Color tOrigMinColor;
					Color tOrigMaxColor;

					GetLowTempSaturationColor(out tOrigMinColor);
					GetHighTempSaturationColor(out tOrigMaxColor);

					irResult = _palScaleSetup.SetSaturationColors(
						PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_MANUAL, 
						unchecked((uint)tOrigMinColor.ToArgb()), 
						unchecked((uint)tOrigMaxColor.ToArgb()), 
						true, /*bool check_sat_overflow*/
						true, /*bool max_fixed*/
						true /*bool affected_by_temp_range */);
					if (irResult != 0)
					{
						IRAccessLibException.ThrowUnexpected(SourceFile, 430);
					}

					irResult = _palScaleSetup.SetSaturationColors(
						PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_NONE, 
						0, 
						0, 
						false, /*bool check_sat_overflow*/
						false, /*bool max_fixed*/
						false /*bool affected_by_temp_range */);
					if (irResult != 0)
					{
						IRAccessLibException.ThrowUnexpected(SourceFile, 442);
					}

					_palette.Invalidate();
				}
			}

			GC.KeepAlive(this); // in case that SET or GET was the actual final use
		}


		public virtual bool UltraContrastMode
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Read fresh from the setup's palette data on each access, so no value is cached
				// here.
				var result = _palScaleSetup.GetIRPaletteData().ReadUltraContrastModeField();

				GC.KeepAlive(this);

				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// The setter compares through the getter and writes and invalidates only on a real
				// change.
				if (this.UltraContrastMode != value)
				{
					_palScaleSetup.GetIRPaletteData().WriteUltraContrastModeField(value);

					_palette.Invalidate();
				}

				GC.KeepAlive(this);
			}
		}

		public virtual bool IsUltraContrastModeSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				var result = _palScaleSetup.GetIRPaletteData().ReadUltraContrastModeSupported();

				GC.KeepAlive(this);

				return result;
			}
		}

		/// <summary>
		/// Always reports false. Nothing is read from the setup.
		/// </summary>
		public virtual bool IsUltraContrastModeRequired
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
                return false;
			}
		}


		public virtual bool AutoscaleMode
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				var result = _palScaleSetup.GetIRPaletteData().ReadAutoScaleModeField();

				GC.KeepAlive(this);

				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// Same change-only write and Invalidate as UltraContrastMode.
				if (this.AutoscaleMode != value)
				{
					_palScaleSetup.GetIRPaletteData().WriteAutoScaleModeField(value);

					_palette.Invalidate();
				}

				GC.KeepAlive(this);
			}
		}


		/// <summary>
		/// The getter always returns automatic, and the setter discards the assigned value.
		/// </summary>
		public virtual PALETTE_MODE_TYPE PaletteScalingMode
		{
			get
			{
				return PALETTE_MODE_TYPE.PALETTE_SCALE_AUTOMATIC;
			}

			set
			{
			}
		}


		#endregion IRPaletteSettings2 Implementation


		#region Events.

		/// <summary>
		/// Multicast delegate that the event accessors rebuild with Delegate.Combine and
		/// Delegate.Remove.
		/// </summary>
		private PropertyChangedEventHandler _handlers;

		public virtual event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				_handlers = (PropertyChangedEventHandler)Delegate.Combine(_handlers, value);

				GC.KeepAlive(this);
			}

			remove
			{
				_handlers = (PropertyChangedEventHandler)Delegate.Remove(_handlers, value);

				GC.KeepAlive(this);
			}
		}


		/// <summary>
		/// Raises the event to every subscriber with the given sender and arguments, and does
		/// nothing when there are none.
		/// </summary>
		protected virtual void raise_PropertyChanged(object o, PropertyChangedEventArgs args)
		{
			if (_handlers != null)
			{
				_handlers(o, args);
			}

			GC.KeepAlive(this);
		}

		#endregion Events.
	}
}
