/// <summary>
/// Gives UI the value 5, which EffectLayer's Dialog also uses.
/// </summary>
public enum ESceneEffect
{
	UI = 5,
}
