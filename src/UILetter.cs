/*
 * Mailbox screen over Letter's mail list. ShowList draws every mail that is not Invisible and
 * keeps the selection only while it is still listed, and ShowMail fills the detail pane for it.
 * Clicks send state or delete packets but do not change the list here. Update instead spots
 * changes in Letter through a signature of ids and states and redraws when it differs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 信箱: Letter 的信件列表與選中的那封信. 讀信送 30-2 改狀態(領附件時改成已領), 刪信送 30-3; 列表隨回應更新.
/// </summary>
public class UILetter : UIController
{
    public UIGrid m_Grid;
    public GameObject m_RowSample;          // 子物件 Label_Title, Label_Sender, 未讀時顯示的 Unread
    public UIScrollView m_ScrollView;
    public UILabel m_Lab_Title;
    public UILabel m_Lab_Content;
    public UIItemFrame[] m_AttachFrames;    // 附件, 依 RewardDataAry 的順序
    public GameObject m_Btn_Gain;
    public GameObject m_Btn_Delete;

    private List<GameObject> m_Rows = new List<GameObject>();
    private List<MailData> m_ShowList = new List<MailData>();
    private MailData m_Selected;
    /// <summary>
    /// Signature of the list last drawn; Update compares it with the current list every frame.
    /// </summary>
    private int m_ShownSignature;

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        m_Selected = null;
        ShowList();
        base.OnOpenUI(callByPrevius, paramList);
    }

    // 信件被改狀態或刪掉時(回應只更新 Letter), 重新排列表.
    void Update()
    {
        if (Signature() != m_ShownSignature)
        {
            ShowList();
        }
    }

    private int Signature()
    {
        // Starting from the count and folding in each mail's id and state means a change in any of
        // them changes the value. For example, one mail with id 5 and a state whose value is 1
        // gives 1 × 31 + 20 + 1 = 52.
        int signature = Singleton<Letter>.Inst.m_MailList.Count;
        foreach (MailData mail in Singleton<Letter>.Inst.m_MailList)
        {
            signature = signature * 31 + mail.Id * 4 + (int)mail.State;
        }
        return signature;
    }

    private void ShowList()
    {
        m_ShownSignature = Signature();
        // Invisible mails are left out, so a row's position follows this filtered list, not
        // Letter's list.
        m_ShowList = Singleton<Letter>.Inst.m_MailList.FindAll(mail => mail.State != EMailState.Invisible);
        for (int i = m_Rows.Count; i < m_ShowList.Count; i++)
        {
            GameObject row = NGUITools.AddChild(m_Grid.gameObject, m_RowSample);
            // The row's name is its position, which OnClick_Mail parses to find its mail; rows are
            // created in order, so the name stays right when rows are reused.
            row.name = i.ToString();
            UIEventListener.Get(row).onClick = OnClick_Mail;
            m_Rows.Add(row);
        }
        for (int i = 0; i < m_Rows.Count; i++)
        {
            m_Rows[i].SetActive(i < m_ShowList.Count);
            if (i < m_ShowList.Count)
            {
                m_Rows[i].transform.Find("Label_Title").GetComponent<UILabel>().text = MailTitle(m_ShowList[i]);
                m_Rows[i].transform.Find("Label_Sender").GetComponent<UILabel>().text = m_ShowList[i].SenderName;
                m_Rows[i].transform.Find("Unread").gameObject.SetActive(!m_ShowList[i].IsRead);
            }
        }
        m_Grid.Reposition();
        // A selected mail that was deleted or hidden is dropped, so the detail pane clears.
        if (m_Selected != null && !m_ShowList.Contains(m_Selected))
        {
            m_Selected = null;
        }
        ShowMail();
    }

    private static string MailTitle(MailData iMail)
    {
        return iMail.TitleID != 0 ? Text.Get(iMail.TitleID) : iMail.Title;
    }

    private void ShowMail()
    {
        m_Lab_Title.text = m_Selected == null ? string.Empty : MailTitle(m_Selected);
        // A nonzero ContentID takes the text from the table; otherwise the mail's own content is
        // shown, the same rule MailTitle uses for the title.
        m_Lab_Content.text = m_Selected == null ? string.Empty : m_Selected.ContentID != 0 ? Text.Get(m_Selected.ContentID) : m_Selected.Content;
        for (int i = 0; i < m_AttachFrames.Length; i++)
        {
            // A frame is shown only when the mail has a reward at that position and its itemId is
            // nonzero.
            bool show = m_Selected != null && i < m_Selected.RewardDataAry.Length && m_Selected.RewardDataAry[i].itemId != 0;
            m_AttachFrames[i].gameObject.SetActive(show);
            if (show)
            {
                m_AttachFrames[i].SetLetterItemInfo(m_Selected.RewardDataAry[i]);
            }
        }
        // The claim button is hidden once the mail is in the ReadGain state.
        m_Btn_Gain.SetActive(m_Selected != null && m_Selected.IsHaveAttach && m_Selected.State != EMailState.ReadGain);
        m_Btn_Delete.SetActive(m_Selected != null);
    }

    private static void SendState(MailData iMail, EMailState iState)
    {
        Packet packet = new Packet();
        packet.Add(iMail.Id);
        packet.Add((byte)iState);
        ClientSocket.Send(30, 2, packet);
    }

    private void OnClick_Mail(GameObject iObj)
    {
        m_Selected = m_ShowList[int.Parse(iObj.name)];
        // Only unread mail sends a state change; the list redraws through Update once Letter
        // changes.
        if (m_Selected.State == EMailState.Unread)
        {
            SendState(m_Selected, EMailState.ReadNonGain);
        }
        ShowMail();
    }

    public void OnClick_Gain()
    {
        if (m_Selected != null)
        {
            SendState(m_Selected, EMailState.ReadGain);
        }
    }

    public void OnClick_Delete()
    {
        if (m_Selected == null)
        {
            return;
        }
        Packet packet = new Packet();
        packet.Add(m_Selected.Id);
        // Nothing is removed locally: the row goes away when Letter drops the mail and Update
        // notices.
        ClientSocket.Send(30, 3, packet);
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UILetter>();
        // 大廳的信件數在它的 UpdataUI 更新
        if (UIs.Visible<UIMain>())
        {
            UIs.GetUI<UIMain>().UpdataUI(true, true);
        }
    }
}
