using UnityEngine;

using prironor.ui;

namespace prironor.ae
{
// super simple animation controller
	public class CmtAESimpleShowable : MonoBehaviour 
	{
		/// <summary>
		/// Show and Hide do nothing here, so calling them has no effect.
		/// </summary>
		public CmtAESimpleShowable()
		{

		}

		// Use this for initialization
		void Start () 
		{

		}
		
		// Update is called once per frame
		void Update () 
		{
		
		}

		public void Show()
		{

		}

		public void Hide()
		{
		
		}
	}

} // end of namespace
