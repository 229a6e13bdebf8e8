namespace Selmetra.Thermography.IRData
{
    /// <summary>What the visible-light record tells about itself, read from its fields.</summary>
    internal static class IVLDataInfo
    {
        public const int PIPModeSupportedFlag = 1;
        public const int PIPModeRequiredFlag = 2;
        public const int FSModeRequiredFlag = 4;

        public static bool IsValidVLDataInfo(IVLData vlData)
        {
            return vlData.ReadVLDataWidthField() > 0 && vlData.ReadVLDataHeightField() > 0;
        }

        /// <summary>The largest infrared field of view in the visible image; false when the record gives none.</summary>
        public static bool GetMaxFOVRectDims(IVLData vlData, ref int width, ref int height)
        {
            int w = vlData.ReadMaxFOVRectWidthField();
            int h = vlData.ReadMaxFOVRectHeightField();
            if (w <= 0 || h <= 0)
                return false;
            width = w;
            height = h;
            return true;
        }

        public static bool IsPIPModeSupported(IVLData vlData)
        {
            return (vlData.ReadVLDataFlagsField() & PIPModeSupportedFlag) != 0;
        }

        public static bool IsPIPModeRequired(IVLData vlData)
        {
            return (vlData.ReadVLDataFlagsField() & PIPModeRequiredFlag) != 0;
        }

        public static bool IsFSModeRequired(IVLData vlData)
        {
            return (vlData.ReadVLDataFlagsField() & FSModeRequiredFlag) != 0;
        }
    }

    /// <summary>
    /// Copies the settings the older (type 1) image information and the newer one share:
    /// emissivity, background temperature, display unit and whether annotations show.
    /// </summary>
    internal static class IIRImageInfoV1Helpers
    {
        /// <summary>Takes the settings of imageInfo into v1. 0, or 8 when either is missing.</summary>
        public static int PopulatePropertiesTo(IS2.IS2Loader loader, IIRImageInfoV1 v1, IIRImageInfo imageInfo, ICameraAvailableIRData cameraAvailablePData, IGladiatorCenterbox centerboxData, bool initialPropertiesMigration)
        {
            if (v1 == null || imageInfo == null)
                return 8;
            v1.SetEmissivity(imageInfo.GetEmissivity());
            v1.SetBgTempC(imageInfo.GetBgTempC());
            v1.SetDisplayTemperatureUnits(imageInfo.GetDisplayTemperatureUnits());
            v1.SetShowRadiometricAnnotations(imageInfo.GetShowRadiometricAnnotations());
            return 0;
        }

        /// <summary>Gives the settings of v1 to imageInfo. 0, or 8 when either is missing.</summary>
        public static int PopulatePropertiesFrom(IS2.IS2Loader loader, IIRImageInfo imageInfo, IIRImageInfoV1 v1, ICameraAvailableIRData cameraAvailablePData, IGladiatorCenterbox centerboxData)
        {
            if (v1 == null || imageInfo == null)
                return 8;
            imageInfo.SetEmissivity(v1.GetEmissivity());
            imageInfo.SetBgTempC(v1.GetBgTempC());
            imageInfo.SetDisplayTemperatureUnits(v1.GetDisplayTemperatureUnits());
            imageInfo.SetShowRadiometricAnnotations(v1.GetShowRadiometricAnnotations());
            return 0;
        }
    }
}
