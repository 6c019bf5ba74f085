/*
 * Provides a lazily created singleton that counts frame time and raises TimeOut once the elapsed
 * time passes TimeOutDuration, after which counting stops.
 */
using UnityEngine;

public class MyGameCenter : MonoBehaviour
{
    public string PlayerId = "";
    public string PlayerNickname = "";
    public string PortailName = "";
    public float TimeOutDuration = 3f;
    public bool Success = false;
    public bool TimeOut = false;
    public bool Ended = false;
    float ElapseTime = 0f;
    private static MyGameCenter Instance;

    void Awake()
    {
        Instance = this;
    }

    public static MyGameCenter GetInstance()
    {
        if (Instance == null)
        {
            Instance = new GameObject("MyGameCenter").AddComponent<MyGameCenter>();
        }
        return Instance;
    }

    void Update()
    {
		if (TimeOut)
		{
			return;
		}
		
        ElapseTime += Time.deltaTime;
        // With the default 3 seconds, TimeOut turns true on the first frame where the sum exceeds
        // 3.
        if (ElapseTime > TimeOutDuration)
        {
            TimeOut = true;
        }
    }
}
