/*
 * Turns on the phone menu or the tablet menu from the screen's aspect ratio.
 */
namespace SimplyBullets
{
	using UnityEngine;
	
	public class PhoneTabletSwitch : MonoBehaviour 
	{
		[SerializeField]
		private GameObject m_phoneMenu;
		
		[SerializeField]
		private GameObject m_tabletMenu;
		
		private void Awake()
		{
			// A 1920 by 1080 screen gives 1.78, so it uses the phone menu; a 1024 by 768 screen
			// gives 1.33, so it uses the tablet menu.
			if ((float)Screen.width / (float)Screen.height > 1.4) {
				m_phoneMenu.SetActive(true);
			} else {
				m_tabletMenu.SetActive(true);
			}
		}
	}
}
