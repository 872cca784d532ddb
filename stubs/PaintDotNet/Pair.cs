// Stand-in for the host editor's plugin API: only the members that the effects and the example call.
namespace PaintDotNet
{
    public static class Pair
    {
        public static Pair<T1, T2> Create<T1, T2>(T1 first, T2 second)
        {
            return new Pair<T1, T2>(first, second);
        }
    }

    public struct Pair<T1, T2>
    {
        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; }
        public T2 Second { get; }

        public override string ToString()
        {
            return First + ", " + Second;
        }
    }
}
