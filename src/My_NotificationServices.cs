using UnityEngine;
#if UNITY_IPHONE
using UnityEngine.iOS;
#endif

public class My_NotificationServices
{
    public My_NotificationServices()
    {
    }
}
