using System;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class BasicText
{
    #region Variable;
    private TextAsset m_TextAsset;
    private GameVersion m_Version;

    /// <summary>
    /// Indexed by the byte value of GameVersion, so entries must stay in enum order: Taiwan (1)
    /// maps to the second entry, and None (0) maps to an empty path.
    /// </summary>
    private string[] m_FileLocation = new string[] 
    { 
        string.Empty,                   //None
        "Data/Text/BasicText_TW",       //Taiwan
        "Data/Text/BasicText_HK",       //HongKong
        "Data/Text/BasicText_VN",       //VietNam
    };

    private string m_FilePath;

    /// <summary>
    /// Splitting on both '\r' and '\n' with RemoveEmptyEntries handles CRLF and LF files alike, but
    /// it also drops blank lines, so a blank line in the file shifts every later index.
    /// </summary>
    private char[] m_Separator = { '\r', '\n' };

    private string[] m_TextAy;
    #endregion

    #region enum
    public enum GameVersion
    {
        None,
        Taiwan,
        HongKong,
        VietNam,
    }
    #endregion

    public void Start()
    {
        m_Version = GameVersion.HongKong;

        if (m_Version == GameVersion.None)
        {
            D.Log("Choose Language First");
            return;
        }

        // Example: HongKong has byte value 2, which selects "Data/Text/BasicText_HK".
        m_FilePath = m_FileLocation[(byte)m_Version];

        m_TextAsset = Resources.Load<TextAsset>(m_FilePath);
        m_TextAy = m_TextAsset.text.Split(m_Separator, StringSplitOptions.RemoveEmptyEntries);

        EveryoneGetInHere();
    }

    /// <summary>
    /// The file must hold at least 24 non-empty lines, because indices 0 to 23 are read in this
    /// fixed order.
    /// </summary>
    private void EveryoneGetInHere()
    {
        //CheckNetWork
        Text.RetryInternet = m_TextAy[0];
        Text.Retry = m_TextAy[1];

        //Version
        Text.FirstDownload = m_TextAy[2];
        Text.RMSCheck = m_TextAy[3];
        Text.RMSDownload = m_TextAy[4];
        Text.RMSCompress = m_TextAy[5];

        Text.GameVersionError = m_TextAy[6];
        Text.DataVersionError = m_TextAy[7];

        //ConnectCheck
        Text.FTPCheckErrorTitle = m_TextAy[8];
        Text.FTPCheckError = m_TextAy[9];
        Text.LoadCheckError = m_TextAy[10];
        Text.LoadDataError = m_TextAy[11];

        //UICheckBox
        Text.Determine = m_TextAy[12];
        Text.VerError = m_TextAy[13];

        Text.LeaveTheGame = m_TextAy[14];
        Text.LeaveTheGameError = m_TextAy[15];

        //UICheckBoxDouble
        Text.Cancel = m_TextAy[16];

        //CheckSth
        Text.NetworkCheckErrorTitle = m_TextAy[17];
        Text.NetworkCheckError = m_TextAy[18];

        //UlteIcon
        Text.DLBox_Title = m_TextAy[19];
        Text.DLBox_Sample = m_TextAy[20];
        Text.DLBox_Normal = m_TextAy[21];
        Text.DLBox_Full = m_TextAy[22];
        Text.DLBox_AUTO = m_TextAy[23];
    }
}
