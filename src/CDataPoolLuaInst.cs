using System;
using System.Reflection;
using LuaInterface;

/// <summary>
/// Copies the entries of a Lua table into the public fields of the same name.
/// </summary>
public class CDataPoolLuaInst
{
	/// <summary>
	/// A struct is passed by value, so only a class instance keeps what is filled in.
	/// </summary>
	public static void StringFillBase<T>(T inInstance, LuaTable inTable)
	{
		if (inTable == null)
			return;
		object target = inInstance;
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object value = inTable[field.Name];
			if (value == null)
				continue;
			if (field.FieldType.IsEnum)
				field.SetValue(target, Enum.ToObject(field.FieldType, Convert.ChangeType(value, Enum.GetUnderlyingType(field.FieldType))));
			else
				field.SetValue(target, Convert.ChangeType(value, field.FieldType));
		}
	}
}
