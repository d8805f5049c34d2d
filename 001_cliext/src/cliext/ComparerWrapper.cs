/*
 * Holds an IComparer for later comparisons, plus two static flags that both start as true.
 */
using System.Collections;

namespace cliext
{
	internal class ComparerWrapper
	{
		internal IComparer _Mycomp;

		public ComparerWrapper(IComparer _Comp)
		{
			_Mycomp = _Comp;
		}
	}

	internal struct DefaultTrue
	{
		public static bool value = true;
	}

	internal struct DefaultTrueSwitch
	{
		public static bool value = true;
	}
}
