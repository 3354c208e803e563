// Stand-in for UnityEngine's animation types: Animation/AnimationState, Animator/AnimatorStateInfo,
// AnimationCurve/Keyframe, Avatar, RuntimeAnimatorController. No clip is sampled: Animation and
// Animator remember what they were told to play and the parameters they were given; AnimationCurve
// evaluates its keys.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public sealed class AnimationState
	{
		string m_Name;
		float m_Speed = 1F;
		float m_Time;

		internal AnimationState(string name)
		{
			m_Name = name;
		}

		public string name { get { return m_Name; } }
		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float time { get { return m_Time; } set { m_Time = value; } }
	}

	// Any clip name is accepted; its state is made on first use.
	public sealed class Animation : Behaviour
	{
		Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		string m_Playing;

		/// <summary>
		/// Unity's indexer gives null for a clip the component does not hold, but this one never
		/// does.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!m_States.TryGetValue(name, out state))
				{
					state = new AnimationState(name);
					m_States[name] = state;
				}
				return state;
			}
		}

		/// <summary>
		/// This stays true until Stop, because no time passes here. In Unity it turns false once a
		/// clip that does not loop has ended.
		/// </summary>
		public bool isPlaying { get { return m_Playing != null; } }

		/// <summary>
		/// This always returns true and rewinds the state, even one already playing. Unity returns
		/// false when there is no clip to play and does not rewind a clip that is already playing.
		/// </summary>
		public bool Play(string animation)
		{
			this[animation].time = 0F;
			m_Playing = animation;
			return true;
		}

		/// <summary>
		/// This switches at once, while Unity fades over 0.3 seconds by default.
		/// </summary>
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public bool IsPlaying(string name)
		{
			return m_Playing == name;
		}

		public void Stop()
		{
			m_Playing = null;
		}
	}

	public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

	public class Avatar : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
	}

	// The state a layer of an Animator was last told to play.
	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_NormalizedTime;

		public int nameHash { get { return Animator.StringToHash(m_Name ?? ""); } }
		/// <summary>
		/// This stays at the value Play set, while in Unity it grows as the state plays.
		/// </summary>
		public float normalizedTime { get { return m_NormalizedTime; } }

		// The state's name, with or without its layer ("Base Layer.Run" or "Run").
		public bool IsName(string name)
		{
			if (m_Name == null || name == null)
				return false;
			return name == m_Name || name.EndsWith("." + m_Name) || m_Name.EndsWith("." + name);
		}
	}

	public sealed class Animator : Behaviour
	{
		RuntimeAnimatorController m_Controller;
		Avatar m_Avatar;
		float m_Speed = 1F;
		Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();
		Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		HashSet<string> m_Triggers = new HashSet<string>();

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
		public Avatar avatar { get { return m_Avatar; } set { m_Avatar = value; } }
		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		public void Play(string stateName)
		{
			Play(stateName, -1, 0F);
		}

		// Layer -1 is the first layer.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_Name = stateName;
			info.m_NormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0F : normalizedTime;
			m_States[Math.Max(0, layer)] = info;
		}

		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
		{
			Play(stateName, layer, normalizedTime);
		}

		public void CrossFade(string stateName, float transitionDuration)
		{
			Play(stateName, -1, 0F);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info;
			m_States.TryGetValue(layerIndex, out info);
			return info;
		}

		public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }

		// Layer 0 weighs 1 and the others 0 until set.
		public float GetLayerWeight(int layerIndex)
		{
			float w;
			return m_LayerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1F : 0F);
		}

		/// <summary>
		/// Any parameter name is accepted and remembered here, while Unity warns about a name its
		/// controller does not define.
		/// </summary>
		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public float GetFloat(string name)
		{
			float v;
			return m_Floats.TryGetValue(name, out v) ? v : 0F;
		}

		public void SetInteger(string name, int value) { m_Ints[name] = value; }

		public int GetInteger(string name)
		{
			int v;
			return m_Ints.TryGetValue(name, out v) ? v : 0;
		}

		public void SetBool(string name, bool value) { m_Bools[name] = value; }

		public bool GetBool(string name)
		{
			bool v;
			return m_Bools.TryGetValue(name, out v) && v;
		}

		public void SetTrigger(string name) { m_Triggers.Add(name); }
		public void ResetTrigger(string name) { m_Triggers.Remove(name); }

		// No skeleton: IK goals are not applied.
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }

		// The CRC-32 of the name's UTF-8 bytes.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return (int)~crc;
		}
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0F;
			outTangent = 0F;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	// Keys sorted by time; between two keys a cubic Hermite curve with their tangents, outside them
	// the nearest key's value; no keys gives 0.
	public class AnimationCurve
	{
		Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public AnimationCurve()
		{
			m_Keys = new Keyframe[0];
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set
			{
				m_Keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
				Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return m_Keys.Length; } }

		public float Evaluate(float time)
		{
			int n = m_Keys.Length;
			if (n == 0)
				return 0F;
			if (time <= m_Keys[0].time)
				return m_Keys[0].value;
			if (time >= m_Keys[n - 1].time)
				return m_Keys[n - 1].value;
			int i = 0;
			while (time > m_Keys[i + 1].time)
				i++;
			Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0F)
				return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float t = (time - k0.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			float h00 = 2F * t3 - 3F * t2 + 1F;
			float h10 = t3 - 2F * t2 + t;
			float h01 = -2F * t3 + 3F * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
