using System;

/// <summary>
/// Array dimensions of a table row field, each given as the constant expression that sizes it
/// (for example "Consts.Hero_RelationExtraEffect_Num").
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ArrayLenCtrlAttribute : Attribute
{
	public string[] Lengths;

	public ArrayLenCtrlAttribute(string[] lengths)
	{
		Lengths = lengths;
	}
}
