/*
 * Provides the device identifier from SystemInfo.deviceUniqueIdentifier, its MD5.Md5Sum hash and
 * the first seven characters of that hash. Each is computed on first request and then served from
 * a static field. Start only logs values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UniqueId : MonoBehaviour
{
    private static string id="";
    private static string idShort="";
    private static string idHash="";
    // Use this for initialization
    void Start()
    {
        Debug.Log("UNIQUE ID "+SystemInfo.deviceUniqueIdentifier+" "+Joueur.GetIDFA());
    }

    public static string GetUniqueIdShort()
    {
        if (idShort == "")
        {
            // Substring throws if the hash is shorter than seven characters.
            idShort = GetUniqueIdHash().Substring(0, 7);
        }
        return idShort;
    }

    public static string GetUniqueId()
    {
        if (id=="") 
        {
            id = SystemInfo.deviceUniqueIdentifier;
        }
        return id;
    }

    public static string GetUniqueIdHash()
    {
        if (idHash == "")
        {
            idHash = MD5.Md5Sum(GetUniqueId());
        }
        return idHash;
    }

}
