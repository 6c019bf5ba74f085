/*
 * Exposes a GoogleAnalyticsV4 reference assigned through its public field.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class MyGA : MonoBehaviour
{
	public GoogleAnalyticsV4 googleAnalytics;
}
