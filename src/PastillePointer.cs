/*
 * Holds an inspector-set array of badge objects and exposes the last awakened instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class PastillePointer : MonoBehaviour {

    static PastillePointer instance;
    private void Awake()
    {
        instance = this;
    }

    public static PastillePointer GetInstance()
    {
        return instance;
    }

    public GameObject[] pastille;

}
