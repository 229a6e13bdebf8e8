/*
 * Declares a parameterless void callback used as the event type for a closed firmware update form.
 */
namespace ZenmeRex.OpenAccessWrapper.CommonDelegates
{
    public delegate void FirmwareUpdateFormClose();
}
