/*
 * Holds one static, writable flag, value, which starts out true.
 */
namespace cliext
{
    internal struct EnabledFlag
    {
        public static bool value = true;
    }
}
