using System.Collections.Generic;

public static class ListWrapExtensions
{
	/// <summary>
	/// The element at the index wrapped around both ends: -1 is the last, Count the first.
	/// </summary>
	public static T Wrap<T>(this List<T> list, int index)
	{
		int nCount = list.Count;
		return list[((index % nCount) + nCount) % nCount];
	}
}
