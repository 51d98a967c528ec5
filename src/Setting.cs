/*
 * Holds settings as fields that Newtonsoft JSON writes to and reads from a single PlayerPrefs
 * string. Save serializes every public field plus the private fields marked JsonProperty. Load
 * fills the existing instance from that string and leaves fields missing from it at their current
 * values. The audio and quality properties push each change to Audio, Effect and Stage, but the
 * setters don't call Save. Load writes fields directly, so it applies none of these changes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// The player's local settings and accounts, kept as one JSON record in PlayerPrefs. The last
/// account in accounts is the one logged in.
/// </summary>
public class Setting : Singleton<Setting>
{
	private const string PREFS_KEY = "Setting";

	public List<AccountData> accounts = new List<AccountData>();

	public bool acceptedContract = false;

	public ushort SaveStageID = 0;

	public EBattle_Auto AutoBattle = EBattle_Auto.None;

	/// <summary>
	/// While set, the quality follows the device level (SetQualityByDeviceLevel); choosing a
	/// quality clears it.
	/// </summary>
	public bool autoQuality = true;

	public bool effectEnable = true;

	public bool ShowSubtitle = true;

	public bool ShowRoleName = true;

	public bool ShowGuildName = true;

	public bool ShowTitleName = true;

	public ELanguage SoundLanguage = ELanguage.Taiwanese;

	public EBundleDLType SelectDLType = EBundleDLType.Normal;

	public bool m_ShowAD = true;

	public bool worldChennelCheck = true;

	public bool takeTeachFlag = false;

	public bool OpenIndiana = false;

	public int SevenDayDataVersion = 0;

	public int MallDataVersion = 0;

	public int StringDataVersion = 0;

	[JsonProperty]
	private bool m_MusicEnable = true;

	[JsonProperty]
	private bool m_SoundEnable = true;

	[JsonProperty]
	private float m_MusicVolume = 1f;

	[JsonProperty]
	private float m_SoundVolume = 1f;

	[JsonProperty]
	private EQuality m_Quality = EQuality.Medium;

	/// <summary>
	/// Kinds not listed are on.
	/// </summary>
	[JsonProperty]
	private Dictionary<ENotifications, bool> m_Notifications = new Dictionary<ENotifications, bool>();

	public bool musicEnable
	{
		get { return m_MusicEnable; }
		set
		{
			m_MusicEnable = value;
			// Audio always gets the volume and the enabled flag together, so whichever one is not
			// being set is read from its field; the same holds for the other three setters.
			Audio.SetMusic(m_MusicVolume, m_MusicEnable);
		}
	}

	public bool soundEnable
	{
		get { return m_SoundEnable; }
		set
		{
			m_SoundEnable = value;
			Audio.SetSound(m_SoundVolume, m_SoundEnable);
		}
	}

	public float musicVolume
	{
		get { return m_MusicVolume; }
		set
		{
			m_MusicVolume = value;
			Audio.SetMusic(m_MusicVolume, m_MusicEnable);
		}
	}

	public float soundVolume
	{
		get { return m_SoundVolume; }
		set
		{
			m_SoundVolume = value;
			Audio.SetSound(m_SoundVolume, m_SoundEnable);
		}
	}

	public EQuality quality
	{
		get { return m_Quality; }
		set
		{
			autoQuality = false;
			ApplyQuality(value);
		}
	}

	public void SetQualityByDeviceLevel()
	{
		// The lower numeric value of the two memory levels decides the quality, and any level
		// other than HIGH or MIDDLE gives Low. autoQuality is left as it is.
		DeviceInfo.Level level = (DeviceInfo.Level)Math.Min((int)Singleton<DeviceInfo>.Inst.GetSystemMemoryLv(), (int)Singleton<DeviceInfo>.Inst.GetGraphicsMemoryLv());
		switch (level)
		{
			case DeviceInfo.Level.HIGH:
				ApplyQuality(EQuality.High);
				break;
			case DeviceInfo.Level.MIDDLE:
				ApplyQuality(EQuality.Medium);
				break;
			default:
				ApplyQuality(EQuality.Low);
				break;
		}
	}

	private void ApplyQuality(EQuality iQuality)
	{
		m_Quality = iQuality;
		Effect.UpdateQuality(iQuality);
		Singleton<Stage>.Inst.UpdateQuality(iQuality);
	}

	public bool GetNotification(ENotifications iKind)
	{
		bool isOn;
		return m_Notifications.TryGetValue(iKind, out isOn) ? isOn : true;
	}

	public void SetNotification(ENotifications iKind, bool iIsOn)
	{
		// Each change is saved at once.
		m_Notifications[iKind] = iIsOn;
		Save();
	}

	/// <summary>
	/// The account becomes the last one, the one logged in, keeping its local records.
	/// </summary>
	public void SaveAccount(string iAccount, string iPassword)
	{
		// The first entry with the same account is taken out and added again at the end, so its
		// other fields are kept; a new entry gets only account and password. Example: [a, b, c]
		// with SaveAccount(a) gives [b, c, a].
		AccountData data = accounts.Find(delegate (AccountData item) { return item.account == iAccount; });
		if (data == null)
		{
			data = new AccountData();
			data.account = iAccount;
		}
		else
		{
			accounts.Remove(data);
		}
		data.password = iPassword;
		accounts.Add(data);
		Save();
	}

	public void RemoveAccount(string iAccount)
	{
		// Removes every entry with that account name, then saves even if none matched.
		accounts.RemoveAll(delegate (AccountData item) { return item.account == iAccount; });
		Save();
	}

	public void Load()
	{
		if (!PlayerPrefs.HasKey(PREFS_KEY))
		{
			return;
		}
		// Populates this instance in place, so fields absent from the stored JSON keep their
		// current values.
		JsonConvert.PopulateObject(PlayerPrefs.GetString(PREFS_KEY), this, JsonSettings);
	}

	public void Save()
	{
		PlayerPrefs.SetString(PREFS_KEY, JsonConvert.SerializeObject(this, JsonSettings));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Replace makes Load swap in new lists and dictionaries instead of adding the stored entries
	/// to those already there.
	/// </summary>
	private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
	{
		ContractResolver = new FieldContractResolver(),
		ObjectCreationHandling = ObjectCreationHandling.Replace,
	};

	/// <summary>
	/// Writes fields only: engine values such as Vector3 also have computed properties that
	/// refer back to their own type.
	/// </summary>
	private class FieldContractResolver : DefaultContractResolver
	{
		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			List<MemberInfo> members = new List<MemberInfo>();
			foreach (FieldInfo field in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// For Setting, only public fields and fields marked JsonProperty are kept; nested
				// types such as AccountData get all their instance fields, private ones included.
				if (field.IsPublic || field.IsDefined(typeof(JsonPropertyAttribute), false) || objectType != typeof(Setting))
				{
					members.Add(field);
				}
			}
			return members;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			// Forcing both flags lets every listed field be read and written, including private or
			// readonly fields the base resolver would leave read-only.
			property.Readable = true;
			property.Writable = true;
			return property;
		}
	}
}
