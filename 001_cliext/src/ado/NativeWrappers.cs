namespace ado
{
    /// <summary>
    /// Native wrapper types, only ever reached through pointers by Module1; they hold nothing here.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct AccessWrapper
    {
    }

    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct AdoWrapper
    {
    }

    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct AccessOperWrapper
    {
    }
}
