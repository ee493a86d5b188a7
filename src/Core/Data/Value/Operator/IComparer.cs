/*
 * Declares a two-operand test over untyped values that answers true or false.
 */
using System.Collections.Generic;
using Core.Data.Value.Accessor;

namespace Core.Data.Value.Operator
{
    public interface IComparer
    {
        bool Compare(System.Object left, System.Object right);
    }
}
