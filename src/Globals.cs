/*
 * Static game state that persists across scene loads: the current level, per-level shot counts and
 * medals, total shots, the sound flag and the level to load. The first Awake reads them from
 * PlayerPrefs, and SaveData writes them back in the same string formats.
 */
using SimplyBullets;
using UnityEngine;

/// <summary>
/// Class <c>Globals</c>
/// Contains all the global variables and functions that will preserved when
/// changing scenes.
/// </summary>
public class Globals : MonoBehaviour
{
    public static int curLevel = 1;
    /// <summary>
    /// The arrays hold 51 entries, but the load and save loops cover only indexes 0 to 49.
    /// </summary>
    public static int[] lvShoot = new int[51];
    public static int[] lvMedals = new int[51];
    public static int totalShots = 0;
    public static bool snd = true;
    public static int lvToLoad = 1;

    /// <summary>
    /// A static flag, so later Globals components, such as one in a reloaded scene, skip loading
    /// and keep the values already in memory.
    /// </summary>
    private static bool instance = false;

    private void Awake()
    {
        if (instance)
            return;
        instance = true;
        // Load saved data
        curLevel = PlayerPrefs.GetInt("lv", 1);
        if (PlayerPrefs.GetString("snd", "true") == "true")
            snd = true;
        else
            snd = false;
        
        // Each array is stored as space-separated integers. A saved "3 1" gives lvShoot[0] = 3 and
        // lvShoot[1] = 1, and indexes 2 to 49 are set to 0.
        string[] temp = PlayerPrefs.GetString("shoot", "0 0").Split(' ');
        for (int i = 0; i < 50; i++)
        {
            if (i < temp.Length)
                lvShoot[i] = System.Int32.Parse(temp[i]);
            else
                lvShoot[i] = 0;
        }
        temp = PlayerPrefs.GetString("medals", "0 0").Split(' ');
        for (int i = 0; i < 50; i++)
        {
            if (i < temp.Length)
                lvMedals[i] = System.Int32.Parse(temp[i]);
            else
                lvMedals[i] = 0;
        }
    }

    private void Update()
    {
    }

    public static void SaveData()
    {
        // Sound is stored as the string "true" or "false"; on load, anything other than "true"
        // turns it off.
        PlayerPrefs.SetInt("lv", curLevel);
        if (snd)
            PlayerPrefs.SetString("snd", "true");
        else
            PlayerPrefs.SetString("snd", "false");

        string s = "";
        s += lvShoot[0].ToString();
        for (int i = 1; i < 50; i++)
            s += " " + lvShoot[i].ToString();
        PlayerPrefs.SetString("shoot", s);

        s = "";
        s += lvMedals[0].ToString();
        for (int i = 1; i < 50; i++)
            s += " " + lvMedals[i].ToString();
        PlayerPrefs.SetString("medals", s);
    }
}
