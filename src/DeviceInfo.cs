using System.Text;
using UnityEngine;

/// <summary>
/// Rates the device by its memory, for cache budgets and the automatic quality.
/// </summary>
public class DeviceInfo : Singleton<DeviceInfo>
{
	public enum Level
	{
		LOW,
		MIDDLE,
		HIGH,
	}

	// Megabytes.
	private const int SYSTEM_MEMORY_HIGH = 2048;
	private const int SYSTEM_MEMORY_MIDDLE = 1024;
	private const int GRAPHICS_MEMORY_HIGH = 512;
	private const int GRAPHICS_MEMORY_MIDDLE = 256;

	public Level GetSystemMemoryLv()
	{
		return GetLevel(SystemInfo.systemMemorySize, SYSTEM_MEMORY_HIGH, SYSTEM_MEMORY_MIDDLE);
	}

	public Level GetGraphicsMemoryLv()
	{
		return GetLevel(SystemInfo.graphicsMemorySize, GRAPHICS_MEMORY_HIGH, GRAPHICS_MEMORY_MIDDLE);
	}

	/// <summary>
	/// The sum of both levels: 0 for a low device up to 4 for a high one.
	/// </summary>
	public int CalScore()
	{
		return (int)GetSystemMemoryLv() + (int)GetGraphicsMemoryLv();
	}

	public string GetDeviceSummary()
	{
		return string.Format("{0} ({1}) RAM:{2} VRAM:{3}", SystemInfo.deviceModel, SystemInfo.operatingSystem, GetSystemMemoryLv(), GetGraphicsMemoryLv());
	}

	public string ShowDetail()
	{
		StringBuilder builder = new StringBuilder();
		builder.AppendLine("deviceModel: " + SystemInfo.deviceModel);
		builder.AppendLine("operatingSystem: " + SystemInfo.operatingSystem);
		builder.AppendLine("systemMemorySize: " + SystemInfo.systemMemorySize);
		builder.AppendLine("graphicsMemorySize: " + SystemInfo.graphicsMemorySize);
		builder.Append("score: " + CalScore());
		return builder.ToString();
	}

	private static Level GetLevel(int iSize, int iHigh, int iMiddle)
	{
		if (iSize >= iHigh)
		{
			return Level.HIGH;
		}
		return iSize >= iMiddle ? Level.MIDDLE : Level.LOW;
	}
}
