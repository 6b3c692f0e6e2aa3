/*
 * Builds a collection screen out of one title texture and three window textures cloned from the
 * two inspector prefabs in Awake, then shows them all in Start. setWindow lays the windows out for
 * a given row count, setVisible toggles every part at once, isHit tests a screen point against the
 * windows, and term tears down the clones before destroying this object.
 */
using UnityEngine;

public class ColleWindow : MonoBehaviour
{
	public void term ()
	{
		for (int i = 0; i < cWindowNum; i++) {
			m_TObjWindow [i].term ();
		}
		m_TObjTitle.term ();

		Destroy (this.gameObject);
	}

	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < cWindowNum; i++) {
			m_TObjWindow [i].setVisible (true);
		}
		m_TObjTitle.setVisible (true);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	#region ANYTIME_FUNCTION

	/// <summary>
	/// Each window is forced visible for its own test and then given back its saved visibility, so
	/// the check leaves display state as it found it; the loop stops at the first window that
	/// reports a hit.
	/// </summary>
	public bool isHit (Vector2 pos)
	{
		bool ret = false;

		for (int i = 0; i < cWindowNum; i++) {
			bool visible = m_TObjWindow [i].getVisible ();
			m_TObjWindow [i].setVisible (true);
			ret = m_TObjWindow [i].isHit (pos);
			m_TObjWindow [i].setVisible (visible);
			
			if (ret) {
				break;
			}
		}
		return (ret);
	}

	/// <summary>
	/// With 3 rows the windows stack at y 245, 25 and -195 and are all shown; with 1 row only
	/// window 0 stays in use, moved to the middle slot at y 25, and the rest are hidden. Any other
	/// value changes nothing.
	/// </summary>
	public void setWindow (int row)
	{
		switch (row) {
			case 3: {
					Vector2[] cPositionWindows = {
						new Vector2 (0, 245), 
						new Vector2 (0, 25), 
						new Vector2 (0, -195)
					}
					;
					for (int i = 0; i < cWindowNum; i++) {
						m_TObjWindow [i].setPosition (cPositionWindows [i]);
						m_TObjWindow [i].setVisible (true);
					}
					break;
				}
			case 2: {
					Vector2[] cPositionWindows = {
						new Vector2 (), 
						new Vector2 ()
					}
					;
					break;
				}
			case 1: {
					for (int i = 0; i < cWindowNum; i++) {
						if (i == 0) {
							m_TObjWindow [i].setPosition (new Vector2 (0, 25));
							} else {
							m_TObjWindow [i].setVisible (false);
						}
					}
					break;
				}
		}

	}

	public void setVisible (bool visible)
	{
		m_TObjTitle.setVisible (visible);
		for (int i = 0; i < cWindowNum; i++) {
			m_TObjWindow [i].setVisible (visible);
		}
	}

	#endregion

	#region PRIVATE

	private const float cTitlePosY = 500;

	private const int cWindowNum = 3;

	private const float cPri = 760;

	private Tex m_TObjTitle;
	private Tex[] m_TObjWindow = new Tex[cWindowNum];

	/// <summary>
	/// Awake runs before Start, so the clones exist before Start and setWindow use them; all parts
	/// share priority cPri - 1, that is 759.
	/// </summary>
	void Awake ()
	{
		for (int i = 0; i < cWindowNum; i++) {
			m_TObjWindow [i] = Instantiate (m_TexWindow);
			m_TObjWindow [i].setPriority (cPri - 1);
		}
		m_TObjTitle = Instantiate (m_TexTitle);
		m_TObjTitle.setPriority (cPri - 1);
		m_TObjTitle.setPositionY (cTitlePosY);

	}


	#endregion

	#region PUBLIC

	#region TYPE

	public enum eText
	{
		eBonusGet = 0,
		eYakata,
		eRanking,
		eCoin,
		eAchivement,
		eNum,
	}

	#endregion

	public Tex m_TexWindow;
	public Tex m_TexTitle;

	#endregion
}
