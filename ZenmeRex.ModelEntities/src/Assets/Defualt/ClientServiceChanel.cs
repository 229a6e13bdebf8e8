namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IClientServiceChanel"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IClientServiceChanel" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IClientServiceChanel" />
    public class ClientServiceChanel : IClientServiceChanel
    {
        /// <summary>
        /// Gets or sets the is response to be notified from service.
        /// </summary>
        /// <value>The is response to be notified from service.</value>
        public int IsResponseToBeNotifiedFromService { get; set; }

        /// <summary>
        /// Gets or sets the operation identifier.
        /// </summary>
        /// <value>The operation identifier.</value>
        public string OperationId { get; set; }

        /// <summary>
        /// Gets or sets the type of the operation.
        /// </summary>
        /// <value>The type of the operation.</value>
        public string OperationType { get; set; }

        /// <summary>
        /// Gets or sets the organization identifier.
        /// </summary>
        /// <value>The organization identifier.</value>
        public string OrganizationId { get; set; }
    }
}
