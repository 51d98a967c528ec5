/*
 * In tests whether a value is in a params list using the default equality comparer. CheckIndex
 * tests whether an index is valid for a list that may be null.
 */
using System.Collections.Generic;

public static class GUtil
{
	public static bool In<T>(this T iValue, params T[] iSet)
	{
		for (int i = 0; i < iSet.Length; i++)
		{
			if (EqualityComparer<T>.Default.Equals(iValue, iSet[i]))
			{
				return true;
			}
		}
		return false;
	}

	public static bool CheckIndex<T>(IList<T> iList, int iIndex)
	{
		return iList != null && iIndex >= 0 && iIndex < iList.Count;
	}
}
