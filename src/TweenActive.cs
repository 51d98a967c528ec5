/*
 * Replays NGUI tweens whenever this object is enabled. Start gathers every UITweener on the
 * objects in m_Objs, and OnEnable resets each one and plays it forward.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenActive : MonoBehaviour {

    [SerializeField]
    private GameObject[] m_Objs;
    private List<UITweener> m_List = new List<UITweener>();

    void Start()
    {
        UITweener[] _ArrayUITweener = null;
        for (int i = 0; i < m_Objs.Length; i++)
        {
            _ArrayUITweener = m_Objs[i].GetComponents<UITweener>();
            for (int j = 0; j < _ArrayUITweener.Length; j++)
            {
                m_List.Add(_ArrayUITweener[j]);
            }
        }
    }

    void OnEnable()
    {
        // Unity calls OnEnable before Start on first activation, so the list is still empty then
        // and nothing plays.
        if (m_List == null || m_List.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_List.Count; i++)
        {
            if (isActiveAndEnabled == true)
            {
                m_List[i].ResetToBeginning();
                m_List[i].Play(true);
            }
        }
    }
}
