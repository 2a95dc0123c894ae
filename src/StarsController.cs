using UnityEngine;

public class StarsController : MonoBehaviour {

	public int num = 1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Each of the three children is named by its star number; stars above num are hidden, and
		// the children must be named 1 to 3 or int.Parse throws.
		for( int j = 0; j < 3; j++ ){
			if( int.Parse( transform.GetChild(j).name )> num ){
				transform.GetChild(j).gameObject.SetActive( false );
			}
		}
	}
}
