using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IRData;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
	// Note:  This class replaces and implements "Type 1" IS2 image file properties functinality.

	internal abstract partial class NemesisImageInfoRoot : IS2DataProxy, IIRImageInfoV1
	{
		// Common constructor.
		protected NemesisImageInfoRoot(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle imageInfoData) : base(dataHost, tiDeviceFamily, imageInfoData)
		{
		}

		// INTERNAL HELPERS:

		/// <summary>
		/// Gets the data member for Type 1 images/IS2 stream: version 1.1
		/// </summary>
		/// <returns>A pointer to data or null if failed.</returns>
		protected unsafe THERMAL_IMAGE_INFO_DATA_V1_1* GetDataPtr_V1_1()
		{
			// Return null if object data does not exist or is invalid
			if(GetIS2DataEmbeddedSize() != sizeof(THERMAL_IMAGE_INFO_DATA_V1_1))
				return null;
			// The V1_1 layout is used only when the embedded size matches it exactly. A shorter
			// V1_0 block would otherwise be read past its end.
			return (THERMAL_IMAGE_INFO_DATA_V1_1*) GetIS2DataPtr();
		}

		/// <summary>Extracts an IR Lens string from the header data.</summary>
		/// <param name="primaryIRLensStringOffset">Local byte offset of the IR Lens string for a Gladiator.</param>
		/// <param name="addOnIRLensStringOffset">Local byte offset of the IR Lens string for a Josephine</param>
		/// <returns>The IR lens string.</returns>
		protected unsafe string ExtractIRLensString(int primaryIRLensStringOffset, int addOnIRLensStringOffset)
		{
			// Only bother if the data is valid and version is correct
			string lensString;
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = GetDataPtr_V1_0();
			// Lens strings are read only when IRLensCode is 4. Every other code, including a
			// missing header, gives an empty string and never null.
			if(thermalImageInfoDataV1_0 != null && thermalImageInfoDataV1_0->IRLensCode == 4)
			{
				// Which lens string to use?
				if(thermalImageInfoDataV1_0->AddOnIRLensCode == 0)
				{
					// Extract string (at which offset?)
					lensString = ExtractFixedLengthUnicodeString(GetIS2DataPtr(), primaryIRLensStringOffset, 32);

					// Handle potential null
					if(lensString == null)
						lensString = string.Empty;
					// This keeps the object, and the memory block it owns, alive until the
					// raw-pointer read has finished.
					GC.KeepAlive(this);
					return lensString;
				}
				else
				{
					// Extract string (at whic offset?)
					lensString = ExtractFixedLengthUnicodeString(GetIS2DataPtr(), addOnIRLensStringOffset, 32);

					// Handle potential null
					if(lensString == null)
						lensString = string.Empty;
					GC.KeepAlive(this);
					return lensString;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Does the image have an associated control image.
		/// </summary>
		/// <returns>True if the image has an associated control image,
		/// false otherwise.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		protected bool HasAssociatedControlImage()
		{
			// Just to note - the current plan is to set the data for this only if a PIP image is taken
			return (0 != GetVLDataWidth() && 0 != GetVLDataHeight());
		}

		/// <summary>
		/// Gets number of center point pixels to average.
		/// </summary>
		/// <returns>Returns the number of center point pixels to average.</returns>
		protected unsafe uint GetNumCenterPointPixels() { return (uint) (this.GetDataPtr_V1_0() != null ? this.GetDataPtr_V1_0()->CenterPointNumPix : 0); }

		/// <summary>
		/// Gets first (lowest value) center point pixel index.
		/// </summary>
		/// <returns>Returns the first (lowest value) center point pixel index.</returns>
		protected unsafe uint GetFirstCenterPointPixelIndex() { return (uint) (this.GetDataPtr_V1_0() != null ? this.GetDataPtr_V1_0()->CenterPointLowerLeftIndex : 0); }

		// INTERFACE IMPLEMENTATIONS:

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsInitialized() { return true; }

		/// <summary>
		/// Gets image emissivity value.
		/// </summary>
		/// <returns>Returns emissivity value in the range of [0.02, 1.00].</returns>
		public virtual unsafe float GetEmissivity() { return (this.GetDataPtr_V1_0() != null ? this.GetDataPtr_V1_0()->Emissivity : 0); }

		/// <summary>
		/// Sets image emissivity value.
		/// </summary>
		/// <param name="em">Emissivity value in the range of [0.02, 1.00].</param>
		/// <returns>Success <c>S_OK</c> or one of <c>IRTEMP_E_</c> codes.</returns>
		public virtual unsafe int SetEmissivity(float em)
		{
			// Initial validation
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			// 5023 is the code used throughout for a missing or wrong-sized header.
			if(thermalImageInfoDataV1_0 == null)
				return 5023;
			// The value is normalized on a copy, and the header is written only if normalization
			// returns 0, so a rejected value leaves the old emissivity in place.
			float normalizedEmissivity = em;
			int res = TempHelpers.NormalizeEmissivity(ref normalizedEmissivity);
			if(res != 0)
			{
				GC.KeepAlive(this);
				return res;
			}

			// Store in Object Data
			thermalImageInfoDataV1_0->Emissivity = normalizedEmissivity;
			return 0;
		}

		/// <summary>
		/// Gets image background temperature.
		/// </summary>
		/// <returns>Returns the value of background temperature in Celsius.</returns>
		public virtual unsafe float GetBgTempC() { return (this.GetDataPtr_V1_0() != null ? this.GetDataPtr_V1_0()->BackgroundTempC : 0); }

		/// <summary>
		/// Sets image background temperature.
		/// </summary>
		/// <param name="bgTempC">The value of background temperature to set in Celsius.</param>
		/// <returns>Success S_OK or one of IRTEMP_E_ codes.</returns>
		public virtual unsafe int SetBgTempC(float bgTempC)
		{
			// Initial validation
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return 5023;
			// The temperature is checked in Celsius before it is stored. A rejected value returns
			// 87 and leaves the header unchanged.
			if(!TempHelpers.IsValidTemp(false, bgTempC, TemperatureUnit.Celsius))
			{
				GC.KeepAlive(this);
				return 87;
			}
			
			// Store in Object Data
			thermalImageInfoDataV1_0->BackgroundTempC = bgTempC;
			return 0;
		}

		/// <summary>
		/// Gets the temperature units used for temperature display/reporting.
		/// </summary>
		/// <returns>Temperature units code TU_C or TU_F.</returns>
		public virtual unsafe TemperatureUnit GetDisplayTemperatureUnits()
		{
			int dispFlags = this.GetDataPtr_V1_0() != null ? this.GetDataPtr_V1_0()->DispFlags : 0;
			// Bits 20..22 of DispFlags hold the unit code. A missing header reads as 0 and is cast
			// the same way, not reported as an error.
			return (TemperatureUnit) (dispFlags >> 20 & 7);
		}

		/// <summary>
		/// Sets the temperature units to be used for temperature display/reporting.
		/// </summary>
		/// <param name="dispTU">Temperature units code TU_C or TU_F.</param>
		/// <returns>Success <c>S_OK</c> or one of <c>IRTEMP_E_</c> codes.</returns>
		public virtual unsafe int SetDisplayTemperatureUnits(TemperatureUnit dispTU)
		{
			// Initial validation
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return 5023;
			// Kelvin is accepted here as well as Celsius and Fahrenheit. Any other unit returns 87
			// before the flags are touched.
			if(!(dispTU == TemperatureUnit.Celsius || dispTU == TemperatureUnit.Fahrenheit || dispTU == TemperatureUnit.Kelvin))
			{
				GC.KeepAlive(this);
				return 87;
			}
			// Units occupy bits 20..22 of DispFlags; 7340032 is 0x700000, so the mask clears only
			// those three bits and keeps the other flags. Example: Fahrenheit with value 2 stores
			// 0x200000 after clearing the old units.
			thermalImageInfoDataV1_0->DispFlags = (((int) dispTU & 7) << 20) | thermalImageInfoDataV1_0->DispFlags & ~7340032;
			return 0;
		}

		/// <summary>
		/// Gets a flag whether to show radiometric annotations.
		/// </summary>
		/// <returns>Returns true if to show radiometric annotations.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool GetShowRadiometricAnnotations()
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return false;
			// Bit 19 of DispFlags is the radiometric-annotation flag.
			return (thermalImageInfoDataV1_0->DispFlags >> 19 & 1) != 0;
		}

		/// <summary>
		/// Sets a flag whether to show radiometric annotations.
		/// </summary>
		public virtual unsafe void SetShowRadiometricAnnotations([MarshalAs(UnmanagedType.U1)] bool showRA)
		{
			// Each set call reads the header pointer again. A missing header makes the setter a
			// silent no-op with no error code.
			if(this.GetDataPtr_V1_0() == null)
				return;
			int dispFlags = this.GetDataPtr_V1_0()->DispFlags;
			// -524289 clears only bit 19.
			this.GetDataPtr_V1_0()->DispFlags = (!showRA ? 0 : 1) << 19 | dispFlags & -524289;
		}

		/// <summary>
		/// Gets value indicating the zoom factor.
		/// </summary>
		/// <returns>Returns the zoom factor in the range of [1, 4] times.</returns>
		public virtual unsafe byte GetZoomFactor() { return this.GetDataPtr_V1_0() != null ? (byte) this.GetDataPtr_V1_0()->ZoomFactor : (byte) 0; }
		
		/// <summary>
		/// Sets value indicating the zoom factor.
		/// </summary>
		/// <param name="zoomFactor">The zoom factor in the range of [1, 4] times.</param>
		/// <returns>Success S_OK or one of IRTEMP_E_ codes.</returns>
		public virtual unsafe int SetZoomFactor(byte zoomFactor)
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return 5023;
			// The zoom factor is stored without a range check.
			thermalImageInfoDataV1_0->ZoomFactor = zoomFactor;
			return 0;
		}

		/// <summary>Gets the center point width.</summary>
		/// <returns>Returns the center point width: [1, 9].</returns>
		public virtual byte GetCenterPointWidth() { return 1; }

		/// <summary>Sets the value indicating the center point width.</summary>
		/// <param name="cpWidth">The center point width: [1, 9].</param>
		/// <returns><c>S_OK</c> or one of <c>IRTEMP_E_</c> codes.</returns>
		public virtual int SetCenterPointWidth(byte cpWidth) { return 50; }

		/// <summary>Gets a flag whether to show center point.</summary>
		/// <returns>Returns true if to show center point.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool GetShowCenterpoint()
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return false;
			// Bit 17 is the show-center-point flag.
			return (thermalImageInfoDataV1_0->DispFlags >> 17 & 1) != 0;
		}

		/// <summary>Sets a flag whether to show center point.</summary>
		public virtual unsafe void SetShowCenterpoint([MarshalAs(UnmanagedType.U1)] bool showCP)
		{
			if(this.GetDataPtr_V1_0() == null)
				return;
			int dispFlags = this.GetDataPtr_V1_0()->DispFlags;
			// -131073 clears only bit 17.
			this.GetDataPtr_V1_0()->DispFlags = (!showCP ? 0 : 1) << 17 | dispFlags & -131073;
		}

		/// <summary>Gets a flag whether to show center box.</summary>
		/// <returns>Returns true if to show center box.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool GetShowCenterbox()
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return false;
			uint dispFlags = (uint) thermalImageInfoDataV1_0->DispFlags;
			// Bit 18 (262144) is the show-center-box flag. When it is clear, bit 0 of the center
			// box control flags can still request the box, so that bit is checked next.
			if(0U == (dispFlags & 262144U))
			{
				// Check if not defaulted
				uint centerBoxFlags = this.GetCenterBoxFlags();
				if(0U != (centerBoxFlags & 1U))
				{
					// Steal bits from here.
					this.SetShowCenterbox(true);
					// 4294967294 is every bit except bit 0. Clearing only bit 0 means the move
					// happens once and the other control flags survive.
					this.SetCenterBoxFlags(centerBoxFlags & 4294967294U);
					// The local copy is updated as well, because dispFlags was read before
					// SetShowCenterbox wrote to the header.
					dispFlags |= 262144U;
				}
			}
			return (dispFlags >> 18 & 1U) != 0U;
		}

		/// <summary>Sets a flag whether to show center box.</summary>
		public virtual unsafe void SetShowCenterbox([MarshalAs(UnmanagedType.U1)] bool showCB)
		{
			if(this.GetDataPtr_V1_0() == null)
				return;
			int dispFlags = this.GetDataPtr_V1_0()->DispFlags;
			// -262145 clears only bit 18, the center-box flag.
			this.GetDataPtr_V1_0()->DispFlags = (!showCB ? 0 : 1) << 18 | dispFlags & -262145;
		}
		
		/// <summary>Gets pixel index of hot point.</summary>
		/// <returns>Returns index of hot point.</returns>
		public virtual unsafe int GetHotpointPixelIndex() { return this.GetDataPtr_V1_0() != null ? this.GetDataPtr_V1_0()->HotSpotIndex : -1; }

		/// <summary>Gets a flag whether to show hot point.</summary>
		/// <returns>Returns true if to show hot point.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool GetShowHotpoint()
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return false;
			// Bit 16 is the show-hot-point flag.
			return (thermalImageInfoDataV1_0->DispFlags >> 16 & 1) != 0;
		}

		/// <summary>Sets a flag whether to show hot point.</summary>
		public virtual unsafe void SetShowHotpoint([MarshalAs(UnmanagedType.U1)] bool showHot)
		{
			if(this.GetDataPtr_V1_0() == null)
				return;
			int dispFlags = this.GetDataPtr_V1_0()->DispFlags;
			// -65537 clears only bit 16.
			this.GetDataPtr_V1_0()->DispFlags = (!showHot ? 0 : 1) << 16 | dispFlags & -65537;
		}

		/// <summary>Gets pixel index of cold point.</summary>
		/// <returns>Returns index of cold point.</returns>
		public virtual unsafe int GetColdpointPixelIndex() { return this.GetDataPtr_V1_0() != null ? this.GetDataPtr_V1_0()->ColdSpotIndex : -1; }

		/// <summary>Gets a flag whether to show cold point.</summary>
		/// <returns>Returns true if to show cold point.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool GetShowColdpoint()
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return false;
			// Bit 15 is the show-cold-point flag.
			return (thermalImageInfoDataV1_0->DispFlags >> 15 & 1) != 0;
		}

		/// <summary>Sets a flag whether to show cold point.</summary>
		public virtual unsafe void SetShowColdpoint([MarshalAs(UnmanagedType.U1)] bool showCold)
		{
			if(this.GetDataPtr_V1_0() == null)
				return;
			int dispFlags = this.GetDataPtr_V1_0()->DispFlags;
			// -32769 clears only bit 15.
			this.GetDataPtr_V1_0()->DispFlags = (!showCold ? 0 : 1) << 15 | dispFlags & -32769;
		}

		/// <summary>
		/// Determines whether the specified PIP mode is supported.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the specified PIP mode is supported; otherwise, <c>false</c>.
		/// </returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsPIPModeSupported() { return this.HasAssociatedControlImage() && this.GetAddOnIRLensType() != ADDON_IRLENS_TYPE.ADDON_IRLENS_FIXED; }

		/// <summary>
		/// Determines whether the specified PIP mode is required.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the specified PIP mode is required; otherwise, <c>false</c>.
		/// </returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsPIPModeRequired() { return false; }

		/// <summary>
		/// Determines whether the specified FS mode is required.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the specified FS mode is required; otherwise, <c>false</c>.
		/// </returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsFSModeRequired() { return false; }
		
		/// <summary>
		/// Determines whether the blending level adjustment is supported.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the blending level adjustment is supported; otherwise, <c>false</c>.
		/// </returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsBlendingLevelAdjustmentSupported() { return this.HasAssociatedControlImage() && this.GetAddOnIRLensType() != ADDON_IRLENS_TYPE.ADDON_IRLENS_FIXED; }

		/// <summary>
		/// Determines whether the temp alarms are supported.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the temp alarms are supported; otherwise, <c>false</c>.
		/// </returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsTempAlarmsSupported() { return this.HasAssociatedControlImage() && this.GetAddOnIRLensType() != ADDON_IRLENS_TYPE.ADDON_IRLENS_FIXED; }

		/// <summary>Gets the IR data width.</summary>
		/// <returns>Returns IR  data width.</returns>
		public virtual ushort GetIRDataWidth() { return 320; }

		/// <summary>Gets the IR data height.</summary>
		/// <returns>Returns IR data height.</returns>
		public virtual ushort GetIRDataHeight() { return 240; }

		/// <summary>Gets the VL data width.</summary>
		/// <returns>Returns visible light data channel width.</returns>
		public virtual unsafe ushort GetVLDataWidth() { return this.GetDataPtr_V1_0() != null ? (ushort) this.GetDataPtr_V1_0()->VLWidth : (ushort) 0; }

		/// <summary>Gets the VL data height.</summary>
		/// <returns>Returns visible light data channel height.</returns>
		public virtual unsafe ushort GetVLDataHeight() { return this.GetDataPtr_V1_0() != null ? (ushort) this.GetDataPtr_V1_0()->VLHeight : (ushort) 0; }

		/// <summary>
		/// Returns the time that this image was acquired as a Windows FILETIME.  See the IRControl ImageInfo documentation for additional information.
		/// </summary>
		/// <returns>A long value expressing a Windows FILETIME.</returns>
		public virtual unsafe long GetImageTimestampInWindowsFormat()
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 != null)
			{
				long imageTimestamp = thermalImageInfoDataV1_0->ImageTimestamp;
				// A negative stored timestamp is treated as unset, and -1 is returned.
				if(imageTimestamp >= 0L)
				{
					long windowsFileTime = Module1.ToWindowsFileTime(imageTimestamp);
					GC.KeepAlive(this);
					return windowsFileTime;
				}
			}
			// -1 is returned both when there is no header and when the stored timestamp is
			// negative.
			return -1L;
		}

		/// <summary>
		/// Returns camera IR lens type for the selected IR lens.  The lens may be a primary IR lens, or an add-on IR lens
		/// depending on the camera's lens configuration and the IR lens selected for recording this image.
		/// </summary>
		/// <returns>The <see cref="E:IRLENS_TYPE"/> value for the selected IR lens.</returns>
		public virtual unsafe IRLENS_TYPE GetIRLensType() { return this.GetDataPtr_V1_0() != null ? (IRLENS_TYPE) this.GetDataPtr_V1_0()->IRLensCode : (IRLENS_TYPE) (-1); }

		/// <summary>
		/// Returns the camera add-on IR lens type when an add-on IR lens was selected to record this image.
		/// </summary>
		/// <returns>The <see cref="E:ADDON_IRLENS_TYPE"/> for the currently selected add-on IR lens.</returns>
		public virtual unsafe ADDON_IRLENS_TYPE GetAddOnIRLensType() { return this.GetDataPtr_V1_0() != null ? (ADDON_IRLENS_TYPE) this.GetDataPtr_V1_0()->AddOnIRLensCode : ADDON_IRLENS_TYPE.ADDON_IRLENS_NOVALUE; }

		/// <summary>Returns the 6 bit Language Code for this file.</summary>
		/// <returns>A 6 bit Language Code for this file, or 0 if unknown.</returns>
		public virtual unsafe int GetLanguageCode() { return this.GetDataPtr_V1_0() != null ? this.GetDataPtr_V1_0()->DispFlags >> 8 & 63 : 0; }

		/// <summary>
		/// Gets the current transmission correction coefficient for a camera using an external infrared window for thermography.
		/// </summary>
		/// <returns>The transmission correction factor, or NaN if an error occurred.</returns>
		public virtual unsafe float GetTransmissionCorrectionCoefficient() { return this.GetDataPtr_V1_0() != null ? this.GetDataPtr_V1_0()->TransmissionCorrection : float.NaN; }

		/// <summary>
		/// Sets a transmission correction coefficient value.
		/// </summary>
		/// <param name="transmissionCoeff">The transmission coefficient value.</param>
		/// <returns>Result code defined in IRErrors.h.</returns>
		public virtual unsafe int SetTransmissionCorrectionCoefficient(float transmissionCoeff)
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return 5023;
			// The coefficient is stored without any range check.
			thermalImageInfoDataV1_0->TransmissionCorrection = transmissionCoeff;
			return 0;
		}

		/// <summary>
		/// Gets PIP mode.
		/// </summary>
		/// <returns>The PIP mode.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool GetPIPMode()
		{
			// Without PIP support this reports false even when bit 14 is set. GetPIPModeFlag
			// returns the raw bit.
			if(this.GetDataPtr_V1_0() != null && this.IsPIPModeSupported())
			{
				uint dispFlags = (uint) this.GetDataPtr_V1_0()->DispFlags;
				return (dispFlags >> 14 & 1U) != 0U;
			}
			return false;
		}

		/// <summary>
		/// Sets PIP mode.
		/// </summary>
		/// <param name="pipMode">The PIP mode.</param>
		/// <returns></returns>
		public virtual unsafe int SetPIPMode([MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			// Object exists?
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return 5023;

			// PIP supported?
			bool pipUnsupported = !this.IsPIPModeSupported();
			// Asking to turn PIP off when it is unsupported, or asking for the state it already
			// has, succeeds without a write. This keeps an unsupported image from failing a
			// harmless request.
			if(pipUnsupported && !pipMode || this.GetPIPMode() == pipMode)
				return 0;

			// When PIP is not supported it can only be turned off
			if(pipUnsupported)
				return 50;

			// Commit data to memory
			int dispFlags = thermalImageInfoDataV1_0->DispFlags;
			// Bit 14 is the PIP flag, and -16385 clears only that bit.
			thermalImageInfoDataV1_0->DispFlags = (!pipMode ? 0 : 1) << 14 | dispFlags & -16385;
			return 0;
		}

		/// <summary>
		/// Gets PIP mode flag.
		/// </summary>
		/// <returns>PIP mode flag.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool GetPIPModeFlag()
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return false;
			// This is the raw bit 14, read without checking whether PIP is supported.
			return (thermalImageInfoDataV1_0->DispFlags >> 14 & 1) != 0;
		}

		/// <summary>Obtains the level at which the infrared and visible light images are blended.</summary>
		/// <returns>The alpha blending level.</returns>
		public virtual unsafe byte GetAlphaLevel()
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			// The blending level is the low byte of DispFlags. If there is no header or blending
			// is not supported, 255 is returned, the fully visible-light end of the range.
			return thermalImageInfoDataV1_0 != null && this.IsBlendingLevelAdjustmentSupported() ? (byte) thermalImageInfoDataV1_0->DispFlags : byte.MaxValue;
		}

		/// <summary>Set the data channel blending level. The lowest value (0) is infrared
		/// and the highest value (255) is visible light.</summary>
		/// <param name="alphaLevel">The alpha blending level in the range [0..255].</param>
		/// <returns>If successful, the new alpha blending level.</returns>
		public virtual unsafe byte SetAlphaLevel(byte alphaLevel)
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 != null && this.IsBlendingLevelAdjustmentSupported())
			{
				// -256 clears the low byte only, so the upper display flags are kept when
				// alphaLevel is written.
				thermalImageInfoDataV1_0->DispFlags = thermalImageInfoDataV1_0->DispFlags & -256 | alphaLevel;
				return alphaLevel;
			}
			// Failure returns 255, the same as the maximum valid level, so callers cannot tell a
			// failed set from a set to 255 by the return value.
			return byte.MaxValue;
		}

		// Gets the ASCII string containing a description of the IR lens, or null if an error occured.
		/// <summary>
		/// Gets the ASCII string describing the IR lens (<see cref="T:Selmetra.Thermography.IRData.E:IRLENS_TYPE"/> or 
		/// while Type 1 images also the <see cref="T:Selmetra.Thermography.IRData.E:ADDON_IRLENS_TYPE"/>) used
		/// to record this image.
		/// </summary>
		/// <returns>The description string or null if an error occured.</returns>
		public virtual string GetIRLensDescription() { return this.ExtractIRLensString(100, 228); }

		/// <summary>
		/// Gets an ASCII string containing the serial number of the IR lens (<see cref="T:Selmetra.Thermography.IRData.E:IRLENS_TYPE"/> or 
		/// while Type 1 images also the <see cref="T:Selmetra.Thermography.IRData.E:ADDON_IRLENS_TYPE"/>) used
		/// to record this image, or null if an error occured.
		/// </summary>
		/// <returns>The serial number string or null if an error occured.</returns>
		public virtual string GetIRLensSerialNumber() { return this.ExtractIRLensString(164, 292); }

		/// <summary>
		/// Populates image info/PData properties to the IS2 Loader.
		/// </summary>
		/// <param name="loader">The IS2 Loader to populate properties to.</param>
		/// <param name="imageInfo">IR v1 image info to retrieve properties from.</param>
		/// <param name="cameraAvailablePData">IR v1 camera available information to retrieve properties from.</param>
		/// <param name="centerboxData">IR v2 Gladiator centerbox data to retrieve properties from.</param>
		/// <param name="initialPropertiesMigration">Whether this is an initial migration of legacy Type-1 properties.</param>
		/// <returns>If successful, returns 0. Otherwise, if stream property retrieval fails, returns 5041; if image info or PData is null, returns 8; if an unknown error occurs, returns 1.</returns>
		public virtual int PopulatePropertiesTo(IS2Loader loader, IIRImageInfo imageInfo, ICameraAvailableIRData cameraAvailablePData, IGladiatorCenterbox centerboxData, [MarshalAs(UnmanagedType.U1)] bool initialPropertiesMigration)
		{
			return IIRImageInfoV1Helpers.PopulatePropertiesTo(loader, this, imageInfo, cameraAvailablePData, centerboxData, initialPropertiesMigration);
		}

		/// <summary>
		/// Populates the data of image info/PData from IS2 Loader.
		/// </summary>
		/// <param name="loader">The IS2 Loader to take data from.</param>
		/// <param name="imageInfo">Pointer to IIRImageInfo to populate properties to. Caller keeps the pointer.</param>
		/// <param name="cameraAvailablePData">Pointer to ICameraAvailableIRData to populate properties to. Caller keeps the pointer.</param>
		/// <param name="centerboxData">Pointer to IGladiatorCenterbox to populate properties to. Caller keeps the pointer.</param>
		/// <returns>If successful, returns 0. Otherwise, if stream property retrieval fails, returns 5041; if image info or PData is null, returns 8; if an unknown error occurs, returns 1.</returns>
		public virtual int PopulatePropertiesFrom(IS2Loader loader, IIRImageInfo imageInfo, ICameraAvailableIRData cameraAvailablePData, IGladiatorCenterbox centerboxData) { return IIRImageInfoV1Helpers.PopulatePropertiesFrom(loader, imageInfo, this, cameraAvailablePData, centerboxData); }

		/// <summary>Gets minimum Gladiator CenterBox width.</summary>
		/// <returns>Minimum Gladiator CenterBox width.</returns>
		public virtual unsafe uint GetMinimumCenterBoxWidth()
		{
			// Supported?
			THERMAL_IMAGE_INFO_DATA_V1_1* thermalImageInfoDataV11;
			// The extended fields exist only when the embedded size matches the V1_1 struct
			// exactly. Otherwise the fallback is half the IR width, 160 for 320.
			if(this.GetIS2DataEmbeddedSize() != sizeof(THERMAL_IMAGE_INFO_DATA_V1_1) || null == (thermalImageInfoDataV11 = (THERMAL_IMAGE_INFO_DATA_V1_1*) this.GetIS2DataPtr()))
				return (uint) this.GetIRDataWidth() >> 1;

			// Return value
			return thermalImageInfoDataV11->MinCenterBoxWidth_UI16;
		}

		/// <summary>Gets minimum Gladiator CenterBox height.</summary>
		/// <returns>Minimum Gladiator CenterBox height.</returns>
		public virtual unsafe uint GetMinimumCenterBoxHeight()
		{
			// Supported?
			THERMAL_IMAGE_INFO_DATA_V1_1* thermalImageInfoDataV11;
			// The height is the low 16 bits of the packed dimensions. Without V1_1 data the
			// fallback is half the IR height, 120 for 240.
			if(this.GetIS2DataEmbeddedSize() != sizeof(THERMAL_IMAGE_INFO_DATA_V1_1) || null == (thermalImageInfoDataV11 = (THERMAL_IMAGE_INFO_DATA_V1_1*) this.GetIS2DataPtr()))
				return (uint) this.GetIRDataHeight() >> 1;

			// Return value
			return (uint) (thermalImageInfoDataV11->MinCenterBoxDimensions_UI32 & ushort.MaxValue);
		}

		/// <summary>Gets maximum Gladiator CenterBox width.</summary>
		/// <returns>Maximum Gladiator CenterBox width.</returns>
		public virtual unsafe uint GetMaximumCenterBoxWidth()
		{
			// Supported?
			THERMAL_IMAGE_INFO_DATA_V1_1* thermalImageInfoDataV11;
			// The maximum uses the same half-width fallback as the minimum, so without V1_1 data
			// the minimum and maximum are equal.
			if(this.GetIS2DataEmbeddedSize() != sizeof(THERMAL_IMAGE_INFO_DATA_V1_1) || null == (thermalImageInfoDataV11 = (THERMAL_IMAGE_INFO_DATA_V1_1*) this.GetIS2DataPtr()))
				return (uint) this.GetIRDataWidth() >> 1;

			// Return value
			return thermalImageInfoDataV11->MaxCenterBoxWidth_UI16;
		}

		/// <summary>Gets maximum Gladiator CenterBox height.</summary>
		/// <returns>Maximum Gladiator CenterBox height.</returns>
		public virtual unsafe uint GetMaximumCenterBoxHeight()
		{
			// Supported?
			THERMAL_IMAGE_INFO_DATA_V1_1* thermalImageInfoDataV11;
			// The height is the low 16 bits of the packed dimensions. The fallback is half the IR
			// height.
			if(this.GetIS2DataEmbeddedSize() != sizeof(THERMAL_IMAGE_INFO_DATA_V1_1) || null == (thermalImageInfoDataV11 = (THERMAL_IMAGE_INFO_DATA_V1_1*) this.GetIS2DataPtr()))
				return (uint) this.GetIRDataHeight() >> 1;

			// Return value
			return (uint) (thermalImageInfoDataV11->MaxCenterBoxDimensions_UI32 & ushort.MaxValue);
		}

		/// <summary>Gets Gladiator CenterBox flags.</summary>
		/// <returns>Gladiator CenterBox flags.</returns>
		public virtual unsafe uint GetCenterBoxFlags()
		{
			// Supported?
			THERMAL_IMAGE_INFO_DATA_V1_1* thermalImageInfoDataV11;
			// Only the low 8 bits of the control flags are reported. Without V1_1 data the result
			// is 0, which also turns off the bit-0 move in GetShowCenterbox.
			if(this.GetIS2DataEmbeddedSize() != sizeof(THERMAL_IMAGE_INFO_DATA_V1_1) || null == (thermalImageInfoDataV11 = (THERMAL_IMAGE_INFO_DATA_V1_1*) this.GetIS2DataPtr()))
				return 0U;

			// Return value
			return (uint) thermalImageInfoDataV11->CenterBoxCtrlFlags_UI32 & byte.MaxValue;
		}

		/// <summary>Sets Gladiator CenterBox flags.</summary>
		/// <param name="value">Gladiator CenterBox flags.</param>
		/// <returns>Gladiator CenterBox flags.</returns>
		public virtual unsafe uint SetCenterBoxFlags(uint value)
		{
			// Supported?
			THERMAL_IMAGE_INFO_DATA_V1_1* thermalImageInfoDataV11;
			// Without V1_1 data nothing is stored and 0 is returned, not the requested value.
			if(this.GetIS2DataEmbeddedSize() != sizeof(THERMAL_IMAGE_INFO_DATA_V1_1) || null == (thermalImageInfoDataV11 = (THERMAL_IMAGE_INFO_DATA_V1_1*) this.GetIS2DataPtr()))
				return 0U;

			// Set data value
			thermalImageInfoDataV11->CenterBoxCtrlFlags_UI32 = (int) value;

			// Return value
			return value;
		}

		/// <summary>Gets Gladiator CenterBox rectangle.</summary>
		/// <returns>Gladiator CenterBox rectangle.</returns>
		public virtual unsafe Rectangle GetCenterBoxRectangle()
		{
			// Supported?
			THERMAL_IMAGE_INFO_DATA_V1_1* thermalImageInfoDataV11;
			if(this.GetIS2DataEmbeddedSize() != sizeof(THERMAL_IMAGE_INFO_DATA_V1_1))
				thermalImageInfoDataV11 = null;
			else
				thermalImageInfoDataV11 = (THERMAL_IMAGE_INFO_DATA_V1_1*) this.GetIS2DataPtr();

			// Return null/valid value
			Rectangle rectangle = new Rectangle();
			if(thermalImageInfoDataV11 == null)
			{
				// Without the extended header this falls back to a centered half-size box. With
				// the fixed 320x240 size this is X=80, Y=60, W=160, H=120.
				uint halfHeight = (uint) this.GetIRDataHeight() >> 1;
				uint halfWidth = (uint) this.GetIRDataWidth() >> 1;
				uint quarterHeight = (uint) this.GetIRDataHeight() >> 2;
				rectangle = new Rectangle(this.GetIRDataWidth() >> 2, (int) quarterHeight, (int) halfWidth, (int) halfHeight);
			}
			else
			{
				// Deref
				int uiIrDataNewBottomRight = thermalImageInfoDataV11->CenterBoxLR_UI32;
				int ulIrDataNewTopLeft = thermalImageInfoDataV11->CenterBoxUL_UI32;

				// Return value
				rectangle = Rectangle.FromLTRB((int) ((uint) ulIrDataNewTopLeft >> 16), ulIrDataNewTopLeft & ushort.MaxValue, (int) ((uint) uiIrDataNewBottomRight >> 16) + 1, (uiIrDataNewBottomRight & ushort.MaxValue) + 1);
			}
			GC.KeepAlive(this);
			return rectangle;
		}

		/// <summary>Gets whether the Gladiator CenterBox average temperature is valid.</summary>
		/// <returns>Gladiator CenterBox average temperature flag.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool GetCenterBoxTemperatureIsValid()
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return false;
			// Bit 23 is the center-box-temperature-valid flag.
			return (thermalImageInfoDataV1_0->DispFlags >> 23 & 1) != 0;
		}

		/// <summary>Sets Gladiator CenterBox average temperature flag.</summary>
		/// <param name="flag">Gladiator CenterBox average temperature flag.</param>
		public virtual unsafe void SetCenterBoxTemperatureIsValid([MarshalAs(UnmanagedType.U1)] bool flag)
		{
			if(this.GetDataPtr_V1_0() == null)
				return;
			int dispFlags = this.GetDataPtr_V1_0()->DispFlags;
			// -8388609 clears only bit 23.
			this.GetDataPtr_V1_0()->DispFlags = (!flag ? 0 : 1) << 23 | dispFlags & -8388609;
		}

		/// <summary>Gets Gladiator CenterBox average temperature.</summary>
		/// <returns>Gladiator CenterBox average temperature.</returns>
		public virtual unsafe float GetCenterBoxAverageTemperature()
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			// A missing header reports -273.15, absolute zero in Celsius, and not 0.
			return thermalImageInfoDataV1_0 == null ? -273.15f : thermalImageInfoDataV1_0->CenterBoxAverageTemp;
		}

		/// <summary>Sets Gladiator CenterBox average temperature.</summary>
		/// <param name="value">Gladiator CenterBox average temperature.</param>
		public virtual unsafe void SetCenterBoxAverageTemperature(float value)
		{
			THERMAL_IMAGE_INFO_DATA_V1_0* thermalImageInfoDataV1_0 = this.GetDataPtr_V1_0();
			if(thermalImageInfoDataV1_0 == null)
				return;
			thermalImageInfoDataV1_0->CenterBoxAverageTemp = value;
		}
		
		/// <summary>Gets the number of user defined markers.</summary>
		/// <returns>The number of user defined markers.</returns>
		public virtual uint GetUserDefinedMarkersCount() { return 0U; }

		/// <summary>
		/// Gets the specified user defined marker information.
		/// </summary>
		/// <param name="markerIndex">Index of the marker info to get.</param>
		/// <param name="markerName">The name.</param>
		/// <param name="markerEnabledFlag">The enabled flag.</param>
		/// <param name="markerType">Type of the marker.</param>
		/// <param name="markerPixelIndexUL">The left-upper pixel index.</param>
		/// <param name="markerPixelIndexLR">The right-lower pixel index.</param>
		/// <param name="markerEmissivity">The marker emissivity.</param>
		/// <param name="markerBackgroundTemp">The marker background temp.</param>
		/// <param name="markerTransmission">The marker transmission.</param>
		/// <returns>If successful, returns true.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetUserDefinedMarkerInfo(uint markerIndex, ref string markerName, ref uint markerEnabledFlag, ref uint markerType, ref int markerPixelIndexUL, ref int markerPixelIndexLR, ref float markerEmissivity, ref float markerBackgroundTemp, ref float markerTransmission) { return false; }

		/// <summary>
		/// Gets the interpolation scheme for rendering of thermal radiance data.
		/// </summary>
		/// <returns>Interpolation scheme.</returns>
		public virtual InterpolationScheme GetInterpolationScheme() { return InterpolationScheme.INTERP_LINEAR; }

		/// <summary>
		/// Performs object disposal.
		/// </summary>
		/// <param name="disposing">True when called for explicit disposal, false when called from the finalizer.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				try
				{
				}
				finally
				{
					// The base disposal is in a finally block so that it still runs if anything
					// added to the try block throws.
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}
	}
}
