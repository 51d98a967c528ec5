//[用來記錄大廳伺服器列表僅]
public class ServerData
{
    public ushort Id;

    public string address;

    public int port;

    public string name;

    public byte state;

    /// <summary>
    /// Starts with zero ids, port and flags, and empty strings.
    /// </summary>
    public ServerData()
    {
        Id = 0;
        address = string.Empty;
        port = 0;
        name = string.Empty;
        state = 0;
    }

    /// <summary>
    /// Each flag property reads a different index of state through Function.GetFlag: 1 for
    /// recommend, 2 for hot and 3 for new.
    /// </summary>
    public bool isRecommend
    {
        get
        {
            return Function.GetFlag(state, 1);
        }
    }

    public bool isHot
    {
        get
        {
            return Function.GetFlag(state, 2);
        }
    }

    public bool isNew
    {
        get
        {
            return Function.GetFlag(state, 3);
        }
    }
}
