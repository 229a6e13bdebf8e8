namespace Selmetra.Thermography.LibSupport1
{
    /// <summary>
    /// Result codes of the IS2 library. They match the Win32 codes the rest of the library returns
    /// as plain numbers (0 success, 8 out of memory, 13 invalid data, 87 invalid parameter).
    /// </summary>
    internal enum IS2ResultCode
    {
        Result_OK = 0,
        SeverityError_MemoryAllocationError = 8,
        SeverityError_DataSizeError = 13,
        SeverityWarning_GeneralWarning = 87
    }
}
