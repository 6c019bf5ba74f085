/*
 * Runs a card mini-game in which the player picks cards trying to avoid the single bad card, then
 * reports the winnings to the server. LaunchGame asks the server whether a game is allowed and
 * shows the panel. Turn deals and animates a round, Choose reveals a pick, and a good pick offers
 * either taking the gain or playing on through TurnRapide. Taking the gain goes through
 * WantToSeeAVideo to SaveGame, which posts turnNumber and the energy won as turnNumber times
 * GainPerTurn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MiniGame : MonoBehaviour {

	public GameObject[] ToHide;
	public GameObject Panel;	
	public GameObject[] CardSlots;
	public Sprite BadDrawSprite;
	public Sprite GoodDrawSprite;
	public Sprite BackSprite;
	/// <summary>
	/// Slots holds the deal, with true for a good card. SlotsAvailable marks cards not yet picked
	/// in this deal.
	/// </summary>
	public bool[] Slots;
	public bool[] SlotsAvailable;
	public Text Expli;
	public string urlCanPlayMiniGame = "gateway.php?action=checkMiniGame";
	public string urlSaveGame = "gateway.php?action=saveMiniGame";
	public int turnNumber;
	public float FadeCardDelay = .25f;
	public float FadeCardTime = .6f;

	public int GainPerTurn = 10;

	private static MiniGame Instance;
	/// <summary>
	/// Set only after the shuffle animation or by TurnRapide. Choose ignores clicks while it is
	/// false.
	/// </summary>
	private bool PlayerMustChoose;

	public GameObject StartBtn;
	public GameObject Pastille;
	
	void Start () {
		
		Instance = this;
		
	}
	
	public static MiniGame GetInstance() {
		if(Instance == null) {
			Instance = FindObjectOfType<MiniGame>();
			}
		
		return Instance;
		}

	#region Public Methods

	public void LaunchGame () {

		GetWWWCrypt myWWW = GetWWWCrypt.GetInstance();
		
		SortedDictionary<string, string> SD = new SortedDictionary<string, string>();
        // Registered before the reply arrives. The refusal path unregisters it again.
        BackButton.GetInstance().Register(Close);
        myWWW.POST(urlCanPlayMiniGame, SD, delegate(SortedDictionary<string, string> SD2){
			// A missing ok key counts as a refusal: the badge is cleared and the already-played
			// alert is shown.
			if(SD2.ContainsKey("ok") && int.Parse(SD2["ok"]) == 1){
				HideGO();
				StartBtn.SetActive(true);
				turnNumber = 0;
				Panel.GetComponent<TweenUIPosition>().PlayForward();
				EventSystem.current.SetSelectedGameObject(StartBtn);
			}else{
				BackButton.GetInstance().Unregister(Close);
				Pastille.GetComponent<Pastille>().SetBadge(0);
				for(int i=0;i<PastillePointer.GetInstance().pastille.Length;i++){
					PastillePointer.GetInstance().pastille[i].GetComponent<Pastille>().Refresh();
				}
				
				Alert.GetInstance().Display(delegate(){
					EventSystem.current.SetSelectedGameObject(GameObject.Find("MenuBtn"));
				}, 
				i18n.GetInstance().getTranslation("ERROR_MINIGAME_DEJA_JOUE"));
            }
		}, delegate(){
			Alert.GetInstance().Display(delegate(){
				Application.LoadLevelAsync("Main");
				}, 
			i18n.GetInstance().getTranslation("ERROR_CONNEXION_SERVER"));
			});
		}

	public void Close () {
        CloseGame(false);
	}

	public void Turn () {

		PlayerMustChoose = false;

		// turnNumber counts in steps of two and is capped at CardSlots.Length-1. With five slots
		// it goes to 2, then 4, and stays at 4 on later deals.
		turnNumber++;
		turnNumber++;
		if(turnNumber > CardSlots.Length-1){
			turnNumber = CardSlots.Length-1;
		}
		Slots = new bool[CardSlots.Length];
		for (int i = 0; i < CardSlots.Length; i++) {
			// Exactly one slot starts false, so each deal holds one bad card, which Shuffle then
			// places at random.
			Slots [i] = (i < 1 ? false : true);
		}
		Shuffle (Slots);
		
		for (int i = 0; i < CardSlots.Length; i++) {
			CardSlots [i].GetComponent<Image> ().sprite = (Slots [i] ? GoodDrawSprite : BadDrawSprite);
		}

		SlotsAvailable = new bool[CardSlots.Length];
		for (int i = 0; i < CardSlots.Length; i++) {
			SlotsAvailable [i] = true;
		}

		StartCoroutine (_Turn ());

		}

	private IEnumerator _Turn () {
		
		yield return new WaitForSeconds(FadeCardTime);
		for (int i = 0; i < CardSlots.Length; i++) {
			// Each card fades out over a randomised time. The wait below covers the longest delay
			// plus the longest duration, which is 1.2 times FadeCardTime.
			iTween.ValueTo (CardSlots [i], iTween.Hash ("delay", Random.Range (0, FadeCardDelay), "from", 1f, "to", 0f, "time", FadeCardTime * Random.Range(.8f,1.2f), "easetype", "linear", "onupdate", "setAlpha"));
		}
		
		yield return new WaitForSeconds(FadeCardDelay + FadeCardTime * 1.2f);
		
		for (int i = 0; i < CardSlots.Length; i++) {
			CardSlots[i].GetComponent<Image> ().sprite = BackSprite;
			iTween.ValueTo (CardSlots [i], iTween.Hash ("delay", Random.Range (0, FadeCardDelay), "from", 0f, "to", 1f, "time", FadeCardTime * Random.Range(.8f,1.2f), "easetype", "linear", "onupdate", "setAlpha"));
		}
		
		yield return new WaitForSeconds(FadeCardDelay + FadeCardTime * 1.2f);
		
		Expli.text = i18n.GetInstance().getTranslation("MINIGAME_SHUFFLE");

		// Reshuffled after the cards turn face down, so the faces shown earlier no longer match
		// their positions.
		Shuffle (Slots);

		// Cards gather at the third slot's position and then return to their own, so at least
		// three slots are needed.
		Vector3 center = CardSlots [2].transform.position;
		Vector3[] pos = new Vector3[CardSlots.Length];
		for (int i = 0; i < CardSlots.Length; i++) {
			pos [i] = CardSlots [i].transform.position;
			iTween.ValueTo(CardSlots[i], iTween.Hash("delay",Random.Range(0,FadeCardDelay * .7f),"from",CardSlots[i].transform.position,"to",center,"time", FadeCardTime * Random.Range(.3f,.8f),"easetype","easeInQuad","onupdate","setPosition"));
		}

		yield return new WaitForSeconds(FadeCardDelay + FadeCardTime * .8f);

		for (int i = 0; i < CardSlots.Length; i++) {
			iTween.ValueTo(CardSlots[i], iTween.Hash("delay",Random.Range(0,FadeCardDelay * .7f),"from",center,"to",pos[i],"time", FadeCardTime * Random.Range(.3f,.8f),"easetype","easeInQuad","onupdate","setPosition"));
		}

		yield return new WaitForSeconds(FadeCardDelay + FadeCardTime * .8f);

		Expli.text = i18n.GetInstance().getTranslation("MINIGAME_CHOOSE");
		PlayerMustChoose = true;
		
		for (int i = 0; i < CardSlots.Length; i++) {
			if(SlotsAvailable[i]){
				EventSystem.current.SetSelectedGameObject(CardSlots[i]);
				break;
			}
		}
		
	}

	/// <summary>
	/// Plays on with the same deal: there is no reshuffle, and cards already picked stay
	/// unavailable in Choose. turnNumber rises by 2 without the cap that Turn applies.
	/// </summary>
	public void TurnRapide(){
		
		Expli.text = i18n.GetInstance().getTranslation("MINIGAME_CHOOSE");
		
		turnNumber = turnNumber + 2;
		
		PlayerMustChoose = true;
		
	}

	public void Choose (int ind) {

		if(!PlayerMustChoose){
			return;
		}
		if(!SlotsAvailable[ind]){
			return;
		}

		SlotsAvailable [ind] = false;

		PlayerMustChoose = false;
		
		Expli.text = "";
		
		StartCoroutine (ShowChoosenCard (ind));
		
	}

	private IEnumerator ShowChoosenCard (int ind) {
		
		iTween.ValueTo (CardSlots [ind], iTween.Hash ("from",1f,"to",0f,"time",FadeCardTime,"easetype","linear","onupdate","setAlpha"));

		yield return new WaitForSeconds(FadeCardTime);

		// When turnNumber is 2, which is the first deal after a reset to 0, a losing pick is
		// swapped with the next slot (wrapping at the end). The pick then wins, and the deal still
		// holds one bad card.
		if(turnNumber == 2){
			if(Slots[ind] == false){
				int ind2 = ((ind+1)%Slots.Length);
				Slots[ind] = true;
				Slots[ind2] = false;
			}
		}

		CardSlots [ind].GetComponent<Image> ().sprite = (Slots[ind] ? GoodDrawSprite : BadDrawSprite);
		
		iTween.ValueTo (CardSlots [ind], iTween.Hash ("from",0f,"to",1f,"time",FadeCardTime,"easetype","linear","onupdate","setAlpha"));

		if(Slots[ind]){
			// Keeps offering to play on while turnNumber/2 is below CardSlots.Length-1. With five
			// slots and GainPerTurn 10, wins at turnNumber 2, 4 and 6 offer 20, 40 and 60. At 8,
			// 8/2 is not below 4, so turnNumber becomes 10 and the final alert shows 100.
			if((turnNumber/2)<CardSlots.Length-1){
				// MINIGAME_PRENDRE is one of the labels Confirm.ClickOnAndroid treats as yes, so
				// it takes the gain; the other button plays on.
				Confirm.GetInstance().Display(
					delegate(){
						WantToSeeAVideo();
					},
					delegate(){
						TurnRapide();
					},
					i18n.GetInstance().getTranslation("MINIGAME_STEP_WIN").Replace("$x",(turnNumber*GainPerTurn).ToString()),
					i18n.GetInstance().getTranslation("MINIGAME_PRENDRE"),
					i18n.GetInstance().getTranslation("MINIGAME_GAGNER_PLUS")
				);
			}else{
				turnNumber = turnNumber + 2;
				Alert.GetInstance().Display(delegate(){
					WantToSeeAVideo();
					}, i18n.GetInstance().getTranslation("MINIGAME_GAME_WIN").Replace("$x",(turnNumber*GainPerTurn).ToString()));
			}
			
		}else{
			
			// Picks the loss sound by comparing the bundle with a fixed identifier.
			if(Config.GetInstance().Bundle == "net.isitlove.blueswan"){
				PlaySound(GameObject.Find("Sounds/Sound_ui"),"coeur_arret");
			}else{
				PlaySound(GameObject.Find("Sounds/Sound_ui"),"rire_cassidy");
			}
			
			// After a loss, acknowledging the alert resets turnNumber to 0 and brings back the
			// start button. Nothing is saved on this path.
			Alert.GetInstance().Display(delegate(){
				StartBtn.SetActive(true);
				turnNumber = 0;
			}, 
			i18n.GetInstance().getTranslation("MINIGAME_STEP_LOSE"));
			
		}
		
	}

	private void PlaySound (GameObject GOSound, string file) {
		AudioSource Sound;
		Sound = GOSound.GetComponent<AudioSource>();
		Sound.clip = Resources.Load("Sounds/" + file, typeof(AudioClip)) as AudioClip;
		Sound.volume = 1;
		Sound.Play();
		}
	
	#endregion

	public void CloseGame (bool displayAds) {

		ShowGO();
		
		Panel.GetComponent<TweenUIPosition>().PlayReverse();
		
		BackButton.GetInstance().Unregister(Close);
		
		EventSystem.current.SetSelectedGameObject(GameObject.Find("MenuBtn"));
		}
	
	void HideGO () {
		for(int i=0;i<ToHide.Length;i++){
			if(ToHide[i] != null){
				ToHide[i].SetActive(false);
			}
		}
	}
	
	void ShowGO () {
		for(int i=0;i<ToHide.Length;i++){
			if(ToHide[i] != null){
				ToHide[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// CloseGame runs right after the choice is shown, not after it is answered.
	/// </summary>
	private void WantToSeeAVideo(){
		if(MyIronSource.GetInstance().Available()){
			Confirm.GetInstance().Display(SeeAVideo, SaveGame, i18n.GetInstance().getTranslation("VIDEO_APRES_MINIJEU"), i18n.GetInstance().getTranslation("OUI"), i18n.GetInstance().getTranslation("NON"));
		}else{
			SaveGame();
		}
		CloseGame(false);
	}

	private void SeeAVideo(){
		
		if(MyIronSource.GetInstance().Available()){
			MyIronSource.GetInstance().PlayVideo(delegate(){
				// The video reward adds 3 to turnNumber before saving. For example, 4 becomes 7,
				// giving an nrj_win of 70 with GainPerTurn 10.
				turnNumber = turnNumber + 3;
				SaveGame();
				Debug.Log("see a video MyIronSource ");
			});
        }
		
	}

	public void SaveGame () {

		// Clears the mini-game badge and refreshes every pastille before the save request.
		Pastille.GetComponent<Pastille>().SetBadge(0);
		for(int i=0;i<PastillePointer.GetInstance().pastille.Length;i++){
			PastillePointer.GetInstance().pastille[i].GetComponent<Pastille>().Refresh();
		}
	
		MyGameAnalytics.GetInstance().TrackProgress("MiniGame:SaveGame");
		GetWWWCrypt myWWW = GetWWWCrypt.GetInstance();
		
		SortedDictionary<string, string> SD = new SortedDictionary<string, string>();
		SD.Add("turnNumber",turnNumber.ToString());
		SD.Add("nrj_win",(turnNumber*GainPerTurn).ToString());
		
		myWWW.POST(urlSaveGame, SD, CallbackSaveGame, delegate(){
			Alert.GetInstance().Display(delegate(){
				Application.LoadLevelAsync("Main");
				},
			i18n.GetInstance().getTranslation("ERROR_CONNEXION_SERVER"));
			});

		StartBtn.SetActive(true);
		}

	private void CallbackSaveGame (SortedDictionary<string, string> SD) {
		
		// A success without a positive energie_minijeu shows nothing. A missing ok, or an ok other
		// than 1, shows the already-played message.
		if(SD.ContainsKey("ok") && int.Parse(SD["ok"]) == 1){
			if(SD.ContainsKey("energie_minijeu") && int.Parse(SD["energie_minijeu"]) > 0){
				Alert.GetInstance().Display(delegate(){

					}, i18n.GetInstance().getTranslation("MINIGAME_GAIN_X").Replace("$x",SD["energie_minijeu"]));
			}
		}else{
			Alert.GetInstance().Display(delegate(){
				
				}, i18n.GetInstance().getTranslation("ERROR_MINIGAME_DEJA_JOUE"));
		}

	}

	private void Shuffle (bool[] bArr) {
		// Swaps each position with a random one from itself to the end. Random.Range with ints
		// excludes the upper bound, so r stays within the array.
		for (int i = 0; i < bArr.Length; i++) {
			bool bTemp = bArr[i];
			int r = Random.Range(i, bArr.Length);
			bArr[i] = bArr[r];
			bArr[r] = bTemp;
		}
	}

}
