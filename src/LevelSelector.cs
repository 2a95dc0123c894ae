/*
 * Builds a 5x5 grid of level buttons by cloning butPref. j is the column and k is the row, and the
 * level number is k*5+j+1, so levels count left to right, then down. For example, j=2, k=1 is
 * level 8, offset by (2*xGap, -yGap). Levels up to Globals.curLevel get their number, stars and
 * button parameter. Any other level is tinted, emptied and made unclickable. The prefab is
 * deactivated once all clones exist.
 */
using UnityEngine;

public class LevelSelector : MonoBehaviour
{

	int gridSize = 5;
	int gridStart=0;
	public Transform butPref;
	public Transform medalPref;
	public float xGap;
	public float yGap;
    public Color m_lockedLevelColor;
	

	// Use this for initialization
	void Start () 
	{
		for( int j = gridStart; j < gridSize; j++ ){
			for( int k = gridStart; k < gridSize; k++){
				Vector3 v = new Vector3( j * xGap, - k  * yGap, 0 );
				Transform trs = (Transform)Instantiate(butPref, butPref.position + v, butPref.rotation);
				trs.transform.parent = transform.parent;
				trs.transform.localScale = transform.parent.localScale;
				// Relies on the prefab's child layout: child 0 holds the sprite, 0/0 the text,
				// 0/0/0 the stars, and child 1 a renderer hidden for unlocked levels.
				if( ( k * gridSize + j + 1 ) <= Globals.curLevel ){
					trs.GetChild(0).GetChild(0).GetComponent<tk2dTextMesh>().text
						= (k * gridSize + j + 1 ).ToString();
					trs.GetChild(0).GetChild(0).GetComponent<tk2dTextMesh>().Commit();
					// lvMedals is zero-based, so level n reads index n-1.
					trs.GetChild(0).GetChild(0).GetChild(0).GetComponent<StarsController>().num = 
											Globals.lvMedals[ k * gridSize + j ];
					// Becomes the string that GUIButton.LoadLevel parses.
					trs.GetComponent<GUIButton>().paremeters = (k* gridSize + j + 1).ToString();
					trs.GetChild(1).renderer.enabled = false;
				} else 
				{
				    trs.GetChild(0).GetComponent<tk2dSlicedSprite>().color = m_lockedLevelColor;
					trs.GetChild(0).GetChild(0).GetComponent<tk2dTextMesh>().text = string.Empty;
					trs.GetChild(0).GetChild(0).GetComponent<tk2dTextMesh>().Commit();
					trs.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
					trs.collider.enabled = false; 
				}
				
				
				
			}
		}
		butPref.gameObject.SetActive( false );
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	
	}
}
