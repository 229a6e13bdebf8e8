/*
 * Selects which subfolder and file name GetLocalLogFilePath builds for logs.
 */
namespace ZenmeRex.Logger
{
    public enum FCLogType
    {
        FCApp,
        FCSyncService,
        FCPatchService,
        FcService
    };
}
