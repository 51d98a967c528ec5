/// <summary>
/// Dense array of items that keep their own slot (AryIndex), so finding and removing an item
/// costs no search. Removing moves the last item into the freed slot, so the order is not kept.
/// An item out of the array has AryIndex -1.
/// </summary>
public class IndexArray<T> where T : class, ICanIndex
{
	public delegate void IterateDo(T item);

	public delegate int IterateSum(T item, int sum);

	private T[] m_Items;

	private int m_Count;

	private int m_GrowSize;

	public IndexArray(int iInitSize, int iGrowSize)
	{
		m_Items = new T[iInitSize > 0 ? iInitSize : 1];
		m_GrowSize = iGrowSize > 0 ? iGrowSize : 1;
	}

	public int Count
	{
		get { return m_Count; }
	}

	public T this[int index]
	{
		get { return m_Items[index]; }
	}

	public bool InArray(T item)
	{
		return item != null && item.AryIndex >= 0 && item.AryIndex < m_Count && m_Items[item.AryIndex] == item;
	}

	public void Add(T item)
	{
		if (item == null || InArray(item))
		{
			return;
		}
		if (m_Count == m_Items.Length)
		{
			System.Array.Resize(ref m_Items, m_Items.Length + m_GrowSize);
		}
		item.AryIndex = m_Count;
		m_Items[m_Count++] = item;
	}

	public void Remove(T item)
	{
		if (!InArray(item))
		{
			return;
		}
		int index = item.AryIndex;
		m_Count--;
		if (index != m_Count)
		{
			m_Items[index] = m_Items[m_Count];
			m_Items[index].AryIndex = index;
		}
		m_Items[m_Count] = null;
		item.AryIndex = -1;
	}

	public void Clear()
	{
		for (int i = 0; i < m_Count; i++)
		{
			m_Items[i].AryIndex = -1;
			m_Items[i] = null;
		}
		m_Count = 0;
	}

	/// <summary>
	/// The items must not be added or removed while they are iterated.
	/// </summary>
	public void IterateAll(IterateDo iDo)
	{
		for (int i = 0; i < m_Count; i++)
		{
			iDo(m_Items[i]);
		}
	}

	public int Sum(IterateSum iSum)
	{
		int sum = 0;
		for (int i = 0; i < m_Count; i++)
		{
			sum = iSum(m_Items[i], sum);
		}
		return sum;
	}
}
