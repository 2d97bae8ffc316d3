using UnityEngine;

/// <summary>
/// A button that needs two taps: the first primes it and shows confirmedString, the second
/// confirms it. myText holds the text and its shadow, which always show the same string.
/// </summary>
[System.Serializable]
public class MyButton : MonoBehaviour
{
	public ButtonState 	state;
	public TextMesh[] 	myText;
	public string 		readyString;
	public string 		confirmedString;

	public virtual void press()
	{
		if (state == ButtonState.ready)
			state = ButtonState.primed;
		else if (state == ButtonState.primed)
			state = ButtonState.confirmed;
		showText(confirmedString);
	}

	public virtual void reset()
	{
		state = ButtonState.ready;
		showText(readyString);
	}

	void showText(string whichString)
	{
		for (int i = 0; i < myText.Length; i++)
			myText[i].text = whichString;
	}
}
