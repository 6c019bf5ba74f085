/*
 * Loads a question-and-answer list from the server for the current language, builds one clickable
 * row per entry in a grid, and shows the answer panel for whichever row is clicked. Populate posts
 * the language through GetWWWCrypt and, inside the response callback, fills three parallel arrays,
 * instantiates the rows, links their up/down navigation and only then slides the popup in through
 * OpenPopup. OpenReponse reads those arrays by row index, so it depends on a completed Populate;
 * Close nulls them and destroys the rows. While shown, the popup and the answer panel each keep
 * their close method registered with BackButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using SimpleJSON;

public class Support : MonoBehaviour
{
    public string urlFAQ = "gateway.php?action=getfaq";
    /// <summary>
    /// Assigned in Start, so GetInstance returns null until this component has started, and a
    /// later-starting instance replaces an earlier one.
    /// </summary>
    private static Support instance;
    public GameObject SupportPopup;
    public GameObject SupportPopupGrid;
    public GameObject SiCela;
    public GameObject prefabChoixQuestion;

    public GameObject PanelReponse;
    public GameObject Text_question;
    public GameObject Text_reponse;
    public GameObject BtnContactUs;
    public GameObject BtnBanque;
    public GameObject BtnFBPage;
    public GameObject BtnFBLiaison;
    /// <summary>
    /// Parallel arrays filled in Populate's callback: slot i of each holds the question, answer and
    /// action code of the i-th row, and i is also that row's repId.
    /// </summary>
    private string[] questions;
    private string[] reponses;
    private string[] actions;

    public static Support GetInstance()
    {
        return instance;
    }

    // Use this for initialization
    void Start()
    {
        instance = this;
    }

    public void Close()
    {
        SupportPopup.GetComponent<TweenUIPosition>().PlayReverse();
        BackButton.GetInstance().Unregister(Close);
        // CloseReponse unregisters its own back-button handler, so closing the popup while an
        // answer is open leaves no stale handler behind.
        CloseReponse();
        questions = null;
        reponses = null;
        actions = null;
        // Rows are collected first and destroyed afterwards, so the next Populate builds into an
        // empty grid instead of appending to old rows.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in SupportPopupGrid.transform)
        {
            children.Add(child.gameObject);
        }
        children.ForEach(child => Destroy(child));

        // If no object named MenuBtn exists, Find returns null and the selection is simply
        // cleared.
        EventSystem.current.SetSelectedGameObject(GameObject.Find("MenuBtn"));
    }
    public void Open()
    {
        this.Populate();
    }

    private void Populate()
    {
        GetWWWCrypt sv = GetWWWCrypt.GetInstance();
        SortedDictionary<string,string> post = new SortedDictionary<string,string>();
        post.Add("langue",i18n.GetInstance().GetLangue());
        Debug.Log("lg "+i18n.GetInstance().GetLangue());
        // The failure callback is empty, so a failed request leaves the popup closed and the
        // arrays as they were.
        sv.POST(urlFAQ,post,(SortedDictionary<string,string> SD2)=>{
            // SD2 must contain a faq key holding a JSON array of objects with q, r and act fields;
            // a missing key makes the dictionary indexer throw.
            JSONNode questionAnswers = JSON.Parse(SD2["faq"]);
                int size = questionAnswers.Count;
                questions = new string[size];
                reponses = new string[size];
                actions = new string[size];
                GameObject go;
                GameObject[] allButtons = new GameObject[size];

                for (int i = 0; i < size; i++)
                {
                    questions[i] = (string)questionAnswers[i]["q"];
                    reponses[i] = (string)questionAnswers[i]["r"];
                    actions[i] = (string)questionAnswers[i]["act"];

                    go = Instantiate(prefabChoixQuestion);
                    // The row's index is stored so its click handler can ask OpenReponse for the
                    // matching slot of the three arrays.
                    go.GetComponent<SupportViewReponse>().repId = i;
                    go.transform.Find("Question").GetComponent<Text>().text = questions[i];
                    go.transform.parent = SupportPopupGrid.transform;
                    // Scale is reset after reparenting because setting parent keeps the world
                    // scale, which could leave the row's local scale changed.
                    go.transform.localScale = Vector3.one;
                    allButtons[i] = go.transform.Find("Btn").gameObject;
                }

                //NAVIGATION des menus 
                Navigation nav = new Navigation();
                // Rows are chained vertically: row 0 goes up to CloseBtn, row i up to row i-1 and
                // down to row i+1; the last row keeps its prefab's selectOnDown. With 3 rows, row
                // 2 points up to row 1 only.
                for (int i = 0; i < size; i++)
                {
                    nav = allButtons[i].GetComponent<Button>().navigation;
                    if (i == 0)
                        nav.selectOnUp = SupportPopup.transform.Find("CloseBtn").gameObject.GetComponent<Button>();
                    else
                        nav.selectOnUp = allButtons[i - 1].GetComponent<Button>();
                    if (i < size - 1)
                        nav.selectOnDown = allButtons[i + 1].GetComponent<Button>();
                    allButtons[i].GetComponent<Button>().navigation = nav;

                    ColorBlock colors = allButtons[i].GetComponent<Button>().colors;
                    colors.highlightedColor = Config.GetInstance().HighlightedButtonColor;
                    allButtons[i].GetComponent<Button>().colors = colors;
                }

                // With an empty list the CloseBtn link and initial selection are skipped, but the
                // popup still opens.
                if (size > 0)
                {
                    nav = SupportPopup.transform.Find("CloseBtn").gameObject.GetComponent<Button>().navigation;
                    nav.selectOnDown = allButtons[0].GetComponent<Button>();
                    SupportPopup.transform.Find("CloseBtn").gameObject.GetComponent<Button>().navigation = nav;
                    EventSystem.current.SetSelectedGameObject(allButtons[0]);
                }
                //fin navigation

                this.OpenPopup();
        },()=>{});
    }

    private void OpenPopup()
    {
        BackButton.GetInstance().Register(Close);
        SupportPopup.GetComponent<TweenUIPosition>().PlayForward();
    }

    public void OpenReponse(int repId)
    {
        // repId must be below the array length, and Populate must have finished since the last
        // Close, which nulls the arrays.
        BackButton.GetInstance().Register(CloseReponse);
        this.PanelReponse.SetActive(true);

        Text_question.GetComponent<Text>().text = questions[repId];
        Text_reponse.GetComponent<Text>().text = reponses[repId];
        // Every action widget is hidden first so nothing from a previously shown answer remains;
        // the chain below re-enables only what the action code asks for. fb and email also show
        // SiCela alongside their buttons, and none or any unrecognised code shows no buttons.
        SiCela.SetActive(false);
        this.BtnBanque.SetActive(false);
        this.BtnContactUs.SetActive(false);
        this.BtnFBPage.SetActive(false);
        this.BtnFBLiaison.SetActive(false);

        if (actions[repId] != "none")
        {
            if (actions[repId] == "fb")
            {
                this.BtnFBLiaison.SetActive(true);
                this.BtnContactUs.SetActive(true);
                SiCela.SetActive(true);
            }
            else if (actions[repId] == "fbonly")
            {
                this.BtnFBLiaison.SetActive(true);
            }
            else if (actions[repId] == "email")
            {
                this.BtnContactUs.SetActive(true);
                SiCela.SetActive(true);
            }
            else if (actions[repId] == "fbpage")
            {
                this.BtnFBPage.SetActive(true);
            }
            else if (actions[repId] == "banque")
            {
                this.BtnBanque.SetActive(true);
            }
        }
    }

    public void CloseReponse()
    {
        BackButton.GetInstance().Unregister(CloseReponse);

        this.PanelReponse.SetActive(false);
    }
}
