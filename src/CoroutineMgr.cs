/*
 * Runs IEnumerators as managed coroutines. StartCoroutineEx takes a pooled CoroutineEx, lists it
 * in a CorExList and drives it with InternalEnumerator under Unity's StartCoroutine.
 * CoroutineEx.MoveNext steps the enumerator, walks nested IEnumerators on its own stack, and
 * reports whether to continue, finish, fail or park on a CoroutineEvent. Before each step
 * InternalEnumerator checks the stop flag, an absolute timeout and the per-frame time budget from
 * SetCostTimeLimit. When a run ends it notifies, removes the record and returns it to the pool,
 * while parked records stay listed until a trigger restarts them through ResumeCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using ResourceManagement;


/// Unity의 Coroutine 기능에 대한 강화
/// 1. Coroutine은 제삼자가 관리하지 않으면 중복실행, 불필요한 연산이 발생
/// 2. 코루틴의 GC 비용이 너무 높다, 필요없을때 실행코드도 중단 불가
public class CoroutineMgr : MonoBehaviourEx
{
    #region // CoroutineEvent
    /// <summary>
    /// Wait point: a coroutine that yields this object is queued and its Unity coroutine ends. The
    /// trigger methods restart queued coroutines in first-in order through ResumeCoroutine.
    /// </summary>
    public class CoroutineEvent
    {
        Queue<CoroutineEx> pendings;
        public CoroutineEvent()
        {
            pendings = new Queue<CoroutineEx>();
        }

        internal void PendCoroutine(CoroutineEx coex)
        {
            pendings.Enqueue(coex);
        }

        public void TriggerOne()
        {
            if (pendings.Count > 0)
            {
                CoroutineEx coex = pendings.Dequeue();
                CoroutineMgr.Singleton.ResumeCoroutine(coex);
            }
        }

        public void Trigger(int cnt)
        {
            // Clamped to the queue size: with 5 parked, cnt 2 resumes the first two and cnt 10
            // resumes all five.
            cnt = Mathf.Min(pendings.Count, cnt);
            for (int i = 0; i < cnt; i++)
            {
                CoroutineEx coex = pendings.Dequeue();
                CoroutineMgr.Singleton.ResumeCoroutine(coex);
            }
        }

        public void TriggerAll()
        {
            // The count is taken first because a resumed coroutine runs its first step inside
            // StartCoroutine and may queue itself again. Those re-queued coroutines wait for the
            // next trigger.
            int cnt = pendings.Count;
            for (int i = 0; i < cnt; i++)
            {
                CoroutineEx coex = pendings.Dequeue();
                CoroutineMgr.Singleton.ResumeCoroutine(coex);
            }
        }

        public void Reset()
        {
            // Parked records are dropped without being resumed or notified.
            pendings.Clear();
        }
    }
    #endregion
    #region // CorExList
    /// <summary>
    /// Unordered array of live records; each record keeps its slot number in _aryInd, so Remove and
    /// InList need no search.
    /// </summary>
    internal class CorExList
    {
        private CoroutineEx[] cexs;
        private int capacity;
        private int count;

        internal CorExList(int initCapacity)
        {
            capacity = initCapacity;
            cexs = new CoroutineEx[initCapacity];
            count = 0;
        }

        private void Grow()
        {
            // Grows by capacity_add slots, so 128 becomes 256, and copies only the used slots.
            CoroutineEx[] arrex = new CoroutineEx[capacity + capacity_add];
            Array.Copy(cexs, arrex, count);
            cexs = arrex;
            capacity += capacity_add;
        }

        internal void Add(CoroutineEx cex)
        {
            if (count == capacity)
            {
                Grow();
            }
            cexs[count] = cex;
            cex._aryInd = count;
            count++;
        }

        internal void Remove(CoroutineEx cex)
        {
            int ind = cex._aryInd;
            // Both checks are needed: -1 marks a record that isn't listed, and the identity test
            // rejects a stale slot number.
            if (ind >= 0 && cexs[ind] == cex)
            {
                cex._aryInd = -1;
                if (ind != count - 1)
                {
                    // Swap-remove: with A, B, C listed, removing A moves C to slot 0, sets its
                    // _aryInd to 0 and clears slot 2.
                    cexs[ind] = cexs[count - 1];
                    cexs[ind]._aryInd = ind;
                }
                cexs[--count] = null;
            }
        }

        internal bool InList(CoroutineEx cex)
        {
            int ind = cex._aryInd;
            return ind >= 0 && cexs[ind] == cex;
        }

        internal void StopAll()
        {
            for (int i = 0; i < count; ++i)
            {
                if (cexs[i] != null)
                {
                    // Stop only sets a flag, and each record leaves the list later from its own
                    // InternalEnumerator, so the array doesn't change during this loop.
                    cexs[i].Stop();
                }
            }
        }

        internal void StopAllCustom(object custom)
        {
            for (int i = 0; i < count; ++i)
            {
                // Compares the custom object by reference.
                if (cexs[i] != null && cexs[i]._custom == custom)
                {
                    cexs[i].Stop();
                }
            }
        }

        internal int Count
        {
            get { return count; }
        }
    }
    #endregion
    #region // CoroutineEx
    public class CoroutineEx
    {
        internal Coroutine _crout;
        internal IEnumerator _enmtor;
        internal CoroutineResNotify _notify;
        internal object _custom;
        internal string _error;
        internal float _starttime;
        internal float _timeout;
        internal float _lastruntime;
        internal bool _stoped;
        internal bool _ended;
        internal byte _delay;
        /// <summary>
        /// Outer enumerators that wait while a nested one they yielded runs.
        /// </summary>
        internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal int _aryInd = -1;

        public CoroutineEx() { }
        #region internal
        internal CrExecRes MoveNext()
        {
            // Starts as resBreak, so a record with no enumerator left finishes normally.
            CrExecRes res = new CrExecRes() { kind = CrExecKind.resBreak, curr = null };
            _lastruntime = Time.time;

            if (_enmtor == null && _stack.Count > 0)
            {
                _enmtor = _stack.Pop();
            }

            if (_enmtor != null)
            {
                bool finished = false;
                try
                {
                    // An exception leaves finished false and the kind resError, which ends the
                    // whole chain even when outer enumerators wait on the stack.
                    finished = _enmtor.MoveNext();
                }
                catch (Exception ex)
                {
                    res.kind = CrExecKind.resError;
                    _error = ex.Message;
                    Debug.LogException(ex);
                }

                if (finished)
                {
                    res.kind = CrExecKind.resContinue;
                    object curr = _enmtor.Current;

                    if (curr is CoroutineEvent)
                    {
                        res.kind = CrExecKind.resPend;
                        res.curr = curr;
                    }
                    else if (curr is YieldInstruction || curr is WWW)
                    {
                        // Unity yield objects go back to Unity; this includes another
                        // CoroutineEx's Coroutine, so yielding .coroutine waits for that run to
                        // end.
                        res.curr = curr;
                    }
                    else if (curr is IEnumerator)
                    {
                        // Descends into the nested enumerator. Because curr stays null,
                        // InternalEnumerator waits one frame before the nested enumerator's first
                        // step.
                        _stack.Push(_enmtor);
                        _enmtor = (IEnumerator)curr;
                    }
                    else
                    {
                        res.curr = curr;
                    }
                }
                else
                {
                    _enmtor = null;
                    // A nested enumerator ended cleanly, so execution continues and the next step
                    // pops the outer enumerator.
                    if (res.kind != CrExecKind.resError && _stack.Count > 0)
                    {
                        res.kind = CrExecKind.resContinue;
                    }
                }
            }

            return res;
        }

        internal void DoNotify(CrNotifyKind kd)
        {
            try
            {
                // Exceptions from the callback are caught and passed to D.Log, whose body is
                // empty.
                _notify(this, kd);
            }
            catch (Exception ex)
            {
                D.Log(ex);
            }
        }

        internal void Reset()
        {
            _stack.Clear();
            _crout = null;
            _enmtor = null;
            _notify = null;
            _custom = null;
            _error = null;
            _starttime = 0;
            _timeout = 0;
            _lastruntime = 0;
            _stoped = false;
            _ended = false;
            _delay = 0;
            _aryInd = -1;
        }
        #endregion

        public Coroutine coroutine
        {
            get { return _crout; }
        }

        public string error
        {
            get { return _error; }
        }

        public object CustomObj
        {
            get { return _custom; }
        }

        /// <summary>
        /// Seconds of Time.time since the start, or 0 once the run has ended.
        /// </summary>
        public float ElapsedTime
        {
            get
            {
                if (_ended)
                {
                    return 0;
                }
                return Time.time - _starttime;
            }
        }

        public float PendingTime
        {
            get
            {
                if (_ended)
                {
                    return 0;
                }
                return Time.time - _lastruntime;
            }
        }

        /// <summary>
        /// A parked record still counts as running, because it stays listed until it ends.
        /// </summary>
        public bool IsRunning
        {
            get { return !_ended && _aryInd >= 0; }
        }

        public void Stop()
        {
            // Takes effect at the next loop check in InternalEnumerator; a parked record sees it
            // only after it is resumed.
            if (!_ended)
            {
                _stoped = true;
            }
        }
    }
    #endregion
    #region // Coroutine
    //---------------------------------------------------------------
    // const, enums
    public enum CrNotifyKind
    {
        nkNone,
        nkOk,
        nkTimeOut,
        nkBreak,
        nkError,
    }

    internal enum CrExecKind
    {
        resBreak,
        resContinue,
        resError,
        resPend,
    }

    internal struct CrExecRes
    {
        internal object curr;
        internal CrExecKind kind;
    }

    /// <summary>
    /// The most consecutive over-budget frames a record can be skipped.
    /// </summary>
    private const byte max_delay = 3;
    private const int init_capacity = 128;          // 초기 CorExList 용량
    private const int capacity_add = 128;           // CorExList 늘릴 단위
    private const int max_cached = 256;             // CoroutineEx 캐싱 갯수

    // event handler
    public delegate void CoroutineResNotify(CoroutineEx crex, CrNotifyKind ntkind);

    // singleton, fields
    private static CoroutineMgr s_CroutMgr = null;
    private CorExList _crouts = new CorExList(init_capacity);
    private static ObjectPool<CoroutineEx> s_Pool = new ObjectPool<CoroutineEx>(init_capacity, max_cached, ResetCoroutineEx, null);

    // 코루틴 자원해제방식
    // GameObject.Destroy(monobehaviour)시 해당 인스턴스의 코루틴 모두 중단
    // 1. SetCostTimeLimit 매개변수가 0보다 크면 gc 크기와 최대 실행시간 조각으로 추출하여 매 프레임 실행
    // 2. 그렇지 않으면 각 코루틴의 실행을 random하게 지연

    private float _elapse;
    /// <summary>
    /// Seconds of real time that coroutine steps may use per frame, measured from this manager's
    /// Update.
    /// </summary>
    private float _maxcost;
    /// <summary>
    /// Frame duration of 1/fps; when the previous frame ran slower than this, budgeting turns on.
    /// </summary>
    private float _fpsgap;
    private bool _execadj;
    /// <summary>
    /// Set once the budget is spent and kept for the rest of the frame, so every later record in
    /// that frame is considered for delay.
    /// </summary>
    private bool _overtime = false;
    public CoroutineResNotify default_notify;

    #region // internal
    private static void ResetCoroutineEx(CoroutineEx cex)
    {
        cex.Reset();
    }
    #endregion

    public static CoroutineMgr Singleton
    {
        get
        {
            if (s_CroutMgr == null)
            {
                s_CroutMgr = ManagerObject.AddManager<CoroutineMgr>();
            }
            return s_CroutMgr;
        }
    }

    private void DoDefaultNotify(CoroutineEx cex, CrNotifyKind kd)
    {
        try
        {
            default_notify(cex, kd);
        }
        catch (Exception ex)
        {
            D.Log(ex);
        }
    }
    #endregion Coroutine

    void Start()
    {
        _elapse = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // Marks where this frame's budget starts. Unity resumes yield-null coroutines after
        // Update, so steps are timed from here.
        _elapse = Time.realtimeSinceStartup;
        _overtime = false;
        // For example, SetCostTimeLimit(30, 0.01) gives a gap of about 0.033 s, so a 0.05 s frame
        // enables budgeting for this frame's steps.
        if (_fpsgap > 0 && Time.deltaTime > _fpsgap)
        {
            _execadj = true;
        }
        else
        {
            _execadj = false;
        }
    }

    private IEnumerator InternalEnumerator(CoroutineEx cex)
    {
        CrNotifyKind kd = CrNotifyKind.nkBreak;
        while (!cex._stoped)
        {
            // executing time check
            if (cex._timeout > 0 && Time.time > cex._timeout)
            {
                // The deadline passed before this step; a _timeout of 0 means there is no
                // deadline.
                kd = CrNotifyKind.nkTimeOut;
                break;
            }


            bool needdelay = false;
            if (_execadj && !_overtime && Time.realtimeSinceStartup - _elapse > _maxcost)
            {
                _overtime = true;
            }
            if (_overtime)
            {
                // Over budget, a record already delayed three times runs now and restarts its
                // count, and a record never delayed is always delayed once. Otherwise it waits
                // when _delay is below Random.Range(0, 4), an int from 0 to 3, so the chance is
                // 1/2 at _delay 1 and 1/4 at 2.
                if (cex._delay >= max_delay)
                {
                    cex._delay = 0;
                }
                else if (cex._delay == 0)
                {
                    needdelay = true;
                }
                else
                {
                    needdelay = cex._delay < UnityEngine.Random.Range(0, max_delay + 1);
                }
            }

            if (needdelay)
            {
                cex._delay++;
                yield return null;
            }
            else
            {
                // MoveNext
                CrExecRes res = cex.MoveNext();
                if (res.kind == CrExecKind.resPend)
                {
                    // Parks the record on the event and ends this Unity coroutine without
                    // notifying. The record stays listed and keeps its stack for ResumeCoroutine.
                    CoroutineEvent evt = res.curr as CoroutineEvent;
                    evt.PendCoroutine(cex);
                    cex._crout = null;
                    yield break;
                }
                else if (res.kind == CrExecKind.resContinue)
                {
                    yield return res.curr;
                }
                else
                {
                    // A normal end reports nkOk and an exception reports nkError; leaving the loop
                    // through _stoped keeps nkBreak.
                    kd = res.kind == CrExecKind.resBreak ? CrNotifyKind.nkOk : CrNotifyKind.nkError;
                    break;
                }
            }
        }

        cex._ended = true;
        // The record's own callback replaces default_notify rather than adding to it.
        if (cex._notify != null)
        {
            cex.DoNotify(kd);
        }
        else if (default_notify != null)
        {
            DoDefaultNotify(cex, kd);
        }
        _crouts.Remove(cex);
        s_Pool.Store(cex);
    }

    internal void ResumeCoroutine(CoroutineEx coex)
    {
        // Runs a fresh wrapper on the same record, so its enumerator and stack continue from the
        // step that yielded the event.
        coex._crout = CoroutineMgr.Singleton.StartCoroutine(CoroutineMgr.Singleton.InternalEnumerator(coex));
    }
    #region // managed coroutine
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor)
    {
        return StartCoroutineEx(enumtor, null, null, 0);
    }

    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, float timeout)
    {
        return StartCoroutineEx(enumtor, null, null, timeout);
    }

    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify)
    {
        return StartCoroutineEx(enumtor, notify, null, 0);
    }

    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify, float timeout)
    {
        return StartCoroutineEx(enumtor, notify, null, timeout);
    }

    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify, object custom)
    {
        return StartCoroutineEx(enumtor, notify, custom, 0);
    }

    static public int CoroutineCount
    {
        get
        {
            return Singleton._crouts.Count;
        }
    }

    static public bool IsExists(CoroutineEx cex)
    {
        return Singleton._crouts.InList(cex);
    }

    /// <summary>
    /// 시간을 FPS 단위로 임계값당 coroutine 실행시간을 maxcost로 나누어 매 프레임 실행하여 지연 방지	
    /// </summary>
    /// <param name="fps">2 이상 :  초당 진행 프레임 (낮은 fps 강제)</param>
    /// <param name="maxcost">4 이하 : 매 frame에 코루틴 작업에 지출 가능한 시간</param>
    static public void SetCostTimeLimit(int fps, float maxcost)
    {
        // Zero or negative values turn budgeting off; fps 20 with maxcost 0.005 gives a 0.05 s
        // gap.
        if (fps <= 0 || maxcost <= 0)
        {
            Singleton._fpsgap = 0;
            Singleton._maxcost = 0;
        }
        else
        {
            Singleton._fpsgap = 1.0f / fps;
            Singleton._maxcost = maxcost;
        }
    }

    /// CoroutineManger로 실행 중인 모든 것을 중단시킨다.
    static public void StopAllCoroutineEx()
    {
        Singleton._crouts.StopAll();
    }

    /// custom으로 지정한 객체를 사용 중인 coroutine 들 중단 (GameObject로 주로 사용)
    static public void StopAllCustomCoroutineEx(object custom)
    {
        Singleton._crouts.StopAllCustom(custom);
    }

    /// coroutine 실행
    /// param: enumtor - 실행시킬 IEnumerator
    /// param: notify - 실행이 %끝나%면 통지할 delegate
    /// param: custom - 사용자 지정 객체
    static public CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify,
        object custom, float timeout)
    {
        CoroutineEx cex = s_Pool.New();

        cex._enmtor = enumtor;
        cex._custom = custom;
        cex._notify = notify;
        cex._starttime = Time.time;
        if (timeout > 0)
        {
            // Stored as an absolute Time.time deadline, so timeout 5 at time 10 gives 15.
            cex._timeout = Time.time + timeout;
        }
        // Listed before starting, because StartCoroutine runs the first step at once, and a record
        // that finishes there removes itself from the list.
        Singleton._crouts.Add(cex);
        cex._crout = CoroutineMgr.Singleton.StartCoroutine(CoroutineMgr.Singleton.InternalEnumerator(cex));

        return cex;
    }
    #endregion
}
