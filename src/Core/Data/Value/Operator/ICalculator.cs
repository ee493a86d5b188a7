/*
 * Declares a binary operation on two untyped operands, paired with an integer priority.
 */
namespace Core.Data.Value.Operator
{
    public interface ICalculator
    {
        System.Object Operation(System.Object left, System.Object right);

        int Priority();
    }
}
