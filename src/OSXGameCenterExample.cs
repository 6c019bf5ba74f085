/*
 * Drives a test screen for Game Center on macOS through the static OSXGameCenterManager. Awake
 * registers two achievement IDs, attaches result handlers and calls init once per run, guarded by
 * a static flag. OnGUI redraws a panel of player details, leaderboard buttons and achievement
 * buttons, and each button forwards one call to the manager. Results come back asynchronously
 * through the handlers at the bottom, which show them in OSXMessage popups; the score-submitted
 * handler is attached on each click and detaches itself.
 */
using UnityEngine;

public class OSXGameCenterExample : MonoBehaviour 
{
	
	private int hiScore = 200;
	/// <summary>
	/// Static, so it outlives scene reloads: an instance of this component made by reloading the
	/// scene skips registration and subscription, and the handlers stay bound to the instance whose
	/// Awake ran first.
	/// </summary>
	private static bool IsInited;
	
	
	private string leaderBoardId = "your.leaderbord1.id.here";
	private string leaderBoardId2 = "your.leaderbord2.id.here";
	
	
	private string TEST_ACHIEVEMENT_1_ID = "your.achievement.id1.here";
	private string TEST_ACHIEVEMENT_2_ID = "your.achievement.id2.here";
	
	
	

	
	void Awake() {
		if(!IsInited)  {
			// Achievements are registered and handlers attached before init, so any result raised
			// once init starts already has a listener.
			OSXGameCenterManager.registerAchievement(TEST_ACHIEVEMENT_1_ID);
			OSXGameCenterManager.registerAchievement(TEST_ACHIEVEMENT_2_ID);
			
			OSXGameCenterManager.OnAuthFinished += OnAuthFinished;
			OSXGameCenterManager.OnPlayerScoreLoaded += OnPlayerScoreLoaded;
			OSXGameCenterManager.OnAchievementsProgress += OnAchievementProgress;
			OSXGameCenterManager.OnAchievementsReset += OnAchievementsReset;
			
			OSXGameCenterManager.init();
			
			IsInited = true;
		}
	}
	
	void OnGUI() {


		// player stays null until authentication has produced one, so the details block is drawn
		// only afterwards; the avatar is checked separately because it can be null while player is
		// set.
		if(OSXGameCenterManager.player != null) {

			GUI.Label(new Rect(100, 10, Screen.width, 40), "ID: " + OSXGameCenterManager.player.playerId);
			GUI.Label(new Rect(100, 20, Screen.width, 40), "Name: " + OSXGameCenterManager.player.displayName);
			GUI.Label(new Rect(100, 30, Screen.width, 40), "Alias: " + OSXGameCenterManager.player.alias);
			
			if(OSXGameCenterManager.player.avatar != null) {
				GUI.DrawTexture(new Rect(10, 10, 75, 75), OSXGameCenterManager.player.avatar);
			}
		}
		
		
		
		// Layout cursor: rows start at y 100, the title adds step 40 (row 140), each later
		// leaderboard row adds space 35 (175, 210), and columns sit space_h 205 apart at x 5, 210,
		// 415, 620 and 825.
		int lbp_y =100;
		int lbp_x = 5;
		
		int step = 40;
		int w = 200;
		int h = 30;
		
		int space = 35;
		int space_h = 205;
		
		GUI.Label(new Rect(lbp_x, lbp_y, Screen.width, 40), "GameCneter Leaderboards");
		lbp_y += step;
		//-------------
		if(GUI.Button(new Rect(lbp_x, lbp_y, w, h), "Show Leaderboards")) {
			OSXGameCenterManager.showLeaderBoards();
		}
		//-------------
		lbp_y += space;
		
		if(GUI.Button(new Rect(lbp_x, lbp_y, w, h), "Show Leader Board1")) {
			OSXGameCenterManager.showLeaderBoard(leaderBoardId);
		}
		
		int lbp_x2 = lbp_x + space_h;
		if(GUI.Button(new Rect(lbp_x2, lbp_y, w,h), "Report Score LB 1")) {
			hiScore ++;
			OSXGameCenterManager.reportScore(9223372036854775000, leaderBoardId);
		}
		
		if(GUI.Button(new Rect(lbp_x2 + space_h, lbp_y, w,h), "Get Score LB 1")) {
			OSXGameCenterManager.loadCurrentPlayerScore(leaderBoardId,  GCBoardTimeSpan.ALL_TIME, GCCollectionType.GLOBAL);
		}
		
		
		
		
		//-------------
		lbp_x = 5;
		lbp_y += space;
		
		if(GUI.Button(new Rect(lbp_x, lbp_y, w, h), "Show Leader Board2")) {
			OSXGameCenterManager.showLeaderBoard(leaderBoardId2);
		}
		
		
		//-------------
		lbp_x2 = lbp_x + space_h;
		if(GUI.Button(new Rect(lbp_x2, lbp_y, w,h), "Show Leader Board2 Today")) {
			OSXGameCenterManager.showLeaderBoard(leaderBoardId2, GCBoardTimeSpan.TODAY);
		}

		
		int lbp_x3 = lbp_x2 + space_h;
		if(GUI.Button(new Rect(lbp_x3, lbp_y, w,h), "Report Score LB2")) {
			hiScore ++;
			// The handler is attached on every click and removes itself when it runs, so each
			// submission adds one subscription and its result clears it.
			OSXGameCenterManager.OnScoreSubmited += OnScoreSubmited;
			OSXGameCenterManager.reportScore(hiScore, leaderBoardId2);
		}
		
		int lbp_x4 = lbp_x3 + space_h;
		if(GUI.Button(new Rect(lbp_x4, lbp_y, w,h), "Get Score LB 2")) {
			OSXGameCenterManager.loadCurrentPlayerScore(leaderBoardId2,  GCBoardTimeSpan.ALL_TIME, GCCollectionType.GLOBAL);
		}
		
		
		
		if(GUI.Button(new Rect(lbp_x4 + space_h, lbp_y, w, h), "Send Challenge")) {
			OSXGameCenterManager.issueLeaderboardChallenge(leaderBoardId2, "Here is tiny challenge for you");
		}
		
		
		
		int achi_x = 5;
		
		// Gap before the achievements section: 210 plus 35 plus 40 puts its title at y 285, and
		// the next step puts its buttons at 325.
		lbp_y += space;
		lbp_y += step;
		
		GUI.Label(new Rect(achi_x, lbp_y, Screen.width, 40), "GameCneter Achievements");
		lbp_y += step;
		
		
		if(GUI.Button(new Rect(achi_x, lbp_y, w, h), "Show Achievements")) {
			OSXGameCenterManager.showAchievements();
		} 
		
		int achi_x2 = achi_x + space_h;
		if(GUI.Button(new Rect(achi_x2, lbp_y, w,h), "Reset Achievements")) {
			OSXGameCenterManager.resetAchievements();
		}
		
		int achi_x3 = achi_x2 + space_h;
		if(GUI.Button(new Rect(achi_x3, lbp_y, w,h), "Submit Achievements1")) {
			
			
			// Adds 2.432 to whatever progress the manager reports for this achievement, so each
			// click raises it by that step; a reported 10 is submitted as 12.432.
			OSXGameCenterManager.submitAchievement((OSXGameCenterManager.getAchievementProgress(TEST_ACHIEVEMENT_1_ID) + 2.432f), TEST_ACHIEVEMENT_1_ID);

		}
		
		int achi_x4 = achi_x3 + space_h;
		if(GUI.Button(new Rect(achi_x4, lbp_y, w,h), "Submit Achievements2")) {
			OSXGameCenterManager.submitAchievement(88.66f, TEST_ACHIEVEMENT_2_ID, false);
		}
		
		if(GUI.Button(new Rect(achi_x4 + space_h, lbp_y, w, h), "Send Challenge")) {
			OSXGameCenterManager.issueAchievementChallenge(TEST_ACHIEVEMENT_1_ID, "Here is tiny challenge for you");
		}
		
		
		// Anchored to the bottom-right corner: on a 1024 by 768 screen the button sits at x 819, y
		// 733, and is 200 pixels wide.
		if(GUI.Button(new Rect(Screen.width - space_h, Screen.height - space, space_h - 5, h), "FriendsLoad examples")) {
			Application.LoadLevel("FriendsLoadExamples");
		}
     
	}
	//--------------------------------------
	// EVENTS
	//--------------------------------------
	
	private void OnAchievementsReset(OSX_Result result) {
		if(result.IsSucceeded) {
			OSXMessage.Create("OnAchievementsReset()", "All  Achievemnts was reseted");
		}
	}
	
	private void OnAchievementProgress(OSX_AcheivmentProgressResult e) {
		if(e.IsSucceeded) {
			AchievementTemplate a = e.info;
			OSXMessage.Create("OnAchievementProgress", a.id + ":  " + a.progress.ToString());
		}
	}
	
	private void OnPlayerScoreLoaded(OSX_PlayerScoreLoadedResult result) {
		if(result.IsSucceeded) {

			
			GCScore tmp = result.loadedScore;
			OSXMessage.Create("Leader Board " + tmp.leaderboardId, "Score: " + tmp.score + "\n" + "Rank:" + tmp.rank);
		}
	}
	
	private void OnScoreSubmited(OSX_Result result) {
		// Detaching first keeps this handler from reacting to later submissions it was not
		// attached for.
		OSXGameCenterManager.OnScoreSubmited -= OnScoreSubmited;
		if(result.IsSucceeded) {
			OSXMessage.Create("OnScoreSubmited", "Score Submited");
		} else {
			OSXMessage.Create("OnScoreSubmited", "Score Submit Failed");
		}
	}
	

	private void OnAuthFinished(OSX_Result res) {
		if(res.IsSucceeded) {
			OSXMessage.Create("Player Authed ", "ID: " + OSXGameCenterManager.player.playerId + "\n" + "Alias: " + OSXGameCenterManager.player.alias);
		} else {
			OSXMessage.Create("Game Cneter ", "Player auntification failed");
		}
		
		
	}
}
