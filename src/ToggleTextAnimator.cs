/*
 * Each Toggle call flips a flag and shows exactly one of two texts, so the first call shows the
 * off text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleTextAnimator : MonoBehaviour
{
	[SerializeField] Text _textON;
	[SerializeField] Text _textOff;
	bool toggle = true;

	public void Toggle ()
	{
		toggle = !toggle;
		if (toggle) {
			_textON.gameObject.SetActive (true);
			_textOff.gameObject.SetActive (false);
		} else {
			_textON.gameObject.SetActive (false);
			_textOff.gameObject.SetActive (true);
		}
	}

}
