// Stand-in for iTween: ValueTo, RotateTo and ScaleTo with the Hash arguments src passes ("from", "to", "x", "y",
// "z", "time", "delay", "easetype", "looptype" none, "onupdate"/"onupdatetarget", "oncomplete"/"oncompletetarget").
// Each call adds an iTween component to the target that waits out the delay, then moves the value from where it
// starts to where it is asked over "time" seconds of the frame clock, eased, and removes itself at the end.
// ValueTo sends onupdate with the current float each frame; oncomplete is sent at the end. Messages go by
// SendMessage to the named target (default: the tweened object), as iTween does. Defaults as iTween's:
// time 1 second, ease easeOutExpo. Rotation is the world euler angles, scale the local scale.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutBounce, easeOutExpo }
	public enum LoopType { none }

	private enum Kind { Value, Rotate, Scale }

	private Kind kind;
	private Hashtable args;
	private float time;
	private float delay;
	private EaseType easeType;
	private bool running;
	private float elapsed;
	private Vector3 from;
	private Vector3 to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	private static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
	}

	void Update()
	{
		if (delay > 0f) {
			delay -= Time.deltaTime;
			return;
		}
		if (!running) {
			running = true;
			Begin();
		}
		elapsed += Time.deltaTime;
		float percent = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
		Apply(Ease(percent));
		if (percent >= 1f) {
			Send("oncomplete", "oncompletetarget", null);
			Destroy(this);
		}
	}

	// The start and end values, taken when the tween starts (after its delay).
	private void Begin()
	{
		switch (kind) {
		case Kind.Value:
			from = new Vector3(Convert.ToSingle(args["from"]), 0f, 0f);
			to = new Vector3(Convert.ToSingle(args["to"]), 0f, 0f);
			break;
		case Kind.Rotate:
			from = transform.eulerAngles;
			to = Axes(from);
			break;
		case Kind.Scale:
			from = transform.localScale;
			to = Axes(from);
			break;
		}
	}

	// The current value with the axes the arguments name replaced.
	private Vector3 Axes(Vector3 current)
	{
		if (args.Contains("x")) current.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) current.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) current.z = Convert.ToSingle(args["z"]);
		return current;
	}

	private void Apply(float eased)
	{
		Vector3 value = from + (to - from) * eased;
		switch (kind) {
		case Kind.Value:
			Send("onupdate", "onupdatetarget", value.x);
			break;
		case Kind.Rotate:
			transform.eulerAngles = value;
			break;
		case Kind.Scale:
			transform.localScale = value;
			break;
		}
	}

	private void Send(string methodKey, string targetKey, object value)
	{
		if (!args.Contains(methodKey)) {
			return;
		}
		GameObject target = args.Contains(targetKey) ? (GameObject)args[targetKey] : gameObject;
		if (target == null) {
			return;
		}
		if (value == null) {
			target.SendMessage((string)args[methodKey], SendMessageOptions.DontRequireReceiver);
		} else {
			target.SendMessage((string)args[methodKey], value, SendMessageOptions.DontRequireReceiver);
		}
	}

	private float Ease(float p)
	{
		switch (easeType) {
		case EaseType.linear:
			return p;
		case EaseType.easeOutBounce:
			if (p < 1f / 2.75f) {
				return 7.5625f * p * p;
			}
			if (p < 2f / 2.75f) {
				p -= 1.5f / 2.75f;
				return 7.5625f * p * p + 0.75f;
			}
			if (p < 2.5f / 2.75f) {
				p -= 2.25f / 2.75f;
				return 7.5625f * p * p + 0.9375f;
			}
			p -= 2.625f / 2.75f;
			return 7.5625f * p * p + 0.984375f;
		default:
			return p >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
		}
	}
}
