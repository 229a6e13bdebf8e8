/*
 * Raised when an operation starts while the same one is still running.
 */
using System;
namespace BriviFen.CustomException
{
    public class AlreadyRunningException : Exception
    {
        public AlreadyRunningException(string message) : base(message)
        {

        }
    }
}
