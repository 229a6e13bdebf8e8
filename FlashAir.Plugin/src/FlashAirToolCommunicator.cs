/*
 * Wraps the card's HTTP calls in RestSharp, with 2500 ms timeouts. SendRequest returns the body
 * only for HTTP 200, and null for any other status or any exception. Download streams a GET
 * response straight into a local file and reports a bool instead of throwing.
 */
using System.IO;
using System.Net;
using ZenmeRex.Utils;
using RestSharp;

namespace FlashAir.Plugin
{
    public class FlashAirToolCommunicator : ICommunicator
    {
        public string SendRequest(string url, Method method = Method.GET)
        {
            try
            {

                RestClient client = new RestClient(url);
                RestRequest request = new RestRequest(method)
                {
                    Timeout = 2500,
                    ReadWriteTimeout = 2500
                };
                IRestResponse response = client.Execute(request);
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return null;
                }
                return response.Content;
            }
            catch
            {
                // ignored
            }
            return null;
        }

        public bool Download(string url, string destinationFile)
        {
            try
            {
                if (FileUtils.FileExists(destinationFile))
                {
                    // An existing file is not overwritten: FileUtils supplies another name in the
                    // same directory, and the rest of this method writes to that name.
                    destinationFile = FileUtils.ChangeNameForDuplicateFile(FileUtils.GetDirectoryName(destinationFile), destinationFile, 2);
                }
                using (FileStream writer = File.OpenWrite(destinationFile))
                {
                    RestClient client = new RestClient(url);
                    client.Timeout = 2500;
                    client.ReadWriteTimeout = 2500;
                    RestRequest request = new RestRequest(Method.GET);

                    bool success = true;
                    // The writer receives the raw response stream instead of RestSharp buffering
                    // it into Content. A copy error is only recorded in success, which is checked
                    // after Execute returns.
                    request.ResponseWriter = (responseStream) =>
                    {
                        try
                        {
                            responseStream.CopyTo(writer);
                        }
                        catch
                        {
                            success = false;
                        }
                    };

                    IRestResponse response = client.Execute(request);
                    // A failed copy, a transfer that did not complete (timeout or network error)
                    // or a non-200 status each make the result false.
                    if (!success || response.ResponseStatus != ResponseStatus.Completed || response.StatusCode != HttpStatusCode.OK)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
