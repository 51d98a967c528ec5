/// <summary>
/// Small contracts: an indexable item, a red-dot observer and subject pair keyed by observe kind,
/// and a world-map UI opened with loose parameters.
/// </summary>
public interface ICanIndex
{
	int AryIndex { get; set; }
}

public interface IRedDotObserver
{
	void UpdateData(int iObserveKind);
}

public interface IRedDotSubject
{
	void AddObserver(IRedDotObserver iAddUI, ERedDotInfo iObserveKind);
	void RemoveObserver(IRedDotObserver iRemoveUI, ERedDotInfo iObserveKind);
	void SendMessage(int iObserveKind);
}

public interface IWorldMapUI
{
	void OpenUI(params object[] iParamList);
	void DoneDisplayUI();
}
