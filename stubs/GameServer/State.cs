// Stand-in for the game server: what it keeps, in one JSON file under its data folder: the accounts
// and their passwords, the roles and what each role owns. Each area's file adds the fields it keeps
// to RoleState (a partial class) and fills them in its handlers. The game's own structs (RoleData,
// WarriorSaveData, ...) are kept as they are, field by field.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public partial class ServerState
{
	// Role ids stay clear of the ids a battle gives its own units (1 to 3 the team, 4 the friend, from
	// 5 the NPCs, 1001 and up the PvP sides).
	public uint NextRoleId = 10001;
	public uint NextGuestNo = 1;
	public List<AccountState> Accounts = new List<AccountState>();
	public List<RoleState> Roles = new List<RoleState>();

	[JsonIgnore]
	public string FilePath;

	private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
	{
		ContractResolver = new FieldsResolver(),
		Formatting = Formatting.Indented,
		ObjectCreationHandling = ObjectCreationHandling.Replace,
	};

	public static ServerState Load(string path)
	{
		ServerState state = File.Exists(path) ? JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(path), s_Settings) : new ServerState();
		state.FilePath = path;
		return state;
	}

	public void Save()
	{
		string temp = FilePath + ".tmp";
		File.WriteAllText(temp, JsonConvert.SerializeObject(this, s_Settings));
		File.Move(temp, FilePath, true);
	}

	public AccountState FindAccount(string account)
	{
		return Accounts.Find(a => a.Account == account);
	}

	public RoleState FindRole(string account, ushort serverId)
	{
		return Roles.Find(r => r.Account == account && r.ServerId == serverId);
	}

	public RoleState FindRole(uint roleId)
	{
		return Roles.Find(r => r.Id == roleId);
	}

	public RoleState FindRoleByName(string name)
	{
		return Roles.Find(r => r.Name == name);
	}
}

public class AccountState
{
	public string Account;
	public string Password;
	public bool Guest;
}

/// <summary>
/// A role and what it owns. Each area adds its own fields in its own file.
/// </summary>
public partial class RoleState
{
	public uint Id;
	public string Account;
	public ushort ServerId;
	public string Name;
	public byte Gender;
	public RoleData Data = new RoleData();
	public List<HeroState> Heroes = new List<HeroState>();
	public DeploySaveData Team;
	public ushort BagLimit = 100;
	public List<BagItem> Bag = new List<BagItem>();
	/// <summary>
	/// The flags of RDBFlagS: keys up to 3000 are bits, larger ones event statuses.
	/// </summary>
	public SortedDictionary<ushort, uint> Flags = new SortedDictionary<ushort, uint>();

	public HeroState FindHero(ushort npcId)
	{
		return Heroes.Find(h => h.Data.npcId == npcId);
	}
}

public class HeroState
{
	public WarriorSaveData Data;
	public WarriorSaveBagData Bag;
}

/// <summary>
/// An item in the bag: which bag (1-based), its slot and the item.
/// </summary>
public class BagItem
{
	public byte BagNo = 1;
	public byte Slot;
	public ItemSaveData Item = new ItemSaveData();
}

/// <summary>
/// Public and private fields, in declaration order; no properties (the game's structs compute some
/// from the client's tables).
/// </summary>
public class FieldsResolver : DefaultContractResolver
{
	protected override List<MemberInfo> GetSerializableMembers(Type objectType)
	{
		return objectType.GetFields(BindingFlags.Public | BindingFlags.Instance)
			.Where(f => !f.IsDefined(typeof(JsonIgnoreAttribute)))
			.OrderBy(f => f.MetadataToken).Cast<MemberInfo>().ToList();
	}

	protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
	{
		IList<JsonProperty> properties = base.CreateProperties(type, MemberSerialization.Fields);
		foreach (JsonProperty property in properties)
		{
			property.Readable = true;
			property.Writable = true;
		}
		return properties;
	}
}
