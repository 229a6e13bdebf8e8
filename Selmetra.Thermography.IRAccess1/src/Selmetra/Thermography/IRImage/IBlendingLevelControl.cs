namespace Selmetra.Thermography.IRImage
{
    /// <summary>An image whose infrared and visible pictures can be blended.</summary>
    internal partial interface IBlendingLevelControl
    {
        bool IsBlendingLevelAdjustmentSupported();
        int GetImageTypeCompatibleBlendingLevelValue();
        int GetImageTypeCompatibleBlendingLevelValueForFullIR();
        int GetImageTypeCompatibleBlendingLevelValueForFullVL();
        void SetImageTypeCompatibleBlendingLevelValue(int blendingLevel);
    }
}
