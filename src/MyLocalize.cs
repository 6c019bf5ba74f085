using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Replaces a UI Text's content with its translation, once, from Start.
/// </summary>
public class MyLocalize : MonoBehaviour
{
    public string key;
    public bool UpperCase = false;
    private bool mStarted = false;
    i18n Translator;

    // Use this for initialization
    void Start()
    {
        Translator = i18n.GetInstance();
        mStarted = true;
        OnLocalize();
    }

    void OnLocalize()
    {
        Text label = this.gameObject.GetComponent<Text>();

        // If we still don't have a key, use the label's text as the key
        if (string.IsNullOrEmpty(key) && label != null) key = label.text;

        string val = Translator.getTranslation(key);

        if (UpperCase)
        {
            val = val.ToUpper();
        }

        // Without a key the label is left as is. With a key, a Text component must be present.
        if (!string.IsNullOrEmpty(key))
        {
            label.text = val;

        }
    }
}
