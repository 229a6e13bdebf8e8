using System;
using System.Net;
using ZenmeRex.ModelEntities.Membership;

namespace ZenmeRex.Services.Assets
{
    /// <summary>
    /// Looks up an asset by serial number in the cloud for the given user. The HTTP status in the
    /// tuple lets callers tell a failed request from a missing asset.
    /// </summary>
    public interface IAssetCloudService
    {
        /// <summary>
        /// Retrieve asset details based on SerialNumber
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="user"></param>
        Tuple<string, string, HttpStatusCode> GetAssetDetailsBasedOnSerialNumber(string serialNumber, IUser user);
    }
}
