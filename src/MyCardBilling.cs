/*
 * Handles a payment result given as a JSON string and, on success, asks the billing server to add
 * points using the auth code MyCardCash stored.
 */
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

public class MyCardBilling : MonoBehaviour
{
    void PayCompleted(string result)
    {
        Debug.Log(result);
        SDKResult aResult = JsonConvert.DeserializeObject<SDKResult>(result);

        // Only ReturnCode "1" together with PayResult "3" counts as paid; every other combination
        // shows message 621205.
        if (aResult.ReturnCode == "1" && aResult.PayResult == "3")
        {
            StartCoroutine(AddPoint());
        }
        else
        {
            UIs.AddCenterMessage(Text.Get(621205), false);
        }
    }

    IEnumerator AddPoint()
    {
        string aParam = string.Format("?authcode={0}", Singleton<MyCardCash>.Inst.mAuthCode);
        WWW aWWW = new WWW("http://worldstorebilling.lorletix.net/mycard/addpoint.aspx" + aParam);
        yield return aWWW;
        // On a request error only a log line is written and no message is shown; the response text
        // is never inspected.
        if (aWWW.error != null)
        {
            Debug.LogError(aWWW.error);
            yield break;
        }

        UIs.AddCenterMessage(Text.Get(621206), false);

        yield break;
    }
}
