/*
 * Holds the scene's AudioSources and exposes static methods that play them through the single
 * stored instance. Start settles duplicates by GameObject name: an instance with a different name
 * destroys the stored one and replaces it, while one with the same name destroys itself. The
 * survivor starts the loop and persists across scene loads. Each frame, Update maps Globals.snd
 * onto the global listener volume. Static methods need a surviving Start to have run first.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public AudioSource boom;
	public AudioSource loop;
	public AudioSource move;
	public AudioSource yeah;
	public AudioSource charge;
	public AudioSource bonus;
	public AudioSource explo;
	public AudioSource fail;
	public AudioSource winMusic;
	/// <summary>
	/// playExplo spawns a copy only while this is 0. reduceExplo must be called before the next
	/// explosion can spawn.
	/// </summary>
	int numExplo = 0;
	bool noLoop;

	#region singleton
	static AudioManager instObj;
	#endregion

	// Use this for initialization
	void Start () 
	{
		if( instObj != null && this.name != instObj.name ){
			Destroy(instObj.gameObject);
		}
		
		if( instObj != null && this.name == instObj.name ){
			Destroy( this.gameObject );
			return;
		}
		
		loop.Play ();
		
		instObj = this;
		DontDestroyOnLoad(this);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( Globals.snd == false ){
			pauseAll();
		} else {
			resumeAll();
		}
	}

	public static void playBoom(){
		instObj.boom.Play();
	}

	public static void playFail(){
		instObj.fail.Play();
	}

	public static void playExplo(){
		if( instObj.numExplo > 0 )
			return;
		
		Instantiate( instObj.explo );
		instObj.numExplo++;
	}

	public static void reduceExplo()
	{
		instObj.numExplo--;
	}

	public static void playCharge(){
		instObj.charge.Play();
	}
	
	public static void playBonus(){
		instObj.bonus.Play();
	}

	public static void pichBoom(){
		// Raises the pitch by 0.2 and the volume by 0.3 per call. Three calls after resetBoom give
		// pitch 1.6.
		instObj.boom.pitch += 0.2f;
		instObj.boom.volume += 0.3f;
	}



	public static void resetBoom(){
		instObj.boom.pitch = 1;
		instObj.boom.volume = 0.55f;
	}

	public static void playMove(){
		instObj.move.Play();
	}

	public static void playYeah(){
		instObj.yeah.Play();
	}

	public static void playWin(){
		instObj.winMusic.Play();
	}

	public static void StopLoop(){
		instObj.noLoop = true;
		instObj.loop.Stop();
	}

	public static void pauseAll()
	{
		AudioListener.volume = 0;
	}

	public static void resumeAll()
	{
		AudioListener.volume = 1;
		// Restarts the loop on resume unless StopLoop has set noLoop.
		if( instObj.loop.isPlaying == false && instObj.noLoop == false ){
			instObj.loop.Play();
		}
	}

	public static void pauseMusic()
	{
		instObj.loop.Pause ();
	}


}
