using System;
using System.Linq;
using UnityEngine;

public static class ColorUtil
{
    #region Define
    private const string END_COLOR = "[-]";
    #endregion

    #region Variable
    //<summary> (255,255,255,255) 白 </summary>
    public static Color White = new Color(255, 255, 255, 255) / 255;
    //<summary> (247,242,212,255) 米白 </summary>
    public static Color OffWhite = new Color(247, 242, 212, 255) / 255;
    //<summary> ( 33, 27, 20,255) 黑 </summary>
    public static Color Black = new Color(33, 27, 20, 255) / 255;
    //<summary> (212, 84, 82,255) 紅 </summary> 
    public static Color Red = new Color(212, 84, 82, 255) / 255;
    //<summary> (254,244,138,255) 黃 </summary> 
    public static Color Yellow = new Color(254, 244, 138, 255) / 255;
    //<summary> (209,185,143,255) 咖啡 </summary> 
    public static Color Brown = new Color(209, 185, 143, 255) / 255;
    //<summary> (255,206,  0,255) 橘 </summary> 
    public static Color Orange = new Color(255, 206, 0, 255) / 255;
    //<summary> ( 76,170, 50,255) 綠 </summary> 
    public static Color Green = new Color(76, 170, 50, 255) / 255;
    //<summary> ( 96,191,234,255) 藍 </summary> 
    public static Color Blue = new Color(96, 191, 234, 255) / 255;
    //<summary> (232,123,249,255) 紫</summary> 
    public static Color Purple = new Color(232, 123, 249, 255) / 255;
    #endregion

    /// <summary>
    /// 染色包含換行
    /// </summary>
    /// <param name="context">染色文章</param>
    /// <param name="clr">顏色</param>
    /// <returns>"[efefef]Context[-]"</returns>
    public static string WithColor(this string context, Color clr)
    {
        // Produces [rrggbb]text[-]. Alpha is not written, and [-] ends the color.
        return string.Format("[{0}]{1}{2}", ToHex(clr), context, END_COLOR);
    }

    public static string ToHex(this Color clr)
    {
        // Math.Min caps components above 1 at 255. The cast truncates, so 0.5 gives 127.5, which
        // becomes 127 (7f).
        byte r = (byte)Math.Min((clr.r * 255f), 255f);
        byte g = (byte)Math.Min((clr.g * 255f), 255f);
        byte b = (byte)Math.Min((clr.b * 255f), 255f);
        // Two lowercase hex digits per channel. Red gives d45452.
        return string.Format("{0:x2}{1:x2}{2:x2}", r, g, b);
    }
}
