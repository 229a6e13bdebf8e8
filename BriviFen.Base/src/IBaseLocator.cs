namespace BriviFen.Base
{
    /// <summary>
    /// Marks the types that the BriviFen service locator hands out through Get&lt;T&gt;().
    /// </summary>
    public interface IBaseLocator
    {
    }
}
