/*
 * Drives the player model's animations in one of two modes: a combined model whose Animator
 * components get states, layer weights and float parameters, or a single legacy Animation
 * component that plays clips looked up by state. Base-layer states are changed by cross-fade in
 * PlayAnim. Layer 1 carries the attack pose and layer 2 the hit overlay. Each overlay is faded out
 * by a coroutine started by name, so a later call can stop it by the same name. The short-range
 * weapon mesh fades in and out together with the attack layer.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PlayerAnimationController : MonoBehaviour {
	public enum AnimationStates {
		Idle,
		Run,
		Jump,
		Hit,
		Fall,
		Rope,
		Tract,
		Dead,
		Attack,
		Push,
		TouchGround,
		None
	};
	public enum RunSpeed {
		Slow,
		Normal,
		Fast,
	}
	
	public bool IsCombinedModel = true;
	public Animation AnimationComponent;
	ModelController _modelController;
	TweenMeshAlpha ShortRangeArm;
	
	/// <summary>
	/// Maps states to clip names for the legacy mode only. States missing here, such as Dead or
	/// Attack, log an error and play nothing.
	/// </summary>
	private Dictionary<AnimationStates, string> AnimationStrings = new Dictionary<AnimationStates, string>() { { AnimationStates.Idle, "Idle" }, { AnimationStates.Run, "Run" }, { AnimationStates.Jump, "Idle" },
		{ AnimationStates.Hit, "Idle" }, { AnimationStates.Fall, "Idle" }, { AnimationStates.Rope, "Idle" }, { AnimationStates.Tract, "Idle" }, };
	
	/// <summary>
	/// Fetched lazily because SetRunSpeed is called from Awake and needs this before any other
	/// lookup.
	/// </summary>
	private ModelController modelController {
		get {
			if (_modelController == null) {
				_modelController = this.GetComponent<ModelController>();
			}
			return _modelController;
		}
	}
	
	
	PlayerController controller;
	
	AnimationStates currentstate = AnimationStates.None;
	
	/// <summary>
	/// For the combined model, AnimationComponent is not needed. The weapon comes from the
	/// ModelGenerator, so ModelController must already be set up when this runs.
	/// </summary>
	void Awake () {
		SetRunSpeed(RunSpeed.Normal);
		if (!IsCombinedModel) {
			if (AnimationComponent == null) {
				AnimationComponent = this.GetComponentInChildren<Animation>();
			}
			if (AnimationComponent == null) {
				Debug.LogError("No animation component found for gameobject : " + this.gameObject.name);
			}
		}
		
		controller = this.GetComponent<PlayerController>();
		
		ShortRangeArm = modelController.ModelGenerator.ShortRangeWeapon;
		ResourceLoader.UploadObjectToVRAM(ShortRangeArm.gameObject);
	}
	
	public void SetRunSpeed(RunSpeed speed) {
		if (IsCombinedModel) {
			Animator[] animators = modelController.ModelHelper.gameObject.GetComponentsInChildren<Animator>();
			foreach(Animator anim in animators) {
				// The enum index is halved, so Slow gives 0, Normal gives 0.5 and Fast gives 1.
				anim.SetFloat("SpeedRatio", (int)speed/2f);
			}
		}
	}
	
	/// <summary>
	/// Starts with the attack layer and arm fully on and steps both down by 5 per second, so the
	/// fade lasts about 0.2 s. The arm object is then hidden.
	/// </summary>
	private IEnumerator progressiveResetAttackMode(Animator animator) {
		int layerIndex = 1;
		float delay = 0f;
		
		// The arm's fade-in tween is stopped first so it does not fight the manual value set each
		// frame.
		ShortRangeArm.Pause();
		ShortRangeArm.ResetToBeginning();
		ShortRangeArm.value = 1;
		
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		
		float curr = 1;
		while (curr > 0) {
			animator.SetLayerWeight(layerIndex, curr);
			ShortRangeArm.value = curr;
			curr -= Time.deltaTime * 5;
			yield return new WaitForEndOfFrame();
		}
		
		// The loop can stop slightly above zero, so the end values are set exactly.
		animator.SetLayerWeight(layerIndex, 0);
		ShortRangeArm.value = 0;
		ShortRangeArm.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Fades the arm mesh in over 0.1 s, always starting from fully transparent.
	/// </summary>
	void SetShortRangeArmVisible() {
		ShortRangeArm.gameObject.SetActive(true);
		ShortRangeArm.from = 0f;
		ShortRangeArm.to = 1f;
		ShortRangeArm.duration = 0.1f;
		ShortRangeArm.ResetToBeginning();
		ShortRangeArm.PlayForward();
		
	}
	
	bool isInAttackMode = false;
	public void SetAttackMode(bool isAttacking) {
		// Repeated calls with the same value do nothing, so a held attack does not restart the
		// launch animation every frame.
		if (isAttacking == isInAttackMode) {
			return;
		}
		
		ShortRangeArm = modelController.ModelGenerator.ShortRangeWeapon;
		isInAttackMode = isAttacking;
		
		// Stopping by name only affects coroutines started by name, which is why the fade-out
		// below is started with a string.
		this.StopCoroutine("progressiveResetAttackMode");
		
		// Inactive animators are included so hidden parts of the model stay in step.
		Animator[] animators = modelController.ModelHelper.gameObject.GetComponentsInChildren<Animator>(true);
		foreach(Animator anim in animators) {
			if (isAttacking) {
				anim.Play("punch_launch", 1, 0f);
			}
			// The attack loop is frozen while attacking and resumes at normal speed on release.
			anim.SetFloat("AttackLoopSpeed", isAttacking ? 0 : 1);
			if (isAttacking) {
				anim.SetLayerWeight(1, isAttacking ? 1 : 0);
				SetShortRangeArmVisible();
			}
			else {
				StartCoroutine("progressiveResetAttackMode", anim);
			}
		}
	}
	
	/// <summary>
	/// Plays Hit on layer 2 at full weight, holds it for 0.5 s, then fades it out over about 0.2 s.
	/// </summary>
	IEnumerator hitMode(Animator animator) {
		animator.Play("Hit", 2, 0f);
		animator.SetLayerWeight(2, 1);
		
		yield return new WaitForSeconds(0.5f);
		
		float curr = 1;
		while (curr > 0) {
			animator.SetLayerWeight(2, curr);
			curr -= Time.deltaTime * 5;
			yield return new WaitForEndOfFrame();
		}
		animator.SetLayerWeight(2, 0);
	}
	
	public void SetHitMode() {
		// A new hit restarts the overlay instead of stacking fades.
		this.StopCoroutine("hitMode");
		
		Animator[] animators = modelController.ModelHelper.gameObject.GetComponentsInChildren<Animator>(true);
		foreach(Animator anim in animators) {
			this.StartCoroutine("hitMode", anim);
		}
	}
	
	public void PlayAnim (AnimationStates newState, float crossFadeDuration = 0.2f) {
		// Landing keeps its TouchGround state until something other than Run replaces it.
		if (newState == AnimationStates.Run && currentstate == AnimationStates.TouchGround) {
			return;
		}
		// Repeating the current state is ignored, except for Hit, Rope and Jump, which may be
		// replayed.
		if (newState == currentstate && currentstate != AnimationStates.Hit && currentstate != AnimationStates.Rope && currentstate != AnimationStates.Jump 
			) {
			return;
		}
		
		if (currentstate == AnimationStates.None) {
			currentstate = newState;
		}	
		if (IsCombinedModel) {
			Animator[] animators = modelController.ModelHelper.gameObject.GetComponentsInChildren<Animator>(true);
			
			foreach(Animator anim in animators) {
				// Animator state names must match the enum names exactly.
				if (anim.GetCurrentAnimatorStateInfo(0).IsName(newState.ToString())) {
					continue;
				}
				
				if (newState == AnimationStates.Hit) {
					SetHitMode();
				}
				
				// While an animator plays the attack, only the hit overlay above may change; its
				// base layer state is left as it is.
				if (anim.GetCurrentAnimatorStateInfo(0).IsName(AnimationStates.Attack.ToString())) {
					continue;
				}
				if (!anim.GetCurrentAnimatorStateInfo(0).IsName(newState.ToString())) {
					// Cross-fades on layer 0 from normalized time 0. currentstate is only updated
					// when at least one animator actually changes.
					anim.CrossFade(newState.ToString(), crossFadeDuration, 0, 0f);
					currentstate = newState;
				}			
			}
		}
		else {
			// In legacy mode the state is recorded even when no clip is found.
			currentstate = newState;
			string animationString = string.Empty;
			if (AnimationStrings.ContainsKey(newState)) {
				animationString = AnimationStrings[newState];
			} else {
				Debug.LogError("Could not find animation string corresponding to animation state : " + newState.ToString());
			}
			if (animationString != string.Empty) {
				controller.DebugLog("Play anim : " + animationString + " of state : " + newState);
				AnimationComponent.Play(animationString);
			}
		}
	}
}
