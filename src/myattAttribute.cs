using System;

/// <summary>
/// Fixed element count of an array field in a table row; the row reader in Data reads that many
/// elements, whether or not they are used.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class myattAttribute : Attribute
{
	public int Length;

	public myattAttribute(int length)
	{
		Length = length;
	}
}
