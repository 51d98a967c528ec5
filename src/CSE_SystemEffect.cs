/// <summary>
/// An effect that the system effect manager runs.
/// </summary>
public abstract class CSE_SystemEffect
{
	protected CSystemEffectManager m_Manager;

	protected CSE_SystemEffect(CSystemEffectManager manager)
	{
		m_Manager = manager;
	}

	public virtual void Start()
	{
	}

	/// <summary>
	/// Returns false once the effect is done.
	/// </summary>
	public abstract bool Update(float deltaTime);
}
