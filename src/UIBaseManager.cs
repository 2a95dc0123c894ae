/*
 * Level HUD and result handler, kept as a static instance. Awake additively loads the scene named
 * after Globals.lvToLoad, so level 3 loads scene "3". Update refreshes the bullet count every
 * frame. Win and Lose both disable BodyManager and the player, spawn a result prefab and count an
 * attempt. Win also updates progress and saves it.
 */
using SimplyBullets;
using UnityEngine;

public class UIBaseManager : MonoBehaviour
{
    [SerializeField]
    private bool m_addPrefix = false;
    [SerializeField]
    private Transform m_winPrefab;
    [SerializeField]
    private Transform m_losePrefab;
    [SerializeField]
    private tk2dTextMesh m_bullets;
    [SerializeField]
    private tk2dTextMesh m_level;

    private int m_levelNumber;
    private static UIBaseManager instance;

    public static UIBaseManager Instance
    {
        get { return instance; }
    }
	/// <summary>
	/// Static, so the count carries across level reloads. Both Win and Lose increment it.
	/// </summary>
	static int currentNumberOfAttempts = 0;

    void Awake()
    {
        instance = this;

		Application.LoadLevelAdditive (Globals.lvToLoad.ToString ());
    }
    void Start()
    {
        m_levelNumber = Globals.lvToLoad;
        m_level.text = (m_addPrefix ? "Level: " : string.Empty) + m_levelNumber.ToString();
        m_level.Commit();
    }
    void Update()
    {
        m_bullets.text = (m_addPrefix ? "Bullets: " : string.Empty) + PlayerController.Instance.NumberOfBullets.ToString();
        m_bullets.Commit();
    }

    public void Win()
    {
        BodyManager.Instance.enabled = false;
        PlayerController.Instance.enabled = false;
        Instantiate(m_winPrefab);

        // Unlocks only when the highest unlocked level is beaten. With curLevel 4, winning level 4
        // gives 5, while replaying level 2 changes nothing.
        if(Globals.lvToLoad + 1 > Globals.curLevel)
        {
            Globals.curLevel++;
        }

        // A stored 0 means no record yet, so the first win always writes its shot count.
        if(BulletsManager.Instance.NumberOfShotsFired < Globals.lvShoot[Globals.lvToLoad - 1] || Globals.lvShoot[Globals.lvToLoad - 1] == 0)
        {
            Globals.lvShoot[Globals.lvToLoad - 1] = BulletsManager.Instance.NumberOfShotsFired;
        }

		int numberOfStars = 1;

        // With BestBullets 3: 3 shots or fewer gives 3 stars, 4 gives 2, and 5 or more gives 1.
        if(BulletsManager.Instance.NumberOfShotsFired <= PlayerController.Instance.BestBullets)
        {
            numberOfStars = 3;
        }
        else if(BulletsManager.Instance.NumberOfShotsFired <= PlayerController.Instance.BestBullets + 1)
        {
            numberOfStars = 2;
        }
        else
        {
            numberOfStars = 1;
        }

		GameObject.Find ("STARS").GetComponent<StarsController> ().num = numberOfStars;
        // Stored medals only ever increase.
        if(numberOfStars > Globals.lvMedals[Globals.lvToLoad - 1])
        {
            Globals.lvMedals[Globals.lvToLoad - 1] = numberOfStars;
        }

        Globals.SaveData();
		currentNumberOfAttempts ++;
    }
    public void Lose()
    {
        BodyManager.Instance.enabled = false;
        PlayerController.Instance.enabled = false;
        Instantiate(m_losePrefab);

		currentNumberOfAttempts ++;
    }
}
