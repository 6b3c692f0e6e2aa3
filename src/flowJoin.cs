/*
 * Shows one text sprite at (0, -100): Awake creates it, Start shows it, and term removes it along
 * with the GameObject.
 */
using UnityEngine;

public class flowJoin : MonoBehaviour {

	public Tex m_TexText;
	private Tex m_TObjText;

	void Awake(){
		m_TObjText = Instantiate (m_TexText);
		m_TObjText.setPriority (96.0f);
		m_TObjText.setPosition (new Vector2 (0, -100.0f));
	}

	void Start () {
		m_TObjText.setVisible (true);
	}

	public void term()
	{
		m_TObjText.term();
		GameObject.Destroy (this.gameObject);
	}
}
