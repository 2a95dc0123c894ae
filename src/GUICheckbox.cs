/*
 * Links a tk2d toggle to the shared Globals.snd flag: startup copies the flag onto the toggle, and
 * each toggle sends the method named by functionToCall.
 */
using UnityEngine;

public class GUICheckbox : MonoBehaviour
{
	public string functionToCall;
	public string paremeters;
	
	// Use this for initialization
	void Start ()
	{
		GetComponent<tk2dUIToggleControl>().OnToggle += toggleClicked;
		// False copies Globals.snd onto the toggle rather than the reverse.
		soundToggleClicked(false);
	}
	
	private void toggleClicked(tk2dUIToggleButton obj)
	{
		// Passing true makes a receiving soundToggleClicked store IsOn into Globals.snd.
		SendMessage (functionToCall, true);
	}
	
	private void soundToggleClicked(bool fromToggle)
	{
		if (fromToggle)
		{
			Globals.snd = GetComponent<tk2dUIToggleControl>().IsOn;
		}
		else
		{
			GetComponent<tk2dUIToggleControl>().IsOn = Globals.snd;
		}
	}
}
