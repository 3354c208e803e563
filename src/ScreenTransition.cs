using UnityEngine;
using System.Collections;
using System;
using Common;

public class ScreenTransition : MonoBehaviour
{
	/// <summary>
	/// 長い時間画面遷移が止まる時間
	/// </summary>
	public const float LongWait = 0.5f;

	/// <summary>
	/// 中くらいの時間画面遷移が止まる時間
	/// </summary>
	public const float MidiumWait = 0.2f;

	/// <summary>
	/// 短い時間画面遷移が止まる時間
	/// </summary>
	public const float ShortWait = 0.1f;

	//--------------------------------------
	// PRIVATE STATIC
	//--------------------------------------
	private static ScreenTransition mInstance;

	//--------------------------------------
	// PUBLIC STATIC
	//--------------------------------------

	// If true, keeps the load waiting until the fade-in has finished
	public static bool NeedWait;

	//--------------------------------------
	// PUBLIC
	//--------------------------------------
	// Whatever should get pushed to the back during the fade-out
	public GameObject Panel;

	public TweenAlpha Tweener;
	public UISprite LoadingImage;

	public bool ExecuteLoadLevel = true;

	//--------------------------------------
	// PRIVATE
	//--------------------------------------
	private System.Action FadeFinished;
	/// <summary>
	/// Controls whether Update hides LoadingImage after ShortWait.
	/// </summary>
	private bool showmigy = false;

	private float duration;
	private float starttime;
	private bool needloading = false;
	private bool needfade = false;

	/// <summary>
	/// True once an instance exists. Reading Instance creates one.
	/// </summary>
	public static bool IsActive
	{
		get
		{
			return mInstance != null;
		}
	}

	//--------------------------------------
	// STATIC METHODS
	//--------------------------------------
	public static ScreenTransition Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<ScreenTransition>();

				if (mInstance == null)
				{
					GameObject go = new GameObject("_ScreenTransition");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<ScreenTransition>();
				}
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Disables UI input, fades to opaque over fadeTime, runs the callback, then loads the scene.
	/// The async path skips the fade and callback.
	/// </summary>
	public static void LoadLevel(string sceneName,
		float fadeTime = 2.0f,
		bool showmigy = true,
		bool useAsyncLoad = false,
		System.Action onFadeFinishedEvent = null)
	{
		// 遷移中にUIの入力を受け付けないようにする
		var uiCam = FindObjectOfType<UICamera>();
		if(uiCam != null)
		{
			uiCam.enabled = false;
		}

		Instance.duration = fadeTime;
		Instance.showmigy = showmigy;
		Instance.FadeFinished = onFadeFinishedEvent;
		Instance.LoadLevelExecute(sceneName, fadeTime, useAsyncLoad);
	}

	//--------------------------------------
	// MONOBEHAVIOUR METHODS
	//--------------------------------------
	void Awake()
	{
		// 既に出来ているなら消えます
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);

			// Clears NeedWait on every tween finish. The panel is hidden only when the tween has
			// faded it out (ForceFadeOut runs from 1 to 0). An instance made in code has no tween.
			if (Tweener != null)
			{
				EventDelegate.Add(Tweener.onFinished, () =>
				{
					NeedWait = false;
					// フェードアウトが完了したらパネルを無効化（ボタン押せるように）
					if (Tweener.value == 0f && Panel != null)
					{
						Panel.SetActive(false);
					}
				});
			}
		}
		else
		{
			// A later duplicate from a newly loaded scene removes itself, so the persistent
			// instance keeps its settings.
			Destroy(this.gameObject);
		}
	}

	void OnEnable()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
	}

	void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	private void LoadLevelExecute(string sceneName, float fadeTime, bool useAsyncLoad)
	{
		ExecuteLoadLevel = true;

		// どれくらい画面が止まってるかをはかっています
		starttime = Time.realtimeSinceStartup;
		needloading = true;

		// ローディングイメージは消します
		if (LoadingImage != null)
		{
			LoadingImage.gameObject.SetActive(false);
		}

		StartCoroutine(LoadLevelCoroutine(sceneName, fadeTime, useAsyncLoad));
	}

	void Update()
	{
		// パネルが動いているとき($Panel.activeSelf)
		// パネルが動き始めてから0.1秒くらいたったら(Time.realtimeSinceStartup - starttime > ShortWait)
		if (Panel != null && Panel.activeSelf && Time.realtimeSinceStartup - starttime > ShortWait
			&& needloading && showmigy)
		{
			if (LoadingImage != null)
			{
				LoadingImage.gameObject.SetActive(false);
			}
			needloading = false;
		}
	}

	// ---
	// Load Corutine
	// ---
	IEnumerator LoadLevelCoroutine(string sceneName, float fadeTime, bool useAsyncLoad)
	{
		if (useAsyncLoad)
		{
			AsyncOperation operation = Application.LoadLevelAsync(sceneName);
			yield return operation;
		}
		else
		{
			if (Panel != null)
			{
				Panel.SetActive(true);
			}

			if (Tweener != null)
			{
				NeedWait = true;
				needfade = true;
				Tweener.from = 0;
				Tweener.to = 1;
				Tweener.ResetToBeginning();
				Tweener.PlayForward();
				// Duration is set after PlayForward starts. It still takes effect because the
				// tween reads it each frame.
				Tweener.duration = fadeTime;
			}

			// Waits for the fade-in to reach full opacity before loading.
			while (NeedWait)
			{
				yield return new WaitForEndOfFrame();
			}

			if (FadeFinished != null)
			{
				FadeFinished();
			}

			// The callback may set ExecuteLoadLevel to false to skip the scene load.
			if (ExecuteLoadLevel)
			{
				Application.LoadLevel(sceneName);
			}
		}
	}

	void OnLevelWasLoaded(int level)
	{
		if (Tweener != null && needfade)
		{
			needfade = false;
			//有る程度まで進んだら、徐々に消えてく気がするので
			ForceFadeOut(LongWait);
		}
	}

	/// <summary>
	/// Runs forward from 1 to 0; the onFinished check hides Panel at the end.
	/// </summary>
	public void ForceFadeOut(float fadeOutTime = 0.5f)
	{
		if (Tweener == null)
		{
			return;
		}
		Tweener.from = 1;
		Tweener.to = 0;
		Tweener.duration = fadeOutTime;
		Tweener.ResetToBeginning();
		Tweener.PlayForward();

		if (LoadingImage != null)
		{
			LoadingImage.gameObject.SetActive(false);
		}
	}
}
