#if NETSTANDARD2_0
namespace System.Runtime.CompilerServices
{
    sealed class IsReadOnlyAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IsReadOnlyAttribute() { }
    }
}
#endif
