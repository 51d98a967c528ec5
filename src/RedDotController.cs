/*
 * Keeps a registry of red-dot observers keyed by an integer kind, with ERedDotInfo overloads that
 * cast to int. AddObserver creates a list per kind and ignores nulls and duplicates, while
 * RemoveObserver drops a kind once its list is empty. SendMessage calls UpdateData on each
 * observer of a kind, collects destroyed Unity objects, and prunes them after the loop.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

/// <summary>
/// 【紅點】
/// </summary>
public class RedDotController : Singleton<RedDotController>, IRedDotSubject
{
	//事件隊列
	private readonly Dictionary<int, List<IRedDotObserver>> m_ObserverDictionary = new Dictionary<int, List<IRedDotObserver>>();

	/// <summary>
	/// Scratch list reused by SendMessage so that removals happen after iteration; it is cleared at
	/// the end of each call.
	/// </summary>
	private readonly List<IRedDotObserver> m_NullObserverList = new List<IRedDotObserver>();

	/// <summary>
	/// 【加入觀察者】
	/// </summary>
	public void AddObserver( IRedDotObserver iObserver, ERedDotInfo iObserveKind )
	{
		AddObserver( iObserver, ( int )iObserveKind );
	}

	public void AddObserver( IRedDotObserver iObserver, int iObserveKind )
	{
		if ( iObserver == null )
		{
			return;
		}

		List<IRedDotObserver> tObserveDictionary;
		if ( !m_ObserverDictionary.TryGetValue( iObserveKind, out tObserveDictionary ) )
		{
			tObserveDictionary = new List<IRedDotObserver>();
			m_ObserverDictionary.Add( iObserveKind, tObserveDictionary );
		}

		if ( !tObserveDictionary.Contains( iObserver ) )
		{
			tObserveDictionary.Add( iObserver );
		}
	}

	/// <summary>
	/// 【移出觀察者】
	/// </summary>
	public void RemoveObserver( IRedDotObserver iObserver, ERedDotInfo iObserveKind )
	{
		RemoveObserver( iObserver, ( int )iObserveKind );
	}

	public void RemoveObserver( IRedDotObserver iObserver, int iObserveKind )
	{
		if ( iObserver == null )
		{
			return;
		}

		List<IRedDotObserver> tObserveDictionary;
		if ( m_ObserverDictionary.TryGetValue( iObserveKind, out tObserveDictionary ) && tObserveDictionary != null )
		{
			tObserveDictionary.Remove( iObserver );
			if ( tObserveDictionary.Count <= 0 )
			{
				m_ObserverDictionary.Remove( iObserveKind );
			}
		}
	}

	/// <summary>
	/// 【發送訊息】
	/// </summary>
	public void SendMessage( ERedDotInfo iObserveKind )
	{
		 SendMessage( ( int )iObserveKind );
	}

	public void SendMessage( int iObserveKind )
	{
		List<IRedDotObserver> tObserveDictionary;
		if ( m_ObserverDictionary.TryGetValue( iObserveKind, out tObserveDictionary ) && tObserveDictionary != null )
		{
			for ( int i = 0; i < tObserveDictionary.Count; i++ )
			{
				//加入空的陣列
				if ( tObserveDictionary[ i ] is UnityEngine.Object && tObserveDictionary[ i ] as UnityEngine.Object == null )
				{
					m_NullObserverList.Add( tObserveDictionary[ i ] );
				}
				else
				{
					tObserveDictionary[ i ].UpdateData( iObserveKind );
				}
			}
		}

		// Removed after the loop, because removing inside it would shift indices and skip
		// observers; the kind is dropped once no observers remain.
		for ( int i = 0; i < m_NullObserverList.Count; i++ )
		{
			tObserveDictionary.Remove( m_NullObserverList[ i ] );
			if ( tObserveDictionary.Count <= 0 )
			{
				m_ObserverDictionary.Remove( iObserveKind );
			}
		}

		//清除空的陣列
		m_NullObserverList.Clear();
	}
}
