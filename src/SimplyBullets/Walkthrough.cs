/*
 * Opens the address held in WALKTHROUGH when this object is clicked or tapped.
 */
namespace SimplyBullets
{
	using UnityEngine;
	public class Walkthrough : MonoBehaviour 
	{
	    private const string WALKTHROUGH = "http://youtu.be/4HSJ-X7auTM";
		private void OnMouseDown()
		{
		    Application.OpenURL(WALKTHROUGH);
		}
	}
}
