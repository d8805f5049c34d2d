namespace std
{
    /// <summary>
    /// Native string type, only ever reached through pointers by Module1; it holds nothing here.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct dt
    {
    }
}
