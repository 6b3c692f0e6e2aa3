using System;
using System.Collections.Generic;	// List <T> and Dictionary <T,K> are defined in this namespace
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace prironor.ui
{
	/// <summary>
	/// Serializable record of one input event and the object that raised it.
	/// </summary>
	[Serializable]
	public struct SmtUIInputEvent
	{
		public eEventType EventType;
		public GameObject Source;

		public SmtUIInputEvent( eEventType eventType, GameObject source )
		{
			EventType = eventType;
			Source = source;
		}
	}
}
