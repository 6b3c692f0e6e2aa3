using UnityEngine;
using System;
using System.Collections.Generic;

namespace prironor.act
{
	// queue that manages all action events
	// enqueue -> play all -> dequeue at end
	public class CmtActionQueue : CmtActionEvent, ImtActionListener
	{
		/// <summary>
		/// Commands and events share one list, run front to back.
		/// </summary>
		protected List<ImtAction> m_listEvent = new List<ImtAction>();


		/// <summary>
		/// Commands run and are removed in the same pass, so consecutive commands all fire in one
		/// frame; the first event stops the pass, so later entries wait until it ends and is
		/// removed.
		/// </summary>
		public override void Update()
		{
			base.Update();

			int i;
			for( i = 0; i < m_listEvent.Count; )
			{
				m_listEvent[i].Update();

				// An event that just ended is removed, but the loop still breaks, so the next
				// entry starts on the following frame.
				if( m_listEvent[i].Type == eActionType.EVENT )
				{
					if( m_listEvent[i].IsEnd == true )
					{
						m_listEvent.RemoveAt( i );
					}

					break;
				} else
				if( m_listEvent[i].Type == eActionType.COMMAND )
				{
					m_listEvent.RemoveAt( i );
				}

			}

			// check if all of event is end
			if( m_bEnd == false )
			if( m_listEvent.Count == 0 )
			{
				// The queue itself ends once it drains; it only ends once, guarded by m_bEnd.
				OnEnd();
			}

		}


		public void OnEventEnd( ImtAction act )
		 {
			
		}

		/// <summary>
		/// Events are reset when queued so a reused event starts again rather than being seen as
		/// already ended.
		/// </summary>
		public void EnqueueEvent( CmtActionEvent actionEvent  )
		{
			actionEvent.Reset();
			m_listEvent.Add(actionEvent);
		}

		public void EnqueueEvent( CmtActionCommand command )
		{

			m_listEvent.Add(command);
		}

		// convenient way to queue event
		public void EnqueueEvent( Func<bool> func )
		{
			CmtActionEvent actionEvent = new CmtActionEvent( func );
			m_listEvent.Add(actionEvent);
		}

		// convenient way to queue command
		public void EnqueueCommand( Action command )
		{
			CmtActionCommand c = new CmtActionCommand( command );
			m_listEvent.Add(c);
		}

		// convenient way to queue command
		public void EnqueueCommand( Action<object[]> command , object[] args)
		{
			CmtActionCommand c = new CmtActionCommand( command, args );
			m_listEvent.Add(c);
		}

		/// <summary>
		/// Removes the front entry without ending it; throws on an empty queue.
		/// </summary>
		public void Dequeue()
		{
			m_listEvent.RemoveAt(0);
		}

		public void DequeueAll()
		{
			m_listEvent.Clear();
		}

		public void Dequeue(CmtActionEvent actionEvent)
		{
			m_listEvent.Remove(actionEvent);
		}

		// this is save way of dequeue
		public void EndDequeue()
		{
			// The front entry is ended before it is removed, so its end handling still runs.
			m_listEvent[0].End();
			Dequeue();
		}

	}




} // end of namespace
