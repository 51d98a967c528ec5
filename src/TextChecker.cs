/*
 * Validates user-entered text against the regex patterns declared here, with an optional length
 * range in which each character above U+00FF counts twice. Any space, tab, form feed or newline
 * makes a check fail, whatever the pattern.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class TextChecker
{
    public const string FullWidth = @"[^\x00-\xFF]";//大於一個字節的符號都是全角符號
    public const string AlphaNumeric = @"^[a-zA-Z0-9]*$";//大小寫字母+數字
    public const string Alphabetic = @"^[a-zA-Z]*$";//大小寫字母
    public const string Digits = @"^[0-9]*$";
    /// <summary>
    /// Because the address is wrapped in (...)*, an empty string also matches, as it does for
    /// IPAddress and the other anchored * patterns here.
    /// </summary>
    public const string Emails = @"^([a-zA-Z0-9._%-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4})*$";
    public const string IPAddress = @"^((?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?))*$";
    /// <summary>
    /// This pattern is unanchored, so it matches when any single character in the range appears
    /// anywhere in the input.
    /// </summary>
    public const string Chinese = @"[\u4E00-\u9FA5]";//中文
    public const string Account = @"^\w*$";//帳號字母數字底線
    public const string Passwords = @"^\w*$";//密碼字母數字底線
    public const string Name = @"^[\u4E00-\u9FA5a-zA-Z0-9_]*$";

    /// <summary>
    /// 檢查輸入字串是否"正確"
    /// </summary>
    /// <param name="input">被檢查的字串</param>
    /// <param name="pattern">正規表達式的樣式</param>
    /// <param name="minLength">字串長度的下界</param>
    /// <param name="maxLength">字串長度的上界</param>
    /// <returns>布林值</returns>
    public static bool Check(string input, string pattern, int minLength = 0, int maxLength = 0)
    {
        int length = input.Length;
        //除了匹配基本的半形字元，也要匹配大於1byte的全型字元
        length += Regex.Matches(input, FullWidth).Count;//Regex.Matches(要比對的字串, 規則).Count;
        // A bound of zero disables that side of the check. For example, "ab中" has length 3 plus 1
        // full-width match, giving 4, so it fails when minLength is 5.
        if (minLength > 0 && length < minLength)
        {
            return false;
        }

        if (maxLength > 0 && length > maxLength)
        {
            return false;
        }
        bool result = Regex.IsMatch(input, pattern);

        if (Regex.IsMatch(input, @"[ \f\t\n\r]"))  // with space is not allowed.
            result = false; 

        return result;
    }

    /// <summary>
    /// 檢查輸入字串是否"正確"
    /// </summary>
    /// <param name="input">被檢查的字串</param>
    /// <param name="pattern">正規表達式的樣式</param>
    /// <returns>布林值</returns>
    public static bool CheckRegular(string input, string pattern)
    {
        bool result = Regex.IsMatch(input, pattern);

        if (Regex.IsMatch(input, @"[ \f\t\n\r]"))  // with space is not allowed.
            result = false;

        return result;
    }

    public static int GetLength (string text)
    {
        return text.Length + Regex.Matches(text, FullWidth).Count;
    }

}
