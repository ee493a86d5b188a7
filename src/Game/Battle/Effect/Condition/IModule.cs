/*
 * Adds a boolean condition check to objects that also accept injected instances and arguments.
 */
using Core.DependencyInjection;

namespace Game.Battle.Effect.Condition
{
    public interface IModule : IObject
    {
        // 条件を満たしているかチェック
        bool Check();
    }
}
