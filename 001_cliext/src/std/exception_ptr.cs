/*
 * A 16-byte struct with sequential layout whose helpers pass pointers to Module1 routines.
 * CopyFrom does nothing for a null target, while Destroy forwards any pointer without a check.
 */
namespace std
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct exception_ptr
    {
        private long _Data;

        public static unsafe void CopyFrom(exception_ptr* target, exception_ptr* source)
        {
            if (target != null)
            {
                Module1.__ExceptionPtrCopy(target, source);
            }
        }

        public static unsafe void Destroy(exception_ptr* target)
        {
            Module1.__ExceptionPtrDestroy(target);
        }
    }
}
