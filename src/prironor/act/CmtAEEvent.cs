/// <summary>
/// prironor.act.CmtActionEvent AEController class
/// </summary>
namespace prironor.act{
	/// <summary>
	/// AE event object.
	/// It does the callback at the end of ae animation.
	/// </summary>
	public class CmtAEEvent : CmtActionEvent
	{
		protected ae.CmtAEController m_ae;

		/// <summary>
		/// Creates a new CmtAEEvent instance.
		/// </summary>
		/// <param name="controller">Controller.</param>
		public CmtAEEvent(ae.CmtAEController controller) : base()
		{
			this.m_ae = controller;
		}

		/// <summary>
		/// Update the current event.
		/// </summary>
		/// <returns></returns>
		public override void Update()
		{
			base.Update();

			// The event ends on the first update where the animation is not playing. Play is
			// called in OnStart during that same update, so it is checked after playing starts.
			if(this.m_ae.IsPlaying() == false){
				End ();
			}

		}

		/// <summary>
		/// Raises the start event.
		/// </summary>
		/// <returns></returns>
		protected override void OnStart()
		{
			base.OnStart();
			this.m_ae.Play();
		}

		/// <summary>
		/// Raises the end event.
		/// </summary>
		/// <returns></returns>
		protected override void OnEnd()
		{
			base.OnEnd();
		}
	}
}
