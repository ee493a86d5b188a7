/*
 * Declares two injection points: a named object instance, or an Arguments bundle handed to the
 * implementer.
 */
namespace Core.DependencyInjection
{
    public interface IObject
    {
        //依存性の注入（インスタンス）
        void InstanceInjection(string name, object instance);

        //依存性の注入（引数）
        void ArgumentsInjection(Arguments args);
    }
}
