/*
 * An empty element type deriving from CmtUIElementBase with a parameterless constructor.
 */
using UnityEngine;

namespace prironor.ui
{
	public class CmtUIMeshBase : CmtUIElementBase
	{
		
		public CmtUIMeshBase()
		{
			
		}
	}
}
