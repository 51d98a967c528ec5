/*
 * Wraps the Facebook SDK in a singleton that handles init, login, logout, feed dialogs, screenshot
 * uploads and link posts. Callers pass bool callbacks, which are added into one delegate per
 * operation. When the SDK responds, the matching callback closes the waiting overlay, invokes that
 * delegate once with the outcome and resets it to null. If Feed or PostImage is called while
 * logged out, it logs in first and keeps the post parameters in feedData or m_Message, so the
 * login callback can finish the post. Screenshot sharing runs as a coroutine guarded by
 * m_IsShareImage and reports its outcome to UIRecord when that screen is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FBs : Singleton<FBs>
{
    public delegate void FBCallback(bool result);

    /// <summary>
    /// Holds a copy of the Feed arguments while a login is in progress, so FeedLoginCallback can
    /// open the same dialog afterwards; every string defaults to empty.
    /// </summary>
    public class FeedData
    {
        public Facebook.FacebookDelegate callback;
        public string toId = string.Empty;
        public string link = string.Empty;
        public string linkName = string.Empty;
        public string linkCaption = string.Empty;
        public string linkDescription = string.Empty;
        public string picture = string.Empty;
        public string mediaSource = string.Empty;
        public string actionName = string.Empty;
        public string actionLink = string.Empty;
        public string reference = string.Empty;

        public FeedData(string toId = "", string link = "", string linkName = "",
            string linkCaption = "", string linkDescription = "", string picture = "",
            string mediaSource = "", string actionName = "", string actionLink = "",
            string reference = "", Facebook.FacebookDelegate callback = null)
        {
            this.toId = toId;
            this.link = link;
            this.linkName = linkName;
            this.linkCaption = linkCaption;
            this.linkDescription = linkDescription;
            this.picture = picture;
            this.mediaSource = mediaSource;
            this.actionName = actionName;
            this.actionLink = actionLink;
            this.reference = reference;
            this.callback = callback;
        }
    }

    /// <summary>
    /// Combined delegates for every caller waiting on the current login or feed. Each is invoked
    /// once and then set to null, so the next request starts a new list.
    /// </summary>
    private FBCallback loginCallback;
    private FBCallback feedCallback;
    private FeedData feedData;

    /// <summary>
    /// True from the start of a capture until the upload result arrives; a second ShareImageToFB
    /// started in that window exits at once.
    /// </summary>
    private bool m_IsShareImage = false;
    private string m_Message = string.Empty;

    public string AppId
    {
        get { return FB.AppId; }
    }

    public string UserId
    {
        get { return FB.UserId; }
    }

    public string AccessToken
    {
        get { return FB.AccessToken; }
    }

    public bool IsLoggedIn
    {
        get { return FB.IsLoggedIn; }
    }

#region Initialization
    public void FBInit()
    {
        FB.Init(FBInitCallback);
    }

    private void FBInitCallback()
    {
        // Skips FB.ActivateApp when the URL-escaped operating system string contains either of
        // these two version substrings.
        if (WWW.EscapeURL(SystemInfo.operatingSystem).Contains("4.0.3") ||
            WWW.EscapeURL(SystemInfo.operatingSystem).Contains("4.0.4"))
        {
            return;
        }

        // 啟動Init APP Event
        FB.ActivateApp();
    }
#endregion


#region Logout
    public void Logout()
    {
        if (FB.IsLoggedIn)
        {
            FB.Logout();
        }
    }
#endregion


#region Login
    /// <summary>
    /// Login
    /// </summary>
    public void Login(FBCallback callback = null)
    {
        // When already logged in, no SDK call is made and no overlay is shown; the callback
        // receives IsLoggedIn right away.
        if (!FB.IsLoggedIn)
        {
            Singleton<FBs>.Inst.loginCallback += callback;

            UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);

            // Requests the publish_actions permission; LoginCallback closes the overlay opened
            // above.
            FB.Login("publish_actions", LoginCallback);
        }
        else
        {
            if (callback != null)
            {
                callback(FBs.Inst.IsLoggedIn);
            }
        }
    }

    private void LoginCallback(FBResult result)
    {
        // The overlay is closed before callbacks run, so they never see it still open.
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
        if (Singleton<FBs>.Inst.loginCallback != null)
        {
            // Passes the login state after the attempt rather than the FBResult, so a cancelled
            // login reports false.
            Singleton<FBs>.Inst.loginCallback(FBs.Inst.IsLoggedIn);
            Singleton<FBs>.Inst.loginCallback = null;
        }
    }
#endregion


#region Facebook Feed
    public void Feed(string toId = "", string link = "", string linkName = "",
        string linkCaption = "", string linkDescription = "", string picture = "",
        string mediaSource = "", string actionName = "", string actionLink = "",
        string reference = "", FBCallback callback = null)
    {
        // Subscribed before the branch so both paths report through it: the direct dialog and the
        // login-first path.
        feedCallback += callback;

        if (FB.IsLoggedIn)
        {
            UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);

            FB.Feed(
                toId: toId,
                link: link,
                linkName: linkName,
                linkCaption: linkCaption,
                linkDescription: linkDescription,
                picture: picture,
                mediaSource: mediaSource,
                actionName: actionName,
                actionLink: actionLink,
                reference: reference,
                callback: FeedCallback
            );
        }
        else
        {
            // FeedCallback is stored as the callback for the replayed dialog, so that dialog still
            // closes the overlay and notifies feedCallback.
            feedData = new FeedData(toId, link, linkName, linkCaption, linkDescription,
                picture, mediaSource, actionName, actionLink, reference, FeedCallback);

            UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);

            // Uses an empty permission scope, unlike Login, which asks for publish_actions.
            FB.Login(string.Empty, FeedLoginCallback);
        }
    }

    private void FeedLoginCallback(FBResult result)
    {
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);

        // A failed or cancelled login ends the feed request here with false.
        if (!FB.IsLoggedIn)
        {
            if (Singleton<FBs>.Inst.feedCallback != null)
            {
                Singleton<FBs>.Inst.feedCallback(false);
                Singleton<FBs>.Inst.feedCallback = null;
            }
        }
        else
        {
            // When feedData is null, the pending feedCallback is left as it is.
            if (feedData != null)
            {
                UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);

                FB.Feed(
                    toId: feedData.toId,
                    link: feedData.link,
                    linkName: feedData.linkName,
                    linkCaption: feedData.linkCaption,
                    linkDescription: feedData.linkDescription,
                    picture: feedData.picture,
                    mediaSource: feedData.mediaSource,
                    actionName: feedData.actionName,
                    actionLink: feedData.actionLink,
                    reference: feedData.reference,
                    callback: feedData.callback
                );
            }
        }
    }

    private void FeedCallback(FBResult result)
    {
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);

        if (Singleton<FBs>.Inst.feedCallback != null)
        {
            // Success means the SDK returned no error text; Error being null or empty both give
            // true.
            Singleton<FBs>.Inst.feedCallback(string.IsNullOrEmpty(result.Error));
            Singleton<FBs>.Inst.feedCallback = null;
        }
    }
#endregion


#region Facebook Post A Picture
    public void PostImage(string iMessage = "")
    {
        // Stored because the upload coroutine may only start after a login round-trip.
        m_Message = iMessage;
        if (FB.IsLoggedIn)
        {
            CoroutineMgr.StartCoroutineEx(ShareImageToFB());
        }
        else
        {
            Login(SharePicLoginResult);
        }
    }

    /// <summary>
    /// Login callback for PostImage. On failure it clears the share flag so a later attempt is not
    /// blocked.
    /// </summary>
    public void SharePicLoginResult(bool result)
    {
        if (result)
        {
            CoroutineMgr.StartCoroutineEx(ShareImageToFB());
        }
        else
        {
            m_IsShareImage = false;
        }
    }

    IEnumerator ShareImageToFB()
    {
        if(m_IsShareImage) yield break;
        m_IsShareImage = true;

        // Hides UIRecord's full-screen controller and waits a quarter second so the controller is
        // left out of the screenshot.
        if (UIs.Visible<UIRecord>())
        {
            UIs.GetUI<UIRecord>().m_Transform_FullScreenController.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.25f);
        }

        // ReadPixels must run after the frame finishes rendering, otherwise the screen buffer may
        // be incomplete.
        yield return new WaitForEndOfFrame();

        // The file name is the current time as a Windows file time, so each capture gets its own
        // numeric name.
        string _FileName = DateTime.Now.ToFileTime() + ".png";
        var _ScreenTexture = new Texture2D((int)Screen.width, (int)Screen.height, TextureFormat.RGB24, true);
        _ScreenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        _ScreenTexture.Apply();
        if (UIs.Visible<UIRecord>())
        {
            UIs.GetUI<UIRecord>().m_Transform_ShareWaiting.gameObject.SetActive(true);
        }

        // The PNG is saved under persistentDataPath and the same bytes are uploaded; the saved
        // file is not read back here.
        byte[] _DataToSave = _ScreenTexture.EncodeToPNG();
        string _Destination = System.IO.Path.Combine(Application.persistentDataPath, _FileName);
        System.IO.File.WriteAllBytes(_Destination, _DataToSave);


        WWWForm _FormData = new WWWForm();
        _FormData.AddBinaryData("image", _DataToSave, "image.png");
        _FormData.AddField("message", m_Message);

        // Posts the image and message to the user's photos; the result arrives in
        // ShareImageToFBResult.
        FB.API("me/photos", Facebook.HttpMethod.POST, ShareImageToFBResult, _FormData);
    }

    public void ShareImageToFBResult(FBResult iResult)
    {
        // The flag is cleared first so any outcome allows sharing again; the result reaches the UI
        // only if UIRecord is still visible.
        m_IsShareImage = false;
        if(iResult.Error != null && iResult.Error.Length > 0)
        {
            if (UIs.Visible<UIRecord>())
            {
                UIs.GetUI<UIRecord>().ShareToFacebookResult(false);
            }
        }
        else
        {
            if (UIs.Visible<UIRecord>())
            {
                UIs.GetUI<UIRecord>().ShareToFacebookResult(true);
            }
        }
    }

#endregion

#region Facebook Share
    public void FBShareLink(ushort iChapterID, string iStr, Facebook.FacebookDelegate iCallBack)
    {
        // An unknown chapter ID returns without ever calling iCallBack.
        if (!Singleton<Data>.Inst.m_RecallData.ContainsKey(iChapterID)) return;


        // Post fields are a fixed page link, the caller's message, the chapter's icon URL, and its
        // two titles localized through Text.Get.
        var data = new Dictionary<string, string>();

        data.Add("link", "https://www.facebook.com/examplegame");
        data.Add("message", iStr);
        data.Add("picture", Singleton<Data>.Inst.m_RecallData[iChapterID].ShareIconURL);
        data.Add("name", Text.Get(Singleton<Data>.Inst.m_RecallData[iChapterID].ShareMainTitle));
        data.Add("description", Text.Get(Singleton<Data>.Inst.m_RecallData[iChapterID].ShareSecondTitle));



        // iCallBack goes straight to the SDK. Unlike Feed, no waiting overlay is shown and the
        // login state is not checked here.
        FB.API("me/feed", Facebook.HttpMethod.POST, iCallBack, data);
    }
#endregion
}
