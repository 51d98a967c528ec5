/// <summary>
/// Plays the given sound id only when it is nonzero and that method's switch is on; CreatePlayer
/// calls AnimEnd on the UICreateRole UI.
/// </summary>
public class MecanimController : UnityEngine.MonoBehaviour
{
    public bool m_Switch_RunSound = false;

    public bool m_Switch_ShowSound = false;

    private void ShowSound(int iSoundID)
    {
		if (iSoundID == 0 || !m_Switch_ShowSound)
		{
			return;
		}

        Audio.PlaySound((ushort)iSoundID, null);
    }

    private void RunSound(int iSoundID)
    {

		if (iSoundID == 0 || !m_Switch_RunSound)
		{
			return;
		}

        Audio.PlaySound((ushort)iSoundID, null);
    }


    //动画播放完成后调用的函数
    void CreatePlayer()
    {
        UIs.GetUI<UICreateRole>().AnimEnd();
    }
}
