namespace ZenmeRex.CloudSyncronizer.BaseEntities.Default
{
    /// <summary>
    /// The preview image generated for a measurement file, or the error met while generating it.
    /// </summary>
    public class ImagePreivewResult
    {
        public byte[] Preview { get; set; }

        public string Error { get; set; }

        public bool HasError => !string.IsNullOrEmpty(Error);
    }
}
