/// <summary>
/// Base of the data pool tables.
/// </summary>
public class CDataPoolTable
{
}
