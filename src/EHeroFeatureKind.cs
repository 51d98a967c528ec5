/// <summary>
/// Indexes of Consts.HeroFeatureStrIndex; Kind is the first hero kind text, 20059.
/// </summary>
public enum EHeroFeatureKind
{
	Kind = 1
}
