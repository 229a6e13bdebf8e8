namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Struct for creating json object.
    /// <param name="detailId">measurement detail id</param>
    /// <param name="headerId">measurement header id</param>
    /// <param name="createdDate">created date</param>
    /// <param name="modifiedDate">modified date</param>
    /// <param name="objectStatusId">object status id</param>
    /// <param name="measFile">measurement file</param>
    /// <param name="metaData">meta data</param>
    /// </summary>
    public class AcousticMeasurementDetailDto
    {
        /// <summary>
        /// detail id
        /// </summary>
        public string detailId { get; set; }

        /// <summary>
        /// header id
        /// </summary>
        public string headerId { get; set; }

        /// <summary>
        /// created date
        /// </summary>
        public long? createdDate { get; set; }

        /// <summary>
        /// modified date
        /// </summary>
        public long? modifiedDate { get; set; }

        /// <summary>
        /// object status id
        /// </summary>
        public string objectStatusId { get; set; }

        /// <summary>
        /// measurement file
        /// </summary>
        public string measFile { get; set; }

        /// <summary>
        /// meta data
        /// </summary>
        public string metaData { get; set; }
    }
}
