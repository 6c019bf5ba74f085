/*
 * Static helpers that send one named token to the server or request all tokens through
 * GetWWWCrypt. Both return immediately, without contacting the server, when Config's saveServer
 * flag is off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Token : MonoBehaviour
{
    public static string urlSave = "gateway.php?action=token_save";
    public static string urlGet = "gateway.php?action=token_get";
    public static string urlGetAll = "gateway.php?action=token_getall";

    public static void Save(string tokenName, string tokenValue)
    {
        if (!Config.GetInstance().saveServer)
        {
            return;
        }
        GetWWWCrypt sv = GetWWWCrypt.GetInstance();
        SortedDictionary<string, string> post = new SortedDictionary<string, string>();
        post.Add("token_name",tokenName);
        post.Add("token_value",tokenValue);
        // Save does not wait on the result: its success and failure callbacks both ignore it.
        sv.POST(urlSave, post, (SortedDictionary<string, string> SD2) =>
        {
        }, () => { });
    }

    public static void Get(string tokenName)
    {
    }

    public static void GetAll(GetWWWCrypt.CallbackEventHandler callback)
    {
        if (!Config.GetInstance().saveServer)
        {
            return;
        }
        GetWWWCrypt sv = GetWWWCrypt.GetInstance();
        SortedDictionary<string, string> post = new SortedDictionary<string, string>();
        // The caller's callback is not invoked when saveServer is off or when the request fails,
        // because the failure handler is empty.
        sv.POST(urlGetAll, post, callback, () => { });
    }
}
