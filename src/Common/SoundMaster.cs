using System.Collections;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// Music and sound effects of every scene. One persistent object holds a music source and an
	/// effect source; the volumes are kept in PlayerPrefs.
	/// </summary>
	public static class SoundMaster
	{
		private const string BGMVolumeKey = "BGMVolume";
		private const string SEVolumeKey = "SEVolume";
		private const float DefaultVolume = 0.5f;

		private static SoundMasterPlayer player;

		public static float BGMVolume
		{
			get { return PlayerPrefs.GetFloat(BGMVolumeKey, DefaultVolume); }
			set
			{
				PlayerPrefs.SetFloat(BGMVolumeKey, Mathf.Clamp01(value));
				PlayerPrefs.Save();
				Player.Music.volume = BGMVolume;
			}
		}

		public static float SEVolume
		{
			get { return PlayerPrefs.GetFloat(SEVolumeKey, DefaultVolume); }
			set
			{
				PlayerPrefs.SetFloat(SEVolumeKey, Mathf.Clamp01(value));
				PlayerPrefs.Save();
				Player.Sound.volume = SEVolume;
			}
		}

		private static SoundMasterPlayer Player
		{
			get
			{
				if (player == null)
				{
					GameObject go = new GameObject("SoundMaster");
					Object.DontDestroyOnLoad(go);
					player = go.AddComponent<SoundMasterPlayer>();
					player.Music = go.AddComponent<AudioSource>();
					player.Sound = go.AddComponent<AudioSource>();
				}
				return player;
			}
		}

		/// <summary>
		/// A track that is already playing goes on undisturbed, so callers may ask for it every frame.
		/// </summary>
		public static void PlayMusic(string name, bool loop)
		{
			AudioSource music = Player.Music;
			if (music.isPlaying && music.clip != null && music.clip.name == name)
			{
				return;
			}
			Player.StopAllCoroutines();
			AudioClip clip = Resources.Load<AudioClip>(name);
			if (clip == null)
			{
				Debug.LogWarning("SoundMaster: no music " + name);
				return;
			}
			clip.name = name;
			music.clip = clip;
			music.loop = loop;
			music.volume = BGMVolume;
			music.Play();
			Debug.Log("SoundMaster: music " + name);
		}

		public static void FadeOutMusic(float duration)
		{
			Player.StopAllCoroutines();
			Player.StartCoroutine(Player.FadeOut(duration));
		}

		public static void PlaySound(string name)
		{
			AudioClip clip = Resources.Load<AudioClip>(name);
			if (clip == null)
			{
				Debug.LogWarning("SoundMaster: no sound " + name);
				return;
			}
			Player.Sound.PlayOneShot(clip, SEVolume);
		}
	}

	/// <summary>
	/// The scene object behind SoundMaster: its two sources and the fade.
	/// </summary>
	public class SoundMasterPlayer : MonoBehaviour
	{
		public AudioSource Music;
		public AudioSource Sound;

		public IEnumerator FadeOut(float duration)
		{
			float start = Music.volume;
			float time = 0;
			while (time < duration)
			{
				time += Time.deltaTime;
				Music.volume = Mathf.Lerp(start, 0, time / duration);
				yield return null;
			}
			Music.Stop();
			Music.clip = null;
			Music.volume = SoundMaster.BGMVolume;
		}
	}
}
