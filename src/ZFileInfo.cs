/// <summary>
/// One file of a package: its name and the size of its compressed bytes.
/// </summary>
public class ZFileInfo
{
	public string name;
	public int cmpSize;
}
