namespace prironor.act
{
	/// <summary>
	/// How a queue treats an action: an EVENT holds the queue until it ends, a COMMAND runs and
	/// leaves the queue in the same pass.
	/// </summary>
	public enum eActionType
	{
		EVENT,
		COMMAND,
	}

	/// <summary>
	/// What a queue runs: updated each frame until it ends.
	/// </summary>
	public interface ImtAction
	{
		eActionType Type { get; }
		bool IsEnd { get; }
		void Update();
		void End();
	}

	/// <summary>
	/// Told when an action it listens to has ended.
	/// </summary>
	public interface ImtActionListener
	{
		void OnEventEnd(ImtAction caller);
	}
}
