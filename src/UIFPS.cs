/*
 * Displays a frame-rate readout and reserved memory on NGUI labels. Update counts frames and
 * recomputes FPS over each m_UpdateInterval of real time. FixedUpdate counts fixed steps per real
 * second, and ShowFPS writes both values to the label. Memory is refreshed about once a second.
 */
using UnityEngine;

public class UIFPS : UIController
{
    private double m_LastInterval;
    private int m_Frames = 0;
    private float Fps;
    private int m_FiexdDelta;
    private int m_FixedFrame;
    private double m_FixedLastInterval;
    public UILabel m_Label;
    public UILabel m_LabelMemery;
    public float m_UpdateInterval = 0.1f;

    private float m_MemeryRefreshTime = 0;

    public float m_Fps
    {
        get { return Fps; }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        m_LastInterval = Time.realtimeSinceStartup;
        m_Frames = 0;
    }

    void Update()
    {
        ++m_Frames;
        var timeNow = Time.realtimeSinceStartup;
        if (timeNow > m_LastInterval + m_UpdateInterval)
        {
            // For example, 6 frames over 0.12 seconds of real time gives 50 FPS.
            Fps = (float)(m_Frames / (timeNow - m_LastInterval));
            m_Frames = 0;
            m_LastInterval = timeNow;
        }

        ShowFPS();

        // Uses scaled deltaTime, so the memory refresh slows down or stops when Time.timeScale is
        // reduced or zero.
        m_MemeryRefreshTime += Time.deltaTime;
        if (m_MemeryRefreshTime >= 1f)
        {
            m_MemeryRefreshTime = 0;
            ShowMemery();
        }
    }

    private void FixedUpdate()
    {
        ++m_FiexdDelta;
        var timeNow = Time.realtimeSinceStartup;
        if (timeNow > m_FixedLastInterval + 1)
        {
            m_FixedFrame = m_FiexdDelta;
            m_FiexdDelta = 0;
            m_FixedLastInterval = timeNow;
        }
    }

    void ShowFPS()
    {
        if (m_Label == null)
            return;

        string _Str = Fps.ToString();

        // Colour bands are green at 50 and above, yellow from 25 up to 50, and red below 25, since
        // the earlier branch wins at each boundary.
        if (Fps >= 50f)
            _Str = "[00FF00]" + _Str + "[-]";
        else if (Fps >= 25f && Fps <= 50f)
            _Str = "[EEEE00]" + _Str + "[-]";
        else if (Fps <= 25f)
            _Str = "[E63F00]" + _Str + "[-]";

        m_Label.text = _Str + "\n" + m_FixedFrame.ToString();
    }

    void ShowMemery()
    {
        if (m_LabelMemery == null)
            return;

        // Dividing bytes by 1048576 gives megabytes.
        m_LabelMemery.text = "Memory = " + UnityEngine.Profiler.GetTotalReservedMemory() / 1048576.00f + " MB";
    }
}
