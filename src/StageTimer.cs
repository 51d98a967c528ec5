/*
 * Runs delayed actions scoped to a stage. SetDelegate queues an action with a due time, and the
 * coroutine started by StartTimer ticks every 0.3 seconds, refreshing the shared time. On each
 * tick it fires every queued action whose stage kind matches the current Stage singleton, whose
 * stage id matches when it is nonzero, and whose due time has passed. Fired entries are dropped,
 * while entries for other stages wait in the list until Clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageTimer
{
    public class StageTimerData
    {
        public System.Action trigger;
        public double triggerTime;
        public EStage stageKind;
        public ushort stageid;
        
        public StageTimerData (System.Action d, double time, EStage kind, ushort id)
        {
            trigger = d;
            triggerTime = time;
            stageKind = kind;
            stageid = id;
        }
    }
    
    public static Coroutine coroutine = null;
    static float updateInterval = 0.3f;
    //用来判断是否在预制帧之前离开当前界面
    static ushort preframeStageId = 0;
    static List<StageTimerData> dataStacks = new List<StageTimerData>();
    public static double time = 0;

    public static void StartTimer ()
    {
        // Only one ticking coroutine is started, and later calls just resync time.
        if (coroutine == null)
            coroutine = CoroutineMgr.StartCoroutineEx(UpdateTime()).coroutine;

        time = Time.time;
    }

    static IEnumerator UpdateTime ()
    {
        while (true)
        {
            yield return new WaitForSeconds(updateInterval);
            time = Time.time;
            //判断是否已经推出当前界面
            if (preframeStageId != global::Singleton<Stage>.Inst.stageId)
            {
                preframeStageId = global::Singleton<Stage>.Inst.stageId;
            }
            UpdateDelegate();
        }
    }

    public static void Clear()
    {
        dataStacks.Clear();
    }

    static void UpdateDelegate()
    {
        if (dataStacks.Count == 0)
            return;

        List<StageTimerData> list = new List<StageTimerData>();
        for (int i = 0; i < dataStacks.Count; i++)
        {
            if (dataStacks[i].stageKind != global::Singleton<Stage>.Inst.kind)
                continue;
            if (dataStacks[i].stageid != 0)
            {
                if (dataStacks[i].stageid != global::Singleton<Stage>.Inst.stageId)
                    continue;
            }

            // Because time advances only on ticks, an action queued for 2 seconds at time 10.0
            // fires on the first tick where time exceeds 12.0, up to 0.3 seconds late.
            if (dataStacks[i].triggerTime < time)
            {
                dataStacks[i].trigger();
                list.Add(dataStacks[i]);
            }
        }
        // Entries are removed after the scan so that indices stay valid during the loop.
        for (int i = 0; i < list.Count; i++)
        {
            dataStacks.Remove(list[i]);
        }
    }

    public static void SetDelegate(System.Action dele, double triggerTime, EStage kind, ushort stageid = 0)
    {
        StageTimerData stData = new StageTimerData(dele, time + triggerTime, kind, stageid);
        dataStacks.Add(stData);
    }

}
