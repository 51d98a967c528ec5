/*
 * Loads one material per listed transform when the component wakes and applies each to that
 * transform's renderer, then sets m_IsLoadFinish. StartLoad holds an RMS lock on m_MatID for the
 * whole load and runs LoadMat calls one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MSceneTextureMgr : MonoBehaviour {


    public string m_MatID;
    int m_LoadCount = 0;
    public GameObject m_ViewObj;
    [SerializeField]
    public List<Transform> m_TransformList = new List<Transform>();  //获得ViewObj子物体下 指定类型的对象transform
    [SerializeField]
    public List<string> m_MatNameList = new List<string>();

    public bool m_IsLoadFinish = false;

    void Awake()
    {
        CoroutineMgr.StartCoroutineEx(StartLoad());
    }

	void Start () 
    {      
	}

    public IEnumerator StartLoad()
    {
        m_LoadCount = 0;
        RMS.AddRMSLock(m_MatID);

        for (int i = 0; i < m_TransformList.Count; i++)
        {
            yield return CoroutineMgr.StartCoroutineEx(LoadMat(m_MatNameList[i])).coroutine;
        }

        while (m_LoadCount < m_TransformList.Count)
        {
            yield return null;
        }

        RMS.DelRMSLock(m_MatID);
        m_IsLoadFinish = true;
    }

    IEnumerator LoadMat(string iFileName)
    {
        RMSUnityObject _RMSObj = new RMSUnityObject();
        yield return RMS.LoadEx< Material > (iFileName, _RMSObj);

        // m_LoadCount is the index of the next transform. It matches the loop index only because
        // StartLoad waits for each LoadMat to finish before starting the next. m_MatNameList needs
        // an entry for every transform.
        m_TransformList[m_LoadCount].renderer.material = (_RMSObj.data as Material);
		m_LoadCount++;
        D.Log(string.Format("{0} LoadMatFinish", iFileName));
    }
}
