using System;
using System.Collections.Generic;

/// <summary>
/// Cmt action event.
/// </summary>
namespace prironor.act{

	//================================================
	// Actionを実行
	//================================================

	/// <summary>
	/// Action event listener.
	/// </summary>
	public class CmtActionEvent : ImtAction
	{
		//イベントの終了をリスナーに知らせる
		protected List<ImtActionListener> m_listener;

		//イベント終了
		protected bool m_bEnd;

		//イベント実行フラグ
		protected bool m_bStarted;

		//ACTIONのタイプ
		protected eActionType m_type;

		//フレームごとにboolを返すFunc
		protected Func<bool> m_func;

		/// <summary>
		/// Creates a new CmtActionEvent instance.
		/// </summary>
		public CmtActionEvent()
		{
			m_listener = new List<ImtActionListener>();
			m_type = eActionType.EVENT;
		}
		

		/// <summary>
		/// Creates a new CmtActionEvent instance.
		/// </summary>
		/// <param name="func">Func.</param>
		public CmtActionEvent(Func<bool> func)
		{
			m_listener = new List<ImtActionListener>();
			m_type = eActionType.EVENT;
			m_func = func;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="prironor.act.CmtActionEvent"/> is end.
		/// </summary>
		/// <value><c>true</c> if is end; otherwise, <c>false</c>.</value>
		public bool IsEnd
		{
			get{return m_bEnd;}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="prironor.act.CmtActionEvent"/> is started.
		/// </summary>
		/// <value><c>true</c> if is started; otherwise, <c>false</c>.</value>
		public bool IsStarted
		{
			get{return m_bStarted;}
		}

		/// <summary>
		/// Gets the type.
		/// </summary>
		/// <value>The type.</value>
		public eActionType Type
		{
			get{return m_type;}
		}

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public void Reset()
		{
			m_bStarted = false;
			m_bEnd = false;
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		/// <returns></returns>
		public virtual void Start()
		{
			this.OnStart();
		}

		/// <summary>
		/// Finish this instance.
		/// </summary>
		public virtual void End()
		{
			this.OnEnd();
		}

		/// <summary>
		/// Update the specified func.
		/// </summary>
		/// <returns></returns>
		public virtual void Update()
		{
			// The first Update starts the event, so no separate Start call is needed. If a func is
			// set, the event ends on the first frame that func returns true.
			if(!this.m_bStarted)	Start();
			if(this.m_func != null){
				if(this.m_func()){
					this.End();
				}
			}
		}

		/// <summary>
		/// Sets the listener.
		/// </summary>
		/// <returns></returns>
		/// <param name="listener">Listener.</param>
		public virtual void SetListener(ImtActionListener listener)
		{
			// This replaces every existing listener with this single one; use AddListener to keep
			// the others.
			this.m_listener.Clear();
			this.m_listener.Add(listener);
		}

		/// <summary>
		/// Adds the listener.
		/// </summary>
		/// <returns></returns>
		/// <param name="listener">Listener.</param>
		public virtual void AddListener(ImtActionListener listener)
		{
			this.m_listener.Add(listener);
		}

		/// <summary>
		/// Raises the start event.
		/// </summary>
		/// <returns></returns>
		protected virtual void OnStart()
		{
			this.m_bStarted = true;
			this.m_bEnd = false;
		}

		/// <summary>
		/// Raises the end event.
		/// </summary>
		/// <returns></returns>
		protected virtual void OnEnd()
		{
			// m_bEnd is set before listeners are told, so they see IsEnd as true.
			this.m_bEnd = true;

			for(int i=0;i<this.m_listener.Count;i++)
			{
				ImtActionListener listener = this.m_listener[i];
				if(listener != null)
				{
					listener.OnEventEnd(this);
				}
			}
		}
	}

	/// <summary>
	/// Cmt action command.
	/// </summary>
	public class CmtActionCommand : CmtActionEvent
	{
		protected Action m_command;
		protected Action<object[]> m_commandArgs;
		protected object[] m_args;

		/// <summary>
		/// Creates a new CmtActionCommand instance.
		/// </summary>
		/// <param name="command">Command.</param>
		public CmtActionCommand(Action command)
		{
			this.m_type = eActionType.COMMAND;
			this.m_command = command;
		}

		/// <summary>
		/// Creates a new CmtActionCommand instance.
		/// </summary>
		/// <param name="command">Command.</param>
		/// <param name="args">Arguments.</param>
		public CmtActionCommand(Action<object[]> command, object[] args)
		{
			this.m_type = eActionType.COMMAND;
			this.m_commandArgs = command;
			this.m_args = args;
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		/// <returns></returns>
		public override void Update()
		{
			// A command ends on its first update, so its action runs at most once per update. The
			// action runs before the listeners are notified.
			base.Update();
			OnEnd();
		}

		/// <summary>
		/// Raises the end event.
		/// </summary>
		/// <returns></returns>
		protected override void OnEnd()
		{
			// End() also reaches here, so calling End directly runs the command too.
			Execute();
			base.OnEnd();
		}

		/// <summary>
		/// Execute this instance.
		/// </summary>
		/// <returns></returns>
		protected void Execute()
		{
			if(this.m_command != null)	this.m_command();
			if(this.m_commandArgs != null)	this.m_commandArgs(this.m_args);
		}
	}

	/// <summary>
	/// コンテナのすべてのイベントが終了したらイベントの終了
	/// </summary>
	/// <returns></returns>
	public class CmtActionList : CmtActionEvent ,ImtActionListener
	{
		//このリスト自体をイベントとして扱うときにアクションのリスト
		protected List<CmtActionEvent> m_listEvent = new List<CmtActionEvent>();

		/// <summary>
		/// Creates a new CmtActionList instance.
		/// </summary>
		public CmtActionList()
		{
		}

		/// <summary>
		/// Update the specified frame.
		/// </summary>
		/// <returns></returns>
		public override void Update()
		{
			base.Update();
			int i = 0;
			// Children are updated in order, and finished ones are removed in place, so the index
			// advances only when nothing was removed.
			while(i < m_listEvent.Count){
				m_listEvent[i].Update();
				if(m_listEvent[i].IsEnd){
					m_listEvent.RemoveAt(i);
				}else{
					i++;
				}
			}
			// The list ends once all children are done, and it ends only once. An empty list ends
			// on its first update.
			if(!this.m_bEnd){
				if(m_listEvent.Count == 0) OnEnd();
			}
		}

		/// <summary>
		/// Raises the event end event.
		/// </summary>
		/// <param name="caller">Caller.</param>
		public virtual void OnEventEnd(ImtAction caller)
		{}

		/// <summary>
		/// Add the specified actionEvent.
		/// </summary>
		/// <param name="actionEvent">Action event.</param>
		public virtual void Add(CmtActionEvent actionEvent)
		{
			this.m_listEvent.Add(actionEvent);
		}

		/// <summary>
		/// Add the specified command.
		/// </summary>
		/// <param name="command">Command.</param>
		public virtual void Add(CmtActionCommand command)
		{
			this.m_listEvent.Add(command);
		}

		/// <summary>
		/// Add the specified command.
		/// </summary>
		/// <param name="command">Command.</param>
		public virtual void Add(Action command)
		{
			CmtActionCommand comm = new CmtActionCommand(command);
			this.m_listEvent.Add(comm);
		}

		/// <summary>
		/// Add the specified command.
		/// </summary>
		/// <param name="command">Command.</param>
		/// <param name="args">Arguments.</param>
		public virtual void Add(Action<object[]> command, object[] args)
		{
			CmtActionCommand comm = new CmtActionCommand(command, args);
			this.m_listEvent.Add(comm);
		}

		/// <summary>
		/// Remove the specified actionEvent.
		/// </summary>
		/// <param name="actionEvent">Action event.</param>
		public virtual void Remove(CmtActionEvent actionEvent)
		{
			this.m_listEvent.Remove(actionEvent);
		}
	}
}
