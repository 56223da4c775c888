/*
 * Steps the player through a tutorial list loaded from XML. The list shows each step's text,
 * button label and optional image, and places a pointer at coordinates given by the step. nextStep
 * advances tutoIdx. Past the last step, it sets the first unset progress preference for the
 * current scene and may start game rounds or reset game speed. disableBtns and enableBtns restrict
 * which listed buttons the player can press during a step.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Globalization;

public class TutorialController : MonoBehaviour {

	public static TutorialController instance;
	public struct TutoInfo{
		public string txt;
		public string btnTxt;
		public string point;
		public string rotate;
		public int img;
	}

	public GameObject tutoBg;
	public GameObject tutoPanel;
	public Text tuto_describe;
	public Text tuto_btn;
	public RectTransform pointObj;
	public Image tuto_img;
	public int tutoIdx;
	public List<TutoInfo> mTutos;
	public List<Button> interactibles;
	public List<Sprite> tutoImgs;

	/// <summary>
	/// MonoBehavior function.
	/// </summary>
	private void Awake(){
		// The first instance to wake becomes the shared instance, and later ones leave it
		// unchanged.
		if(instance == null){
			instance = this;
		}
	}

	/// <summary>
	/// MonoBehavior function.
	/// </summary>
	private void OnDestroy(){
		instance = null;
		tutoBg = null;
		tutoPanel = null;
		tuto_describe = null;
		tuto_btn = null;
		pointObj = null;
		tuto_img=null;
	}
	public void showTutoPanel(){
		tutoBg.SetActive (true);
		tutoPanel.SetActive (true);
	}

	public void setTuto(int tutoIndex){
		tuto_describe.text = mTutos [tutoIndex].txt;
		tuto_btn.text = mTutos [tutoIndex].btnTxt;
		if (mTutos [tutoIdx].img == 1) {
			tuto_img.gameObject.SetActive (true);
			tuto_img.sprite = tutoImgs [tutoIdx];
		} else {
			tuto_img.gameObject.SetActive (false);
		}

	}

	public void setPoint(){
		// A point of none means this step has no pointer. Otherwise the point is x,y,z as
		// comma-separated numbers.
		if (mTutos [tutoIdx].point.Equals ("none"))
			return;
		string[] tmpPoints = mTutos [tutoIdx].point.Split(',');
		float f = 0;
		// On iPhone X the pointer is lowered by 0.5 units.
		if (Application.platform == RuntimePlatform.IPhonePlayer && IphoneResController.instance!=null && IphoneResController.instance.isIphoneX == true)
			f = -0.5f;
		pointObj.transform.position = new Vector3 (float.Parse (tmpPoints [0], CultureInfo.InvariantCulture), float.Parse (tmpPoints [1], CultureInfo.InvariantCulture)+f, float.Parse (tmpPoints [2], CultureInfo.InvariantCulture));
		// Rotate adds to the pointer's current rotation, so repeated calls accumulate.
		pointObj.transform.Rotate (0, 0, float.Parse (mTutos [tutoIdx].rotate, CultureInfo.InvariantCulture));
		pointObj.gameObject.SetActive (true);
	}

	public void loadTutoList(string pref){
		// loadTutoList restarts at the first step. An empty list makes setTuto throw when it
		// indexes the list.
		tutoIdx = 0;
		mTutos = XmlLoader.getTuto (pref);
		setTuto (tutoIdx);

	}

	public void nextStep(){
		
		if(tuto_btn.text.Equals("OK!")){
			tutoBg.SetActive (false);
			tutoPanel.SetActive (false);
			setPoint ();
		}
		tutoIdx++;
		// Past the end, the index stays on the last step, so later calls land here again.
		if (tutoIdx >= mTutos.Count) {

			tutoIdx = mTutos.Count - 1;
			if (GameController.instance != null) {
				pointObj.gameObject.SetActive (false);
				// Only the first unset flag in this chain is set and acted on per call. Later
				// flags wait for later tutorials.
				if (ObscuredPrefs.GetBool ("tuto_play")==false) {
					ObscuredPrefs.SetBool ("tuto_play", true);
					GameController.instance.StartCoroutine ("StartGameRounds", 5f);
					GameController.instance.StartCoroutine ("clickMonster");
					return;
				}else if(ObscuredPrefs.GetBool ("tuto_play2")==false){
					ObscuredPrefs.SetBool ("tuto_play2", true);
					GameSpeedControl.instance.setGameSpeed ();
					return;
				}else if(ObscuredPrefs.GetBool ("tuto_skill")==false){
					ObscuredPrefs.SetBool ("tuto_skill", true);
					GameSpeedControl.instance.setGameSpeed ();
					return;
				}else if(ObscuredPrefs.GetBool("isdungeon") ==true && ObscuredPrefs.GetBool ("tuto_playdungeon1")==false){
					ObscuredPrefs.SetBool("tuto_playdungeon1", true);
					GameController.instance.StartCoroutine ("StartGameRounds", 5f);
					GameController.instance.StartCoroutine ("clickMonster");
					return;
				}

			}
			if(MyHeroesController.instance != null){
				if (ObscuredPrefs.GetBool ("tuto_heroesdungeon")==false) {
					ObscuredPrefs.SetBool ("tuto_heroesdungeon", true);
				}
				pointObj.gameObject.SetActive (false);
			}
			if(StageController.instance != null){
				if (ObscuredPrefs.GetBool ("tuto_dungeon")==false) {
					ObscuredPrefs.SetBool ("tuto_dungeon", true);
				}
				pointObj.gameObject.SetActive (false);
			}

			return;
		}
		setTuto (tutoIdx);

		if (tuto_btn.text.Equals ("OK")) {
			setPoint ();
		}


	}

	public void disableBtns(int num){

		if (interactibles.Count == 0)
			return;

		// Only the button at num stays interactable. A num outside the list disables every button.
		for (int i = 0; i < interactibles.Count; i++) {
			if (i != num) {
				interactibles [i].interactable = false;
			} else {
				interactibles [i].interactable = true;
			}
		}
	}

	public void enableBtns(int num){
		// An index outside the list throws ArgumentOutOfRangeException.
		interactibles [num].interactable = true;
	}
}
