namespace prironor.state
{
	/// <summary>
	/// What a state machine switches to; each machine casts it back to its own kind of state.
	/// </summary>
	public interface ImtState
	{
	}

	/// <summary>
	/// Runs one state at a time and switches on its transitions; the conditions of a transition
	/// read its flags and triggers.
	/// </summary>
	public interface ImtStateMachine
	{
		bool CheckFlag(string flag);
		bool CheckTrigger(string trigger);
	}
}
