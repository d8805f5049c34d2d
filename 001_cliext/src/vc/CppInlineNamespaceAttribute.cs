/*
 * Declares an assembly-level attribute that may be applied several times; its constructor takes a
 * name and discards it, storing no state.
 */
using System;

namespace vc
{
    namespace cppcli
    {
        namespace attributes
        {
            namespace d
            {
                [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
                internal class CppInlineNamespaceAttribute : Attribute
                {
                    public CppInlineNamespaceAttribute(string name)
                    {
                    }
                }
            }
        }
    }
}
