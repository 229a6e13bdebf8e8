namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>Keeps named text properties of an image in its file.</summary>
    internal partial interface IPrivatePropertiesContainer
    {
    }
}
