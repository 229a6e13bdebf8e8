namespace ZenmeRex.Utils.Interface
{
    /// <summary>
    /// Provides method for Security operations
    /// </summary>
    /// <tags>ExcludeFromCodeCoverage</tags>
    public interface ISecurityUtils
    {
        /// <summary>
        /// Provides method to Protect the given string using custom key or static value
        /// </summary>
        /// <param name="str">string to Protect</param>
        /// <param name="encryptKey">custom encrypt key</param>
        /// <param name="isLocalMachineScope"> true to have local machine level scope , false to have current window user level</param>
        /// <returns>Protected string</returns>
        string Protect(string str, string encryptKey = "", bool isLocalMachineScope = false);

        /// <summary>
        /// Provides method to Unprotect the given string using custom key or static value
        /// </summary>
        /// <param name="str">string to Unprotect</param>
        /// <param name="encryptKey">custom encrypt key</param>
        /// <param name="isLocalMachineScope"> true to have local machine level scope , false to have current window user level</param>
        /// <returns>Unprotect string</returns>
        string Unprotect(string str, string encryptKey = "", bool isLocalMachineScope = false);
    }
}
