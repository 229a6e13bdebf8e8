namespace ZenmeRex.Base.Interface;

/// <summary>
/// Error state exposed by ZenmeRexCatelViewModelBase for binding.
/// </summary>
public interface IZenmeRexCatelViewModelBase
{
    string ErrorMessage { get; set; }

    bool HasError { get; set; }
}
