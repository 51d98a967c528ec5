/// <summary>
/// The immune flag's bits (EImmuneFlag) under the name the mixed verifier reads them by.
/// </summary>
public enum EStatusImmune
{
	Vampire = (int)EImmuneFlag.Vampire,
}
