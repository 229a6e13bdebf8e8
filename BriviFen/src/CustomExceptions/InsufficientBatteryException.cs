/*
 * Raised with a fixed message when battery is too low for a firmware update.
 */
using System;

namespace BriviFen.CustomExceptions
{
    public class InSufficientBatteryException : Exception
    {
        public InSufficientBatteryException() : base("Battery level is too low to update the firmware, please recharge the device")
        {

        }
    }
}
