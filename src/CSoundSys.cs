using UnityEngine;

/// <summary>
/// Plays the background music by its clip's path under Resources, one piece at a time.
/// </summary>
public class CSoundSys
{
	AudioSource m_BGM;

	public static CSoundSys GetInst()
	{
		return Singleton<CSoundSys>.Inst;
	}

	AudioSource BGM
	{
		get
		{
			if (m_BGM == null)
			{
				GameObject player = new GameObject("CSoundSys_BGM");
				Object.DontDestroyOnLoad(player);
				m_BGM = player.AddComponent<AudioSource>();
				m_BGM.playOnAwake = false;
			}
			return m_BGM;
		}
	}

	/// <summary>
	/// A clip that isn't there is logged and leaves the music stopped.
	/// </summary>
	public void PlayBGM(string name, bool loop)
	{
		AudioSource bgm = BGM;
		bgm.Stop();
		bgm.clip = Resources.Load<AudioClip>(name);
		if (bgm.clip == null)
		{
			Debug.LogError("CSoundSys: no music " + name);
			return;
		}
		bgm.loop = loop;
		bgm.Play();
	}

	public void StopBGM()
	{
		if (m_BGM != null)
			m_BGM.Stop();
	}
}
