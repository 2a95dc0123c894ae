/*
 * Keeps this object alive across scene loads by marking it DontDestroyOnLoad.
 */
namespace SimplyBullets
{
	using UnityEngine;
	public class Persitent : MonoBehaviour 
	{
		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
