/*
 * Clicks story choice 0 automatically. Once the board reports tw_finish, a timer arms. After
 * waitBeforeClick seconds it clicks, then it waits until the flag drops before arming again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class autoplay : MonoBehaviour
{
    public GameObject[] ToHide;
    private bool clickInProgress = false;
    /// <summary>
    /// Flows 0 to 1 when the board is shown, 1 to 2 after the wait, and back to 0 once the board
    /// starts changing.
    /// </summary>
    private int mustClick = 0; // 0 : nothing to do ; 1 : counting ; 2 : click !
    private float waitBeforeClick;
    private float timer = 0;

    // Start is called before the first frame update
    void Start()
    {
        HideGO();
        Debug.LogError(ToHide);
    }

    public void HideGO()
    {
        for (int a = 0; a < ToHide.Length; a++)
        {
            ToHide[a].SetActive(false);
            Debug.LogError(ToHide[a]);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (mustClick == 1)
        {
            timer += Time.deltaTime;
            if (timer > waitBeforeClick) mustClick = 2;
        }

        if (!clickInProgress)
        {
            if (HistoireGoogleFU.GetInstance().tw_finish)
            { // Board displayed
                // The check for 2 comes before the check for 0, so arming and clicking never
                // happen in the same frame.
                if (mustClick == 2)
                {
                    HistoireGoogleFU.GetInstance().ClickOnChoix(0);
                    clickInProgress = true;
                    timer = 0;
                }
                if (mustClick == 0)
                {
                    mustClick = 1;
                }
            }
        }
        else
        {
            // The flag dropping means the click took effect, so the cycle resets for the next
            // board.
            if (!HistoireGoogleFU.GetInstance().tw_finish)
            {
                mustClick = 0;
                clickInProgress = false;
            }
        }

    }
}
