/*
 * Contract for models that expose a settable string id and description.
 */
namespace ZenmeRex.Base.Interface;

public interface IZenmeRexModel
{
    string Id { get; set; }
    
    string Description { get; set; }
}
