namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAlarmNotification"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAlarmNotification" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAlarmNotification" />
    public class AlarmNotification : IAlarmNotification
    {
        /// <summary>
        /// Gets or sets the alarm identifier.
        /// </summary>
        /// <value>The alarm identifier.</value>
        public string AlarmId { get; set; }

        /// <summary>
        /// Gets or sets the asset identifier.
        /// </summary>
        /// <value>The asset identifier.</value>
        public string AssetId { get; set; }

        /// <summary>
        /// Gets the name of the user full.
        /// </summary>
        /// <value>The name of the user full.</value>
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IAlarmNotification"/> is read.
        /// </summary>
        /// <value><c>true</c> if read; otherwise, <c>false</c>.</value>
        public bool? Read { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The  identifier.</value>
        public string SessionId { get; set; }

        /// <summary>
        /// Gets or sets the user account identifier.
        /// </summary>
        /// <value>The user account identifier.</value>
        public string UserAccountId { get; set; }
    }
}
