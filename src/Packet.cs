/*
 * Turns values into a growing byte array and reads them back in the same layout. Add(object) goes
 * through Write, which breaks enums, strings, arrays and public fields down to primitives and
 * appends their bytes through Add(bytes) and Reserve. Get goes through Read, which walks the same
 * shapes with Fields and ArrayCount, so both sides agree on field order and array sizes. Reads
 * move m_ReadIndex and writes move m_WriteIndex; Clear and MoveDataToHead reset or compact them.
 */
using System;
using System.Reflection;
using System.Text;

/// <summary>
/// 封包緩衝: 從 ReadIndex 讀, 在尾端寫, Length = 未讀的位元組數.
/// 數值一律 little-endian; 字串 = ushort 位元組長度 + UTF-16LE (與資料表相同);
/// bool 1 byte; char 2 bytes; DateTime = double (OLE Automation 日期); enum 依其基礎型別; struct/class 依欄位宣告順序, 陣列長度取 [myatt(n)] 或預設值的長度.
/// Get 資料不足時不移動讀取位置, 傳回呼叫者給的預設值.
/// </summary>
public class Packet
{
	/// <summary>
	/// Starting capacity; Reserve doubles from here, so writing 300 bytes into a new packet grows
	/// it to 512.
	/// </summary>
	private const int DEFAULT_SIZE = 256;

	/// <summary>
	/// GetData returns this array itself: unread bytes run from m_ReadIndex for Length bytes, and
	/// anything past m_WriteIndex is left over from earlier use.
	/// </summary>
	private byte[] m_Data = new byte[DEFAULT_SIZE];
	private int m_ReadIndex = 0;
	private int m_WriteIndex = 0;

	public int ReadIndex
	{
		get { return m_ReadIndex; }
	}

	public int Length
	{
		get { return m_WriteIndex - m_ReadIndex; }
	}

	public static Packet GetTemp()
	{
		return new Packet();
	}

	public byte[] GetData()
	{
		return m_Data;
	}

	/// <summary>
	/// Only the indices reset; the array and its grown capacity are kept for the next write.
	/// </summary>
	public void Clear()
	{
		m_ReadIndex = 0;
		m_WriteIndex = 0;
	}

	/// <summary>
	/// 丟掉前面 count 個未讀位元組, 再把剩下的資料挪到開頭
	/// </summary>
	public void MoveDataToHead(int count = 0)
	{
		// Clamping makes an oversized count discard everything: read 10, write 30, count 50 gives
		// Length 0 and both indices 0.
		m_ReadIndex = Math.Min(m_ReadIndex + count, m_WriteIndex);
		int length = Length;
		if (m_ReadIndex > 0)
			Buffer.BlockCopy(m_Data, m_ReadIndex, m_Data, 0, length);
		m_ReadIndex = 0;
		m_WriteIndex = length;
	}

	public void XOR(byte key, int count)
	{
		// Only unread bytes change and the read position stays, so a second XOR with the same key
		// and count restores them.
		for (int i = m_ReadIndex; i < m_ReadIndex + count && i < m_WriteIndex; ++i)
			m_Data[i] ^= key;
	}

	#region Add
	private void Reserve(int count)
	{
		if (m_WriteIndex + count <= m_Data.Length)
			return;
		int size = m_Data.Length;
		// Doubles until the write fits: capacity 256, 250 written, 20 more gives 512; Array.Resize
		// keeps the existing bytes.
		while (size < m_WriteIndex + count)
			size *= 2;
		Array.Resize(ref m_Data, size);
	}

	public void Add(byte[] data, int index, int count)
	{
		Reserve(count);
		Buffer.BlockCopy(data, index, m_Data, m_WriteIndex, count);
		m_WriteIndex += count;
	}

	/// <summary>
	/// 從 src 讀出 count 個位元組接到尾端 (src 的讀取位置跟著前進)
	/// </summary>
	public void Add(Packet src, int count)
	{
		count = Math.Min(count, src.Length);
		Add(src.m_Data, src.m_ReadIndex, count);
		src.m_ReadIndex += count;
	}

	/// <summary>
	/// 依 value 的型別寫入 (數值, bool, enum, 字串, 陣列, struct/class)
	/// </summary>
	public void Add(object value)
	{
		// A null value writes nothing at all, not even a length.
		if (value != null)
			Write(value.GetType(), value);
	}

	public void Add(string value)
	{
		Write(typeof(string), value);
	}

	private void Write(Type type, object value)
	{
		if (type.IsEnum)
		{
			// Enums are written at their underlying size, so a byte-based enum takes one byte.
			Write(Enum.GetUnderlyingType(type), Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
			return;
		}

		byte[] bytes;
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Byte: bytes = new byte[] { (byte)value }; break;
			case TypeCode.SByte: bytes = new byte[] { (byte)(sbyte)value }; break;
			case TypeCode.Boolean: bytes = new byte[] { (byte)((bool)value ? 1 : 0) }; break;
			case TypeCode.Int16: bytes = BitConverter.GetBytes((short)value); break;
			case TypeCode.UInt16: bytes = BitConverter.GetBytes((ushort)value); break;
			case TypeCode.Int32: bytes = BitConverter.GetBytes((int)value); break;
			case TypeCode.UInt32: bytes = BitConverter.GetBytes((uint)value); break;
			case TypeCode.Int64: bytes = BitConverter.GetBytes((long)value); break;
			case TypeCode.UInt64: bytes = BitConverter.GetBytes((ulong)value); break;
			case TypeCode.Single: bytes = BitConverter.GetBytes((float)value); break;
			case TypeCode.Double: bytes = BitConverter.GetBytes((double)value); break;
			case TypeCode.Char: bytes = BitConverter.GetBytes((char)value); break;
			case TypeCode.DateTime: bytes = BitConverter.GetBytes(((DateTime)value).ToOADate()); break;
			case TypeCode.String:
				// A null string is written as empty; the prefix counts bytes, not characters, so
				// "AB" is prefix 4 followed by four bytes.
				bytes = Encoding.Unicode.GetBytes((string)value ?? string.Empty);
				Write(typeof(ushort), (ushort)bytes.Length);
				break;
			// Arrays are written as bare elements with no count, so the reader must already know
			// the count; a null non-array object writes nothing.
			default:
				if (type.IsArray)
					WriteArray(type.GetElementType(), (Array)value, value == null ? 0 : ((Array)value).Length);
				else if (value != null)
				{
					foreach (FieldInfo field in Fields(type))
					{
						if (field.FieldType.IsArray)
							WriteArray(field.FieldType.GetElementType(), (Array)field.GetValue(value), ArrayCount(field, field.GetValue(value)));
						else
							Write(field.FieldType, field.GetValue(value));
					}
				}
				return;
		}
		Add(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// 寫出 count 個元素, 陣列較短時補預設值
	/// </summary>
	private void WriteArray(Type elementType, Array value, int count)
	{
		// Pads to count: a null value-type element becomes its default, a null class element
		// writes nothing, and a null string writes an empty string (two zero bytes).
		for (int i = 0; i < count; ++i)
		{
			object element = value != null && i < value.Length ? value.GetValue(i) : null;
			if (element == null && elementType.IsValueType)
				element = Activator.CreateInstance(elementType);
			Write(elementType, element);
		}
	}
	#endregion

	#region Get
	/// <summary>
	/// value is both the fallback for short data and, for arrays and objects, the instance that is
	/// filled and that sets the array length.
	/// </summary>
	public T Get<T>(T value = default(T))
	{
		return (T)Read(typeof(T), value);
	}

	/// <summary>
	/// 讀出 count 個位元組. 資料不足時: bCheckLength 為 true 不讀, 傳回 count 個 0 (同 Get 的預設值);
	/// 為 false 則讀出剩下的位元組
	/// </summary>
	public byte[] GetBytes(int count, bool bCheckLength = true)
	{
		if (!Has(count))
		{
			if (bCheckLength)
				return new byte[count];
			count = Length;
		}
		byte[] bytes = new byte[count];
		Buffer.BlockCopy(m_Data, m_ReadIndex, bytes, 0, count);
		m_ReadIndex += count;
		return bytes;
	}

	private bool Has(int size)
	{
		return Length >= size;
	}

	private object Read(Type type, object value)
	{
		if (type.IsEnum)
		{
			object raw = Read(Enum.GetUnderlyingType(type), value == null ? null : Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
			return Enum.ToObject(type, raw);
		}

		int size;
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Byte:
			case TypeCode.SByte:
			case TypeCode.Boolean:
				size = 1;
				break;
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Char:
				size = 2;
				break;
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Single:
				size = 4;
				break;
			case TypeCode.Int64:
			case TypeCode.UInt64:
			case TypeCode.Double:
			case TypeCode.DateTime:
				size = 8;
				break;
			case TypeCode.String:
				return ReadString((string)value);
			default:
				if (type.IsArray)
					return ReadArray(type.GetElementType(), (Array)value, value == null ? 0 : ((Array)value).Length);
				return ReadObject(type, value);
		}

		// Too few bytes: nothing is consumed and the fallback (or the type's zero) comes back,
		// e.g. reading an int with 3 bytes left.
		if (!Has(size))
			return value ?? Activator.CreateInstance(type);

		object result;
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Byte: result = m_Data[m_ReadIndex]; break;
			case TypeCode.SByte: result = (sbyte)m_Data[m_ReadIndex]; break;
			case TypeCode.Boolean: result = m_Data[m_ReadIndex] != 0; break;
			case TypeCode.Int16: result = BitConverter.ToInt16(m_Data, m_ReadIndex); break;
			case TypeCode.UInt16: result = BitConverter.ToUInt16(m_Data, m_ReadIndex); break;
			case TypeCode.Int32: result = BitConverter.ToInt32(m_Data, m_ReadIndex); break;
			case TypeCode.UInt32: result = BitConverter.ToUInt32(m_Data, m_ReadIndex); break;
			case TypeCode.Single: result = BitConverter.ToSingle(m_Data, m_ReadIndex); break;
			case TypeCode.Int64: result = BitConverter.ToInt64(m_Data, m_ReadIndex); break;
			case TypeCode.UInt64: result = BitConverter.ToUInt64(m_Data, m_ReadIndex); break;
			case TypeCode.Char: result = BitConverter.ToChar(m_Data, m_ReadIndex); break;
			case TypeCode.DateTime: result = DateTime.FromOADate(BitConverter.ToDouble(m_Data, m_ReadIndex)); break;
			default: result = BitConverter.ToDouble(m_Data, m_ReadIndex); break;
		}
		m_ReadIndex += size;
		return result;
	}

	private string ReadString(string value)
	{
		// The string is read only when both the prefix and the whole body are there; a prefix of
		// 10 with 6 bytes after it leaves the index unmoved.
		if (!Has(2))
			return value ?? string.Empty;
		int length = BitConverter.ToUInt16(m_Data, m_ReadIndex);
		if (!Has(2 + length))
			return value ?? string.Empty;
		m_ReadIndex += 2;
		string result = Encoding.Unicode.GetString(m_Data, m_ReadIndex, length);
		m_ReadIndex += length;
		return result;
	}

	private Array ReadArray(Type elementType, Array value, int count)
	{
		// A given array of the right length is reused, so each element serves as its own fallback
		// and target.
		if (value == null || value.Length != count)
			value = Array.CreateInstance(elementType, count);
		for (int i = 0; i < count; ++i)
			value.SetValue(Read(elementType, value.GetValue(i)), i);
		return value;
	}

	private object ReadObject(Type type, object value)
	{
		// A given object is filled in place; a struct arrives boxed, so the box returned here
		// carries the result.
		object obj = value ?? Activator.CreateInstance(type);
		foreach (FieldInfo field in Fields(type))
		{
			object fieldValue = field.GetValue(obj);
			if (field.FieldType.IsArray)
				fieldValue = ReadArray(field.FieldType.GetElementType(), (Array)fieldValue, ArrayCount(field, fieldValue));
			else if (fieldValue == null && field.FieldType.IsClass && field.FieldType != typeof(string))
				continue;	//沒有值的 class 欄位不在封包中 (與 Write 相同)
			else
				fieldValue = Read(field.FieldType, fieldValue);
			field.SetValue(obj, fieldValue);
		}
		return obj;
	}

	/// <summary>
	/// 公開欄位, 依宣告順序
	/// </summary>
	private static FieldInfo[] Fields(Type type)
	{
		FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
		// GetFields promises no order, so sorting by metadata token gives declaration order, which
		// both Write and Read depend on.
		Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
		return fields;
	}

	/// <summary>
	/// 陣列欄位的元素數: 欄位上 [myatt(n)] 的 n, 沒有時為目前陣列的長度
	/// </summary>
	private static int ArrayCount(FieldInfo field, object value)
	{
		foreach (CustomAttributeData attribute in field.GetCustomAttributesData())
		{
			// The attribute is matched by name and its first constructor argument is the count,
			// e.g. [myatt(40)] on a null field writes 40 defaults.
			if (attribute.AttributeType.Name == "myattAttribute" && attribute.ConstructorArguments.Count > 0)
				return Convert.ToInt32(attribute.ConstructorArguments[0].Value);
		}
		return value == null ? 0 : ((Array)value).Length;
	}
	#endregion
}
