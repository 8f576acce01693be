using System;
using System.Collections.Generic;

/// <summary>
/// ForEach for any sequence (dictionaries, arrays), as List has it.
/// </summary>
public static class ForEachExtension
{
	public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
	{
		foreach (T item in source)
		{
			action(item);
		}
	}
}
