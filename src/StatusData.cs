/// <summary>
/// One row of the status effect table, read by DataReader.ReadStatusData.
/// </summary>
public class StatusData
{
	public ushort Id;
	public bool IsGood;
	public ushort GroupID;
	public EStatusReplaceRule ReplaceRule;
	public EStatusKind Kind;
	public ushort DurationFormula;
	public ushort IntervalFormula;
	public EDamageType hurtKind;
	public ushort hurtValueFormula;
	[myatt(3)]
	public AttributeEffect[] attributeAdd;
	public ushort VampireRateFormula;
	[myatt(2)]
	public SkillEffect[] effects;
	public EStatusAnimation roleAnimation;
	public ushort roleScale;
	public byte roleColor;
	public byte roleAlpha;
	public bool CannotRemove;
	public ushort icon;
	public byte priority;

	public bool isDebuff
	{
		get
		{
			return !IsGood;
		}
	}

	/// <summary>
	/// Damage statuses hurt over time.
	/// </summary>
	public bool isDOT
	{
		get
		{
			return Kind == EStatusKind.Damage;
		}
	}
}
