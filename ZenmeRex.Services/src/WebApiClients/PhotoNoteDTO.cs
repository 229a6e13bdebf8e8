namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Photonote DTO
    /// </summary>
    public class PhotoNoteDto
    {
        /// <summary>
        /// object id
        /// </summary>
        public string objectId { get; set; }

        /// <summary>
        /// object type
        /// </summary>
        public string objectType { get; set; }

        /// <summary>
        /// object status id
        /// </summary>
        public string objectStatusId { get; set; }

        /// <summary>
        /// created date
        /// </summary>
        public long? createdDate { get; set; }

        /// <summary>
        /// created by
        /// </summary>
        public string createdBy { get; set; }

        /// <summary>
        /// modified date
        /// </summary>
        public long? modifiedDate { get; set; }

        /// <summary>
        /// entry date
        /// </summary>
        public long? entryDate { get; set; }

        /// <summary>
        ///  photoNoteId
        /// </summary>
        public string photoNoteId { get; set; }

        /// <summary>
        /// name
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// fileLocation
        /// </summary>
        public string fileLocation { get; set; }
    }
}
