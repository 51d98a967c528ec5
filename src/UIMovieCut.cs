/*
 * Shows one text or image element per open call and plays the attached animation. OnOpenUI reads
 * up to eight positional parameters and hands them to SetContent, which writes them into one of
 * two labels or two textures and enables that element. CloseCurrentUse clears and hides a single
 * element, or for All every element plus the skip button. Closing the UI always goes through the
 * All case. SkipSequence clears the same way and then asks SquencerMgr to skip.
 */
using System;
using UnityEngine;

public class UIMovieCut : UIController
{
    public Animation m_Animation;

    public UILabel Label_Normal;
    public UILabel Label_Calligraphy;

    public UITexture Sprite_Texture1;
    public UITexture Sprite_Texture2;
    
    public GameObject m_SkipButton;
    
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Skip button visibility is decided once, before base.OnOpenUI, so a dialog that appears
        // later does not change it.
        if (UIs.Visible<UIDialog>())
        {
            m_SkipButton.SetActive(false);
        }
        else
        {
            m_SkipButton.SetActive(true);
        }
        base.OnOpenUI(callByPrevius, paramList);

        // Defaults for a short paramList: kind None makes SetContent change no element, the color
        // is white, and the size, width and height are zero.
        EMovieKind tMovieKind = EMovieKind.None;
        string tContent = string.Empty;

        float tPositionX = 0;
        float tPositionY = 0;

        int tSize = 0;
        Color tColor = Color.white;

        int tWidth = 0;
        int tHeight = 0;

        // Parameters are positional: [0] kind, [1] content, [2] x, [3] y, [4] font size, [5]
        // color, [6] width, [7] height. Each is read only when the array is long enough. For
        // example, a 2-element array sets kind and content and leaves the position at 0,0.
        if (paramList.Length >= 1)
        {
            // The first value is unboxed as byte before the enum cast, so a boxed int here throws
            // InvalidCastException.
            tMovieKind = (EMovieKind)(byte)paramList[0];
        }
        if (paramList.Length >= 2)
        {
            tContent = (string)paramList[1];
        }
        if (paramList.Length >= 3)
        {
            // Unboxing needs the exact type: a boxed int or double in a float slot, or a float in
            // an int slot, throws.
            tPositionX = (float)paramList[2];
        }
        if (paramList.Length >= 4)
        {
            tPositionY = (float)paramList[3];
        }
        if (paramList.Length >= 5)
        {
            tSize = (int)paramList[4];
        }
        if (paramList.Length >= 6)
        {
            tColor = (Color)paramList[5];
        }
        if (paramList.Length >= 7)
        {
            tWidth = (int)paramList[6];
        }
        if (paramList.Length >= 8)
        {
            tHeight = (int)paramList[7];
        }

        SetContent(tMovieKind, tContent, tPositionX, tPositionY, tSize, tColor, tWidth, tHeight);
        // Unity's object test means a missing or destroyed Animation just skips playback.
        if (m_Animation)
            m_Animation.Play();
    }

    protected override bool OnCloseUI(object[] iParamList)
    {
        // Resetting every element on close means the next open starts from hidden, empty widgets.
        CloseCurrentUse(EMovieKind.All);
        return base.OnCloseUI(iParamList);
    }

    public void SetContent(EMovieKind iMovieKind, string iContent, float iPositionX, float iPositionY, int iSize, Color iColor, int iWidth, int iHeight)
    {
        // The main UI camera is enabled on every call, even for kinds that fall outside the
        // switch.
        UICamera.mainCamera.enabled = true;
        // Only the four element kinds are handled, so None or All change nothing here. Labels use
        // size and color, while textures use width and height instead and pass iContent to
        // TextureManager.Load together with the target texture.
        switch (iMovieKind)
        {
            case EMovieKind.Label_Normal:
                Label_Normal.transform.localPosition = new Vector3(iPositionX, iPositionY, 0);
                Label_Normal.text = iContent;
                Label_Normal.color = iColor;
                Label_Normal.fontSize = iSize;
                Label_Normal.enabled = true;
                break;
            case EMovieKind.Label_Calligraphy:
                Label_Calligraphy.transform.localPosition = new Vector3(iPositionX, iPositionY, 0);
                Label_Calligraphy.text = iContent;
                Label_Calligraphy.color = iColor;
                Label_Calligraphy.fontSize = iSize;
                Label_Calligraphy.enabled = true;
                break;

            case EMovieKind.Sprite_Texture1:
                TextureManager.Load(iContent, Sprite_Texture1);
                Sprite_Texture1.transform.localPosition = new Vector3(iPositionX, iPositionY, 0);
                Sprite_Texture1.width = iWidth;
                Sprite_Texture1.height = iHeight;
                Sprite_Texture1.enabled = true;
                break;
            case EMovieKind.Sprite_Texture2:
                TextureManager.Load(iContent, Sprite_Texture2);
                Sprite_Texture2.transform.localPosition = new Vector3(iPositionX, iPositionY, 0);
                Sprite_Texture2.width = iWidth;
                Sprite_Texture2.height = iHeight;
                Sprite_Texture2.enabled = true;
                break;
        }
    }

    /// <summary>
    /// A single kind clears only its own element; only All also hides the skip button. Labels lose
    /// their text and textures drop their mainTexture reference.
    /// </summary>
    public void CloseCurrentUse(EMovieKind iMovieKind)
    {
        switch (iMovieKind)
        {
            case EMovieKind.Label_Normal:
                Label_Normal.text = String.Empty;
                Label_Normal.enabled = false;
                break;
            case EMovieKind.Label_Calligraphy:
                Label_Calligraphy.text = String.Empty;
                Label_Calligraphy.enabled = false;
                break;
            case EMovieKind.Sprite_Texture1:
                Sprite_Texture1.mainTexture = null;
                Sprite_Texture1.enabled = false;
                break;
            case EMovieKind.Sprite_Texture2:
                Sprite_Texture2.mainTexture = null;
                Sprite_Texture2.enabled = false;
                break;
            case EMovieKind.All:
                Label_Normal.text = String.Empty;
                Label_Calligraphy.text = String.Empty;

                Sprite_Texture1.mainTexture = null;
                Sprite_Texture2.mainTexture = null;

                Label_Normal.enabled = false;
                Label_Calligraphy.enabled = false;

                Sprite_Texture1.enabled = false;
                Sprite_Texture2.enabled = false;
                
                m_SkipButton.SetActive(false);
                break;
        }
    }
    
    /// <summary>
    /// Clears everything before telling SquencerMgr to skip, so no element stays visible after the
    /// skip.
    /// </summary>
    public void SkipSequence()
    {
        CloseCurrentUse(EMovieKind.All);
        SquencerMgr.Skip();
    }
}
