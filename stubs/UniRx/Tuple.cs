// Stand-in for UniRx's Tuple: a value pair (a struct, as in UniRx), so a missing match from
// FirstOrDefault is a pair of defaults rather than null.
namespace UniRx
{
    public static class Tuple
    {
        public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2) { return new Tuple<T1, T2>(item1, item2); }
    }

    public struct Tuple<T1, T2>
    {
        public Tuple(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
        public T1 Item1 { get; }
        public T2 Item2 { get; }
    }
}
