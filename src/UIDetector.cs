/*
 * Shows the frame rate and the ping to the current server in two labels. OnLoadComplete takes the
 * FPSCounter from the same object, and OnOpenUI then schedules three repeating calls. The FPS
 * label updates every 0.2 s, the ping label every 0.5 s, and a new Ping is created every 5 s. The
 * IsInvoking checks keep a reopened panel from stacking duplicate schedules.
 */
using UnityEngine;

public class UIDetector : UIController
{
    private ProfilerUtils.FPSCounter fpscon;
    private Ping ping;
    private const float FPS_UPDATE_TIME = 0.2f;
    private const float PING_UPDATE_TIME = 0.5f;

    public UILabel fpsLab;

    public UILabel pingLab;

    private void UpdateFps()
    {
        this.fpsLab.text = this.fpscon.FPS.ToString();
    }

    private void UpdatePing()
    {
        // Until ReNewPing finds a server address there is no Ping, and the label keeps its old
        // text.
        if (this.ping != null)
        {
            if (!this.ping.ip.Equals("0.0.0.0"))
            {
                // The label stays empty while the ping is still running, then shows the measured
                // time.
                this.pingLab.text = this.ping.isDone ? this.ping.time.ToString() : string.Empty;
            }
            else
            {
                this.pingLab.text = string.Empty;
            }
        }
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        if (base.IsInvoking("UpdateFps") == false)
        {
            InvokeRepeating("UpdateFps", 0.5f, FPS_UPDATE_TIME);
        }

        this.ReNewPing();
        if (base.IsInvoking("UpdatePing") == false)
        {
            InvokeRepeating("UpdatePing", 0.5f, 0.5f);
        }

        if (base.IsInvoking("ReNewPing") == false)
        {
            InvokeRepeating("ReNewPing", 5f, 5f);
        }
    }

    private void ReNewPing()
    {
        // With no server address, the previous Ping is kept and reused.
        if (string.IsNullOrEmpty(MonoSingleton<ClientSocket>.Inst.GetCurrentServerAddress()))
        {
            return;
        }

        this.ping = new Ping(MonoSingleton<ClientSocket>.Inst.GetCurrentServerAddress());
    }

    protected override void OnLoadComplete()
    {
        this.fpscon = base.GetComponent<ProfilerUtils.FPSCounter>();
    }
}
