/*
 * Records a friend's visit: name, time as a double, develope and money.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR


public class FriendComeSave
{
    public string name;
    public double time;
    public uint develope;
    public uint money;
}
