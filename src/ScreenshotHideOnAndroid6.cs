using UnityEngine;

public class ScreenshotHideOnAndroid6 : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Hidden on API level 23 (Android 6.0) and later.
        if (AndroidVersion.GetSDKLevel() >= 23)
        {
            this.gameObject.SetActive(false);
        }
    }


}
