namespace prironor.state
{
	/// <summary>
	/// What a state machine switches to: a state that starts, runs each frame and ends.
	/// </summary>
	public interface ImtState
	{
		int Id { get; }
		void Start();
		void Run();
		void End();
		bool IsEnd();
	}

	/// <summary>
	/// Runs one state at a time and switches on its transitions; the conditions of a transition
	/// read its flags and triggers.
	/// </summary>
	public interface ImtStateMachine
	{
		void SwitchState(ImtState state);
		ImtState GetNextState();
		void SetFlag(string flag);
		bool CheckFlag(string flag);
		void SetTrigger(string name);
		bool CheckTrigger(string trigger);
	}
}
