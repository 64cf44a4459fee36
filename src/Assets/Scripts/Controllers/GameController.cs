/*
 * Runs the level flow. Each frame, Update reads the current level's finish nodes and starter
 * output trees to decide between a win, the next level and a loss. The coroutines fade a screen
 * plane while the level prefab under levelContainer is swapped. ChangeLevel_Yield loads a level by
 * index. ResetStates_Yield reloads the current level and keeps each piece's z rotation. Both end
 * by setting Globals.gameState to game, re-collecting the nodes and clearing levelEnded, which
 * Update needs before it judges a level again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


[System.Serializable]
public class GameController: MonoBehaviour{
	
/// <summary>
/// Indexed by Globals.lastLv. The index is not range-checked on instantiation, so every index used
/// must be below levels.Length.
/// </summary>
public GameObject[] levels;
public CanvasRenderer levelNameLabel;
public Transform levelContainer;
/// <summary>
/// Update treats an empty array as all activated and all finished, because its flags start true and
/// are never cleared.
/// </summary>
public NodeFinish[] finishes;
public NodeStarter[] starters;
/// <summary>
/// While true, Update skips the win, next-level and no-chances checks. Only the ends of
/// ChangeLevel_Yield and ResetStates_Yield set it back to false.
/// </summary>
public bool levelEnded= false;
public float[] testAnges;

/// <summary>
/// Latch so the game-over block in Update runs once per entry into State.gameOver. Both level
/// coroutines re-arm it by setting it to State.game.
/// </summary>
private int oldGameState;

public virtual void Start(){
	Globals.gameState = State.menu;
	levelEnded = true;
}

public virtual void Update(){
	Output[] tree = null;
	bool allWorkOut = false;
	
	if(!levelEnded){
		bool allFinished = true;
		bool all = true;
		foreach (var finish in finishes)
		{
			if (!finish.hasFinished)
				allFinished = false;
			if (!finish.activated)
				all = false;
		}
		
		// The win is entered only from State.game, so it fires once. The next block then waits in
		// State.finish until every finish reports hasFinished.
		if (all)
		if (Globals.gameState == State.game){
				Globals.gameState = State.finish;
				Globals.menu.btn_Restart.interactable = false;
				AllLightDown();
				foreach (var finish in finishes)
				StartCoroutine(finish.starter.StopAudio());
				print("AllActivated");
				Instantiate(Globals.data.pfb_win,Vector3.zero, Quaternion.identity); 
		}	
			
			
		if (allFinished)
		if ( Globals.gameState == State.finish ){
			
		
			// Example with three levels: finishing index 2 gives 3, which equals levels.Length, so
			// the win screen shows and progress wraps to 0. Finishing index 0 gives 1, and that
			// level is loaded.
			Globals.lastLv +=1;
			
			if (Globals.lastLv >= levels.Length ){
				
					Globals.menu.ShowWin();
					Globals.lastLv = 0;
					Globals.SaveProgress();
					print("game ended");
					levelEnded = true;
				
				}else{
					Globals.lastLv = Mathf.Clamp(Globals.lastLv, 0,levels.Length -1); 
					Globals.SaveProgress();
					
					Globals.menu.LevelListInit();

					// The coroutine runs to its first yield before this returns, so the state is
					// already State.menu when levelEnded is set.
					StartCoroutine(ChangeLevel_Yield(Globals.lastLv));
					levelEnded= true;
					print("next level");
				
				}
	
		}
	}
	
	if (Globals.gameState == State.gameOver  && oldGameState != State.gameOver)
	{
		oldGameState = State.gameOver;
				AllLightDown();
				FadePlaneColor(Globals.gamma.wire0);
				
				Instantiate(Globals.data.pfb_gameOver,Vector3.zero, Quaternion.identity); 
				// Both delays are in scaled time, so the reset starts before the fail flag is
				// raised.
				StartCoroutine(ResetStatesDelayed(2.5f));
				StartCoroutine(FailDelayed(3.3f));
				Globals.menu.btn_Restart.interactable = false;
				print("Game Over");
	}
	
	if (starters.Length >0){
		bool noChances = true;
			
		
		// noChances stays true only if every starter has started and its whole tree works out.
		// allWorkOut is not reset per starter, so a starter with no tree inherits the previous
		// starter's value, which is false for the first.
		for (int i = 0; i < starters.Length; i++){
			
			if ( starters[i].outputTree != null) {
			
			
			tree = (starters[i].outputTree.ToBuiltin( typeof(Output) ) as Output[] );
			
	
			if (tree.Length >0)
			{
				
				allWorkOut = true;
				foreach (var o in tree)
					if (o.isWorkOut == false){
						allWorkOut = false;
						print("NOT workout");
					
					}
					// Checked after every output has been scanned, so the audio stops only when
					// the whole tree works out.
					if (allWorkOut && !starters[i].disabling){
					StartCoroutine(starters[i].StopAudio());
					print("Stopped");
					}
				
			}
			
		}
			
			if (!starters[i].started  || ! allWorkOut)
				noChances = false;
		}
		
		
		// A no-chances loss uses shorter delays than the game-over block, and it sets levelEnded
		// so it happens once.
		if (noChances && !levelEnded && Globals.gameState == State.game ){
			print("nochances2");
			AllLightDown();
			
			levelEnded = true;
				
				print("No Chances");
				Instantiate(Globals.data.pfb_gameOver,Vector3.zero, Quaternion.identity); 
				StartCoroutine(ResetStatesDelayed(1));
				StartCoroutine(FailDelayed(1.53f));
				
			
		}
		
	}
	
	// tree holds only the last converted starter's tree from this frame.
	if (Input.GetKeyDown(KeyCode.P) && tree != null)
	{
		foreach (var o in tree)
		{
			print(o);
			print(o.transform.parent.name);
			print("----------");
		}
	}

}

public virtual void FadePlaneColor( Color col ){
	

				(Globals.menu.fadePlane.GetComponent(typeof(Image)) as Image).color = col;
	
}

public virtual void ClearLevel(){
	foreach (Transform children in levelContainer){
		Destroy(children.gameObject);
	}
	// Starter ids restart for the next level's nodes.
	NodeStarter.id = 0;
	
}

public virtual void RestartLevel(){
	AllLightDown();
	StartCoroutine(ChangeLevel_Yield(Globals.lastLv));
	print("Restart");
}

public virtual IEnumerator ResetStatesDelayed(float delay){
	
	yield return new WaitForSeconds(delay);
	StartCoroutine(ResetStates_Yield());
	
}

public virtual IEnumerator FailDelayed(float delay){

			
		yield return new WaitForSeconds(delay);
		AdsController.fail = true;

}

public virtual void ResetStates(){
		StartCoroutine(ResetStates_Yield());
}

public virtual IEnumerator ResetStates_Yield(){
// Angles are recorded by child index, so the reloaded prefab needs at least as many children, in
// the same order.
Transform levelParent = levelContainer.GetChild(0);
var angleList = new UnityScript.Lang.Array();
 for(var i = 0; i< levelParent.childCount;i++  )
{
 angleList.Push(levelParent.GetChild(i).eulerAngles.z);
}

float[] angle = (angleList.ToBuiltin(typeof(float)) as float[]);
testAnges = angle;

bool flag = false;
var timer = Time.time;
float timeScale = 1.0f;
if (Globals.gameState == State.gameOver)
	timeScale *= 0.5f;

// This overrides the halving above, so the timeline always runs at half speed. time passes 1,
// ending the loop, after just over 2 seconds.
timeScale = 0.5f;

var loadFlag = false;
Button.clickable = false;
Globals.menu.clickable = false;
GameObject go = Globals.menu.fadePlane.gameObject;
go.SetActive(true);
Globals.menu.btn_Restart.interactable = false;
	while (!flag){
		var time =  ( Time.time - timer )* timeScale;
		
		if (time >1.0f  )
		flag = true;
		
		// Outside game over, time*5 reaches 1 at time 0.2 (0.4 s real), which is also the
		// threshold where the level is swapped under the opaque plane. On game over, both happen
		// at 0.5.
		var alpha = Mathf.Lerp(0, 1, time *5);
		var tresh = 0.2f;
		if (Globals.gameState == State.gameOver){
			alpha = Mathf.Lerp(0, 1, time *  2 );
			tresh = 0.5f;
			}
		if (time >= tresh){
			
			if ( !loadFlag){
			
				ClearLevel();
			
				GameObject levelGo = Instantiate( levels[ Globals.lastLv ] ,Vector3.zero, Quaternion.identity); 
				levelGo.transform.parent = levelContainer ;
			
			
				levelParent = levelGo.transform;
				var i = 0;
				for(i = 0;i< levelParent.childCount; i ++ ){
					
					var ez = levelParent.GetChild(i).eulerAngles;
					ez.z = angle[i];
					levelParent.GetChild(i).eulerAngles = ez;
					}
			
				loadFlag = true;
			}
			
			// Mathf.Lerp clamps its factor. On game over, (time-0.5)*2 brings alpha to 0 at time
			// 1.
			alpha = Mathf.Lerp(1,0, (time - tresh) *1.2f );
			if (Globals.gameState == State.gameOver)
			alpha = Mathf.Lerp(1,0, (time - tresh)*2 );
				
		}

		
		
		Globals.menu.fadePlane.alpha = alpha;

		yield return null;
		}
		
	finishes = (FindObjectsOfType(typeof(NodeFinish)) as NodeFinish[]);
	starters = (FindObjectsOfType(typeof(NodeStarter)) as NodeStarter[]);
	
	
	levelEnded= false;
	
	loadFlag = false;
	
	
	// oldGameState is set to State.game as well, so a later game over triggers again.
	Globals.gameState = State.game;
	oldGameState = State.game;
	Globals.outc.RefreshBounds(true);
	Button.clickable = true;
	Globals.menu.clickable = true;
	

	FadePlaneColor(Globals.gamma.main);
	
	Globals.menu.btn_Restart.interactable = true;
	print("States Restored");
}

public virtual void NextLevel(){
	Globals.lastLv +=1;
	
	// Stays on the last index instead of wrapping, and nothing is saved.
	Globals.lastLv = Mathf.Clamp(Globals.lastLv, 0,levels.Length -1); 
}

public virtual IEnumerator ChangeLevelDelayed(int level, float delay){
	
	yield return new WaitForSeconds(delay);
	StartCoroutine(ChangeLevel_Yield(level));
	
}

public virtual void ChangeLevel(int level){
	StartCoroutine(ChangeLevel_Yield(level));
}

public virtual void PauseGame(bool state){
	// Time.time and WaitForSeconds follow Time.timeScale, so a pause also freezes the fades and
	// the delayed coroutines.
	Time.timeScale = Sys.BoolToInt(!state);
}

public virtual void AllLightDown(){
	
	GammaSwitcher[] switchers = (FindObjectsOfType( typeof(GammaSwitcher) ) as GammaSwitcher[]);
	foreach (var switcher in switchers)
	if (switcher.colorID.Equals("wire0") || switcher.colorID.Equals("null") || switcher.colorID.Equals("starter0"))
	StartCoroutine(switcher.LightDown());
		
}


public virtual IEnumerator ChangeLevel_Yield(int level){
	float alpha = 0, alpha2 = 0;
	bool flag = false;
	var loadFlag = false;
	
	
	var timer = Time.time;
	float timeScale = 1;
	int tempGameState = Globals.gameState;
	var soundPFB = false;
	
	
Button.clickable = false;
	// A negative level reloads Globals.lastLv. Any other value becomes the stored index.
	if (level >=0)  
	{
	
		Globals.lastLv = level;
	
	}else{
		level = Globals.lastLv;
	
	}
		// State.menu keeps Update's win and loss checks off during the transition. tempGameState
		// keeps the earlier state for the game-over sound.
		Globals.gameState = State.menu;
	
	Globals.menu.clickable = false;
	
		Globals.menu.fadePlane.gameObject.SetActive(true);
		
		// The label is one-based, so index 0 reads "Level: 1".
		levelNameLabel.gameObject.SetActive(true);
		
	
		(levelNameLabel.gameObject.GetComponent(typeof(Text)) as Text).text = "Level: "+ ( Globals.lastLv + 1 );
		
		 bool refreshFlag = false;
	print("Level Changed");
	
	
	// Timeline in scaled seconds: the level swaps after 1.5, the label fades from 3, the level
	// goes live at 4 while the plane fades, and the loop ends after 5.
	while (!flag){
		var time =  ( Time.time - timer )  * timeScale;
		
		if (time > 5.0f  ){
		flag = true;
		
		}
		
	if (time < 1.5f ){
		alpha = Mathf.Lerp(0, 1, time *2 );
		alpha2= Mathf.Lerp(0, 1, (time -1f)  * 7 );
		alpha = Sys.SmoothLerp(0,2f, Mathf.Clamp(time *2 / 2f, 0, 0.5f) ) ;
		alpha2= Sys.SmoothLerp(0,2f, Mathf.Clamp((time -1f) * 7 / 2f, 0, 0.5f) ) ;
	}
	
		if (time >= 1.0f )
		if (!soundPFB){
			if ( tempGameState == State.gameOver)
			Instantiate(Globals.data.pfb_gameOver,Vector3.zero, Quaternion.identity);
			
			soundPFB = true;
		}
		
		if (time > 1.5 )
		if ( ! loadFlag){
			
			ClearLevel();
			GameObject go = Globals.menu.scr_Main.gameObject;
			go.SetActive(false);
			GameObject levelGo = Instantiate( levels[ level ] ,Vector3.zero, Quaternion.identity); 
			levelGo.transform.parent = levelContainer ;
			
			OutputController.Refresh();
			
			go = Globals.menu.scr_LevelList.gameObject;
			
			go.SetActive(false);
			
			 go = Globals.menu.btn_Restart.gameObject;
			  go.SetActive(true);
			loadFlag = true;
		}
		
		if (time >3)
		{
			// State.game begins here, but levelEnded stays true until the loop ends, so judging
			// waits until after 5 s.
			if ( time >4 && refreshFlag ==false)
			{
				refreshFlag = true;
				Globals.outc.RefreshBounds(true);
				Globals.gameState = State.game;
				finishes = (FindObjectsOfType(typeof(NodeFinish)) as NodeFinish[]);
				starters = (FindObjectsOfType(typeof(NodeStarter)) as NodeStarter[]);
				print("Bounds Refreshed");
				Button.clickable = true;
			}
		
			alpha = Mathf.Lerp(1,0, (time - 4)*1.5f );

			alpha2= Mathf.Lerp(1,0, (time -3)  * 2 );
		
			alpha = Sys.SmoothLerp(1,-1f, Mathf.Clamp((time - 4)*1.5f/2, 0, 0.5f) ) ;
			alpha2= Sys.SmoothLerp(1,-1f, Mathf.Clamp((time -3) * 2/2, 0, 0.5f) ) ;
				}
		
		Globals.menu.fadePlane.alpha = alpha ;
		levelNameLabel.SetAlpha(alpha2);
		yield return null;
			}
	Globals.menu.fadePlane.gameObject.SetActive(false);
		
	levelNameLabel.gameObject.SetActive(false);
		
	levelEnded= false;
	
	loadFlag = false;


	oldGameState = State.game;
	Globals.menu.clickable=true;
	
	Globals.menu.inputBlocker.SetActive(false);
	
	Globals.menu.btn_Restart.interactable = true;
	
	
	FadePlaneColor(Globals.gamma.main);
	
}

public virtual void SwitchTheme(int id){

// id must index Globals.data.gamma. The palette is applied to every switcher before the id is
// saved.
Globals.gamma = Globals.data.gamma[id];


GammaSwitcher.SwitchAll();

Globals.gammaId = id;
Globals.SaveGamma();
}

}
