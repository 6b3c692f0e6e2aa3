/*
 * Animates a two-panel curtain that slides between a closed pose near the centre and an open pose
 * off to the sides. setStatus snaps the panels to the start pose of the new state and resets the
 * counter, then Update moves them each frame and moves on to the matching End state when the
 * counter reaches cMoveCounter. Start puts the curtain in the open-and-hidden state. Pause shows
 * the curtain closed at a higher draw priority without changing the status.
 */
using UnityEngine;

public class Curtain : MonoBehaviour
{
	/// <summary>
	/// MonoBehaviour's function
	/// </summary>
	#region COMPONENT

	void Awake ()
	{
		for (int i = 0; i < cNum; i++) {
			m_TObjCurtain [i] = Instantiate (m_TexCurtain);
			m_TObjCurtain [i].setPosition (cPositionOpen [i]);
			m_TObjCurtain [i].setTexId (i);
			m_TObjCurtain [i].setPriority (101f - i);
		}
		m_Status = eStatus.eNon;
		
	}

	// Use this for initialization
	void Start ()
	{
		setStatus (eStatus.eOpenEnd);
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector2 pos;
		// Scales movement to a 60 fps frame, so at 30 fps one frame counts as 2 and the animation
		// takes the same time at any frame rate.
		float frameTime = Time.deltaTime / (1.0f / 60.0f);
		
		// The first frame after a state change adds no time, so a long frame such as a load spike
		// cannot push the panels forward in one jump.
		if (m_FirstFrame) {
			m_FirstFrame = false;
			frameTime = 0;
		}
		switch (m_Status) {
			case eStatus.eOpen: {
					for (int i = 0; i < cNum; i++) {
						pos = m_TObjCurtain [i].getPosition ();
						if (i == (int)eType.eRight) {
							// Displacement grows with the square of the counter, so the panel
							// starts slowly and speeds up; at counter 10 the right panel sits at
							// 140 + 100 * 0.3 = 170.
							pos.x = cPositionClose[i].x + m_Counter * m_Counter * cMoveCoef;
							} else {
							pos.x = cPositionClose[i].x - m_Counter * m_Counter * cMoveCoef;
						}
						m_TObjCurtain [i].setPosition (pos);
					}
					
					m_Counter += 1 * frameTime;
					// At counter 33 the offset is 326.7, which leaves the panel at 466.7 rather
					// than 471.7, so the move to the End state snaps it to its exact final
					// position.
					if (m_Counter >= cMoveCounter) {
						setStatus (eStatus.eOpenEnd);
					}
					break;
				}
			case eStatus.eClose: {
					for (int i = 0; i < cNum; i++) {
						pos = m_TObjCurtain [i].getPosition ();
						if (i == (int)eType.eRight) {
							pos.x = cPositionOpen[i].x - m_Counter * m_Counter * cMoveCoef;
							} else {
							pos.x = cPositionOpen[i].x + m_Counter * m_Counter * cMoveCoef;
						}
						m_TObjCurtain [i].setPosition (pos);
					}
					
					m_Counter += 1 * frameTime;
					if (m_Counter >= cMoveCounter) {
						setStatus (eStatus.eCloseEnd);
					}
					break;
				}
		}
	}
	
	#endregion

	#region ORIGINAL_FUNCTION

	#region CONSTANT

	private const int cNum = 2;

	private const float cMoveCounter = 33f;
    private const float cMoveCoef = 0.3f;

	#endregion

	#region TYPE

	public enum eStatus
	{
		eNon,
		eOpen,			///	open start
		eOpenEnd,		///	open end
		eClose,			///	close start
		eCloseEnd,		///	close end
	}

	private enum eType
	{
		eRight = 0,
		eLeft,
		eNum,
	}

	#endregion

	#region VARIABLE

	public Tex m_TexCurtain;

	private eStatus m_Status;
	private float m_Counter;

	private bool m_FirstFrame;

	private Tex[] m_TObjCurtain = new Tex[cNum];
    private Vector2[] cPositionClose = {new Vector2(140f, 0f), new Vector2(-140f, 0f)};
    private Vector2[] cPositionOpen = {new Vector2(471.7f, 0f), new Vector2(-471.7f, 0f)};

	#endregion

	#region ANYTIME

	/// <summary>
	/// Positions and counter reset only when the status changes, so calling it again with the same
	/// status does not restart the animation; visibility is set on every call.
	/// </summary>
	public void setStatus (eStatus status)
	{
		if (m_Status != status) {
			switch (status) {
				case eStatus.eOpenEnd:
				case eStatus.eClose: {
						for (int i = 0; i < cNum; i++) {
							m_TObjCurtain [i].setPosition (cPositionOpen [i]);
						}
						break;
					}
				case eStatus.eOpen:
				case eStatus.eCloseEnd: {
						for (int i = 0; i < cNum; i++) {
							m_TObjCurtain [i].setPosition (cPositionClose [i]);
						}
						break;
					}
			}
			
			m_Status = status;
			m_Counter = 0;
			m_FirstFrame = true;
			
		}
		// Only the fully open state hides the panels; every other state, eNon included, shows
		// them.
		if (status == eStatus.eOpenEnd) {
			for (int i = 0; i < cNum; i++) {
				m_TObjCurtain [i].setVisible (false);
			}
			} else {
			for (int i = 0; i < cNum; i++) {
				m_TObjCurtain [i].setVisible (true);
			}
		}

	}
	
	public eStatus getStatus ()
	{
		return (m_Status);
	}
	
	/// <summary>
	/// Pausing draws the closed curtain at priority 201 - i, above its normal 101 - i. Unpausing
	/// sends the panels back open and hidden, whatever m_Status holds.
	/// </summary>
	public void Pause (bool pause)
	{
		if (pause) {
			for (int i = 0; i < cNum; i++) {
				m_TObjCurtain [i].setPosition (cPositionClose [i]);
				m_TObjCurtain [i].setVisible (true);
				m_TObjCurtain [i].setPriority (201f - i);
			}
			} else {
			for (int i = 0; i < cNum; i++) {
				m_TObjCurtain [i].setPosition (cPositionOpen [i]);
				m_TObjCurtain [i].setVisible (false);
				m_TObjCurtain [i].setPriority (101f - i);
			}
		}
	}
	#endregion

	#endregion
}
