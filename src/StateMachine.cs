using System.Collections.Generic;

/// <summary>
/// States by number, each with what runs on entering it, every Update while in it, and on
/// leaving it. Setting the state that is current does nothing.
/// </summary>
public class StateMachine
{
	public delegate void StateFunction();

	class State
	{
		public StateFunction Enter;
		public StateFunction Update;
		public StateFunction Exit;
	}

	Dictionary<int, State> states = new Dictionary<int, State>();
	int current = -1;
	bool hasState;

	public void AddState(int id, StateFunction enter, StateFunction update, StateFunction exit)
	{
		State state = new State();
		state.Enter = enter;
		state.Update = update;
		state.Exit = exit;
		states[id] = state;
	}

	public void SetState(int id)
	{
		SetState(id, false);
	}

	/// <summary>
	/// Leaves the current state and enters the other; with force, enters it again even when it is
	/// current.
	/// </summary>
	public void SetState(int id, bool force)
	{
		if (hasState && current == id && !force)
		{
			return;
		}
		State old;
		if (hasState && states.TryGetValue(current, out old) && old.Exit != null)
		{
			old.Exit();
		}
		current = id;
		hasState = true;
		State next;
		if (states.TryGetValue(id, out next) && next.Enter != null)
		{
			next.Enter();
		}
	}

	public int GetState()
	{
		return current;
	}

	public void Update()
	{
		State state;
		if (hasState && states.TryGetValue(current, out state) && state.Update != null)
		{
			state.Update();
		}
	}
}
