/*
 * Queues obtained-hero records and opens the hero window if it is absent or hidden; UIGetHero
 * reads this same queue object.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetHero : Singleton<GetHero>
{
    public Queue<GetHeros> m_Heros = new Queue<GetHeros>();
    public bool AddHero(ushort iID, ushort iNum, EGetHero iType = EGetHero.None)
    {
        GetHeros getHeros = new GetHeros(iID, iNum, iType);
        // A record whose type ends up None is dropped and reported as false.
        if (getHeros.type == EGetHero.None)
        {
            return false;
        }
        this.m_Heros.Enqueue(getHeros);
        if (Singleton<GetHero>.Inst.m_Heros.Count != 0)
        {
            UIGetHero uI = UIs.GetUI<UIGetHero>();
            if (uI == null || !UIs.Visible<UIGetHero>())
            {
                UIs.OpenUI<UIGetHero>(new object[0]);
            }
        }
        return true;
    }
}
