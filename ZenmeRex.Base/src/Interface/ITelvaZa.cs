namespace ZenmeRex.Base.Interface;

/// <summary>
/// Error state exposed by TelvaZa for binding.
/// </summary>
public interface ITelvaZa
{
    string ErrorMessage { get; set; }

    bool HasError { get; set; }
}
