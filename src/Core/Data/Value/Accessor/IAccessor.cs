/*
 * Declares a contract for objects that supply a single untyped value on request.
 */
namespace Core.Data.Value.Accessor
{
    public interface IAccessor
    {
        System.Object Value();
    }
}
