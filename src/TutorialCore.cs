/*
 * Holds the tutorial's shared step number and the panel objects for the current scene. Initialize
 * runs on start and on every scene load. It destroys the old panels and, only in the four tutorial
 * scenes and while the tutorial is needed, creates a new TutorialPanel under the UIRoot.
 * SetNextStep and AddTutorialTarget set Step to -1 and register a click callback that writes the
 * step KjTutorial's loop runs next.
 */
using UnityEngine;

/// <summary>
/// prefabs of tutorial panel;
/// </summary>
public class TutorialCore : Common.MonoSingleton<TutorialCore> {
	private const string PrefabName ="Prefabs/TutorialPanel";
	private const string FloatingPrefabName ="Prefabs/FloatingPanel";

	private TutorialPanel	tpanel;
	private FloatingPanel	fpanel;

	/// <summary>
	/// Values -2 and -1 mean waiting for a click; other values name the next scene step.
	/// KjTutorial's loop reads and writes it.
	/// </summary>
	public int Step; 

	void OnLevelWasLoaded(int lv){
		Initialize();
	}

	void Start(){
		Initialize();
	}

	public void Initialize(){
		//	destory current tutorialPanel first
		Finish();
		//	if level uses the tutorial, create Prefabs under UIRoot;
		if(Application.loadedLevelName == "MainMenu"
		   ||Application.loadedLevelName == "Friend"
		   ||Application.loadedLevelName == "Quest"
		   ||Application.loadedLevelName == "GamePrev"
		   )
		{
			if(KjTutorial.IsNeedTutorial())
				ResetPanel();
		}
	}

	public TutorialPanel TutorialPanel{
		get{
			return tpanel;
		}
	}

	public FloatingPanel FloatingPanel{
		get{
			return fpanel;
		}
	}

	public void Finish(){
		if(tpanel != null){
			GameObject.DestroyObject(tpanel.gameObject);
			tpanel = null;
		}
		if(fpanel != null){
			GameObject.DestroyObject(fpanel.gameObject);
			fpanel = null;
		}
	}

	public void ResetFPanel(){
		if(Application.loadedLevelName == "Runner00" || Application.loadedLevelName == "RunnerLoading")
			return;
		if(fpanel == null){
			// Loads through AssetLoader first and falls back to Resources when no instance was
			// made; runner scenes get no floating panel.
			GameObject instance = Instantiate(AssetLoader.LoadAsset(FloatingPrefabName, true)) as GameObject;
			if (instance == null)
				instance = Instantiate(Resources.Load(FloatingPrefabName)) as GameObject;
			GameObject uiroot = GameObject.FindObjectOfType<UIRoot>().gameObject;
			if(uiroot != null)
				Common.PrefabController.SetParent(instance, uiroot);
			fpanel = instance.GetComponent<FloatingPanel>();
		}
	}

	public void ResetPanel(){
		if(tpanel == null){
			GameObject instance = Instantiate(AssetLoader.LoadAsset(PrefabName, true)) as GameObject;
			if (instance == null)
				instance = Instantiate(Resources.Load(PrefabName)) as GameObject;
			GameObject uiroot = GameObject.FindObjectOfType<UIRoot>().gameObject;
            if (uiroot != null)
                Common.PrefabController.SetParent(instance, uiroot);
			tpanel = instance.GetComponent<TutorialPanel>();
		}
	}
    public void AddTutorialTarget(GameObject target, int targetstep) {
        AddTutorialTarget(target, targetstep, true, true);
    }
	/// <summary>
	/// The target gets a TutorialComponent whose click fires once, since its OnClick clears its
	/// handlers after calling them.
	/// </summary>
	public void AddTutorialTarget(GameObject target, int targetstep, bool finger, bool clickable){

        TutorialPanel.FadeEnable = true;
		TutorialComponent targetComponent = target.AddComponent<TutorialComponent>();
        TutorialPanel.FingerEnable = finger;

		// A clickable target advances on its own click while the forbid collider is on; otherwise
		// the forbid collider goes off and a back panel click advances instead.
		if(clickable){
            TutorialPanel.ClickEnable = false;

			targetComponent.Clicked += (()=>{
                TutorialPanel.FingerEnable = false;
                TutorialPanel.TargetEnable = false;
				Step = targetstep;
			});
		}else{
           TutorialPanel.ClickEnable = true;
			//	targetpane click to skip;
            TutorialPanel.BackPanelClicked = (()=>{
				Step = targetstep;
                TutorialPanel.FingerEnable = false;
                TutorialPanel.TargetEnable = false;
                TutorialPanel.BackPanelClicked = null;
			});
		}

        // TutorialComponent must be set before TargetEnable, which reparents that component's
        // object under the panel.
        TutorialPanel.TutorialComponent = targetComponent;
        TutorialPanel.FadeEnable = true;
        TutorialPanel.TargetEnable = true;

		// Parks the step at -1 so the loop does nothing until one of the callbacks above writes
		// targetstep.
		Step = (int)KjTutorial.TutorialStep.BeforeTutorial;
	}

	public void AddFloatingTarget(GameObject target, int targetstep){
		TutorialComponent targetComponent = target.AddComponent<TutorialComponent>();
		targetComponent.Clicked += (()=>{
			Step = targetstep;
			// Only the added component is removed, not the target object.
			GameObject.DestroyObject(targetComponent);
		});
        Step = -2;
	}

	public void SetNextStep(int targetstep){
        // The callback clears itself, so a second back panel click cannot move the step again.
        TutorialPanel.BackPanelClicked = (()=>{
			Step = targetstep;
            TutorialPanel.BackPanelClicked = null;
		});
        Step = (int)KjTutorial.TutorialStep.BeforeTutorial;
	}
}
