/*
 * Checks the game's jobs from menu to level end, then the rules under them. Every test but the
 * first starts with Play.Elsewhere, which reruns the same test method on a fresh copy of the
 * assemblies and returns true to the outer call so it stops there. Inside the copy, Play.Start
 * boots the game on a temporary prefs file and Play.Do feeds player commands ("click", "shoot",
 * "wait", "key", "tap") and returns what was printed. Assertions then read scene objects, Engine,
 * Globals and PlayerPrefs. The first test instead starts the example twice as separate dotnet
 * processes on one prefs file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Example;
using SimplyBullets;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// One test a job of the game, through its own classes as the example joins them, then the
    /// rules the jobs rest on.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// The tests index this array, so they rely on the order the engine returns the tagged
        /// objects in.
        /// </summary>
        private static GameObject[] Targets() => GameObject.FindGameObjectsWithTag("Body");

        /// <summary>
        /// Single makes the test fail if no AudioSource, or more than one, has the name.
        /// </summary>
        private static AudioSource Sound(string name) => Object.FindObjectsOfType<AudioSource>().Single(s => s.name == name);

        /// <summary>
        /// A missing object makes this call fail rather than return null.
        /// </summary>
        private static tk2dTextMesh Text(string name) => GameObject.Find(name).GetComponent<tk2dTextMesh>();

        /// <summary>
        /// Counts only direct children whose own activeSelf flag is set, whatever their parent's
        /// state; with two of three stars on it returns 2.
        /// </summary>
        private static int Stars(Transform stars) => stars.Cast<Transform>().Count(star => star.gameObject.activeSelf);

        /// <summary>
        /// Runs the example as its own process on the prefs file and returns what it printed.
        /// </summary>
        private static string Run(string prefs, string commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            start.ArgumentList.Add("--prefs");
            start.ArgumentList.Add(prefs);
            using (Process example = Process.Start(start))
            {
                // Closing input after the commands ends the example's input, so ReadToEnd below
                // can finish once the process closes its output.
                example.StandardInput.Write(commands);
                example.StandardInput.Close();
                return example.StandardOutput.ReadToEnd();
            }
        }

        /// <summary>
        /// The two runs are separate processes, so only the prefs file can carry the sound setting
        /// and the stars from the first run into the second.
        /// </summary>
        [Fact]
        public void SecondStartOnTheSameFileRestoresProgressAndSound()
        {
            string prefs = Path.GetTempFileName();
            // Sound is toggled off before playing, and shot "5 3" wins level one with three stars.
            Assert.Contains("stars 3", Run(prefs, "click Sound\nclick Play\nshoot 5 3\nwait 1\nlook\n"));
            string second = Run(prefs, "look\nclick Play\nlook\n");
            Assert.Contains("sound off", second);
            Assert.Contains("button Sound off", second);
            Assert.Contains("\"1\" stars 3", second);
            Assert.Contains("\"2\" stars 0", second);
        }

        [Fact]
        public void MenuLeadsANewPlayerIntoLevelOneAndOthersToTheGrid()
        {
            // On the outer call the body runs in a fresh copy and failures are rethrown there;
            // inside the copy Elsewhere returns false and the body goes on.
            if (Play.Elsewhere(this)) return;
            // Without "--prefs", Start adds a new temporary file, so the player has no saved
            // progress.
            Play.Start();
            Assert.NotNull(GameObject.Find("phoneMenu"));
            Assert.True(Sound("loop").isPlaying);
            Play.Do("click Play");
            Assert.Equal("LevelW", Engine.SceneName);
            // Once the win is saved, Play no longer enters level one but opens the Select grid.
            Play.Do("shoot 5 3", "wait 1", "click Map", "key Cancel", "click Play");
            Assert.Equal("Select", Engine.SceneName);
            Play.Do("key Cancel", "click Credits");
            Assert.Equal("Credits", Engine.SceneName);
            Play.Do("click Back", "click Quit");
            Assert.Equal("Main", Engine.SceneName);
            // Quit leaves the scene on Main and only sets Engine.Quitting.
            Assert.True(Engine.Quitting);
        }

        [Fact]
        public void SoundCheckboxStartsAtTheSavedSettingThenMutesOrResumes()
        {
            if (Play.Elsewhere(this)) return;
            string prefs = Path.GetTempFileName();
            // The prefs file holds one "key value" line per setting.
            File.WriteAllText(prefs, "snd false\n");
            Play.Start("--prefs", prefs);
            Assert.False(Object.FindObjectsOfType<tk2dUIToggleControl>().Single().IsOn);
            Assert.Equal(0, AudioListener.volume);
            // Pausing first means the later isPlaying check shows that ticking Sound resumes the
            // loop.
            AudioManager.pauseMusic();
            Play.Do("click Sound");
            Assert.Equal(1, AudioListener.volume);
            Assert.True(Sound("loop").isPlaying);
            Play.Do("click Sound");
            Assert.Equal(0, AudioListener.volume);
        }

        [Fact]
        public void GridOpensLevelsUpToTheCurrentWithTheirStars()
        {
            if (Play.Elsewhere(this)) return;
            // At 1024x768 the menu is tabletMenu, where the default screen gives phoneMenu.
            Play.Start("--screen", "1024x768");
            Assert.NotNull(GameObject.Find("tabletMenu"));
            // Level 3 is set both in Globals and as the saved "lv" key before the grid is built.
            Globals.curLevel = 3;
            Globals.lvMedals[0] = 3;
            Globals.lvMedals[1] = 1;
            PlayerPrefs.SetInt("lv", 3);
            Play.Do("click Play");
            // Ordering by text puts the 22 blank, locked numbers first, so indexes 22 to 24 hold
            // "1", "2" and "3".
            Transform[] numbers = Object.FindObjectsOfType<GUIButton>().Where(b => b.name == "Level(Clone)")
                .Select(b => b.transform.GetChild(0).GetChild(0)).OrderBy(n => n.GetComponent<tk2dTextMesh>().text).ToArray();
            Assert.Equal(25, numbers.Length);
            Assert.Equal(new[] { "", "1", "2", "3" }, numbers.Select(n => n.GetComponent<tk2dTextMesh>().text).Distinct());
            // Stars follow lvMedals: 3 for level one, 1 for level two, and 0 for level three,
            // which has no medal yet.
            Assert.Equal(new[] { 3, 1, 0 }, numbers.Skip(22).Select(n => Stars(n.GetChild(0))));
            // A locked button has its stars hidden and its collider off, so it cannot be clicked.
            Assert.All(numbers.Take(22), n => Assert.False(n.GetChild(0).gameObject.activeSelf || n.parent.parent.GetComponent<Collider>().enabled));
            // A grid level opens in the "Level" scene, not LevelW, and lvToLoad keeps its number.
            Play.Do("click 2");
            Assert.Equal("Level", Engine.SceneName);
            Assert.Equal(2, Globals.lvToLoad);
        }

        [Fact]
        public void ShotTurnsTheArmAndItsShellKillsTheTargetItPasses()
        {
            if (Play.Elsewhere(this)) return;
            Play.Start();
            Play.Do("click Play");
            Assert.Equal("Level: 1", Text("Level").text);
            GameObject target = Targets()[0];
            Play.Do("shoot 1 0.8");
            // A level starts with five bullets, so one shot leaves four.
            Assert.Equal("Bullets: 4", Text("Bullets").text);
            Assert.InRange(PlayerController.Instance.Arm.eulerAngles.z, 285, 295);
            // The shell's speed must equal 25 to three decimal places.
            Assert.Equal(25, GameObject.FindWithTag("Bullet").rigidbody2D.velocity.magnitude, 3);
            Play.Do("wait 1");
            // A killed target moves to the DEAD layer, takes the dead sprite and shows its Arm_0
            // and Blood children.
            Assert.Equal(Game.DEAD, target.layer);
            Assert.Same(BodyManager.Instance.DeadBody, target.GetComponent<SpriteRenderer>().sprite);
            Assert.True(target.transform.FindChild("Arm_0").gameObject.activeSelf && target.transform.FindChild("Blood").gameObject.activeSelf);
            Assert.True(Sound("boom").isPlaying);
        }

        [Fact]
        public void ExplodingCrateKillsAndPushesTheTargetsBesideIt()
        {
            if (Play.Elsewhere(this)) return;
            Play.Start();
            Play.Do("click Play");
            GameObject beside = Targets()[1];
            // This shot sets off the crate named Barrel; half a second later the crate, the bullet
            // and the shell are gone and a one-shot sound plays.
            Play.Do("shoot 5 3", "wait 0.5");
            Assert.Null(GameObject.Find("Barrel"));
            Assert.True(GameObject.Find("One shot audio").GetComponent<AudioSource>().isPlaying);
            Assert.Null(GameObject.FindWithTag("Bullet"));
            Play.Do("wait 1");
            Assert.Equal(Game.DEAD, beside.layer);
            Assert.True(beside.transform.FindChild("Blood").gameObject.activeSelf);
            // The blast pushes the neighbour past x = 6.5.
            Assert.True(beside.transform.position.x > 6.5f);
            Assert.NotNull(GameObject.Find("Boom(Clone)"));
            // The Boom clone exists one second after the blast and is gone two seconds later.
            Play.Do("wait 2");
            Assert.Null(GameObject.Find("Boom(Clone)"));
        }

        [Fact]
        public void WinGivesStarsByShotsAndNeverLowersTheBest()
        {
            if (Play.Elsewhere(this)) return;
            Play.Start();
            // Two misses plus the winning shot make three shots, which give two stars.
            Play.Do("click Play", "shoot 0 4", "shoot 0 4", "shoot 5 3", "wait 1");
            Assert.Equal(2, Stars(GameObject.Find("STARS").transform));
            Assert.Equal(2, Globals.curLevel);
            Assert.StartsWith("2 0 ", PlayerPrefs.GetString("medals", string.Empty));
            Play.Do("click Retry", "shoot 5 3", "wait 1");
            Assert.Equal(3, Stars(GameObject.Find("STARS").transform));
            Play.Do("click Retry", "shoot 0 4", "shoot 0 4", "shoot 0 4", "shoot 5 3", "wait 1");
            Assert.Equal(1, Stars(GameObject.Find("STARS").transform));
            // Runs of 3, 1 and 4 shots gave 2, 3 and 1 stars, but the stored shots (1) and medals
            // (3) keep the best run, and curLevel rises only once, to 2.
            Assert.Equal(new[] { 1, 3, 2 }, new[] { Globals.lvShoot[0], Globals.lvMedals[0], Globals.curLevel });
        }

        [Fact]
        public void LevelIsLostByAnExplosionBesideThePlayerOrTheLastBulletGone()
        {
            if (Play.Elsewhere(this)) return;
            Play.Start();
            Play.Do("click Play");
            // A blast placed beside the player loses the level within 0.1 s, and the shot that
            // follows is not fired, so five bullets remain.
            Object.Instantiate(BodyManager.Instance.BoomPrefab, new Vector3(-6.2f, -3, 0), Quaternion.identity);
            Play.Do("wait 0.1", "shoot 1 0.8");
            Assert.NotNull(GameObject.Find("Lose(Clone)"));
            Assert.Equal(5, PlayerController.Instance.NumberOfBullets);
            // Four misses leave the level running; the fifth spends the last bullet and the level
            // is lost after the wait.
            Play.Do("click Retry", "shoot 0 4", "shoot 0 4", "shoot 0 4", "shoot 0 4", "wait 1");
            Assert.Null(GameObject.Find("Lose(Clone)"));
            Play.Do("shoot 0 4", "wait 1");
            Assert.NotNull(GameObject.Find("Lose(Clone)"));
        }

        [Fact]
        public void NextAndRetryShowAnInterstitialAndNextPastTheLastGoesToTheGrid()
        {
            if (Play.Elsewhere(this)) return;
            Play.Start();
            // With level 25 unlocked the grid opens level 24; Next then leads to level 25.
            Globals.curLevel = 25;
            PlayerPrefs.SetInt("lv", 25);
            Play.Do("click Play", "click 24", "shoot 5 3", "wait 1", "click Next", "shoot 5 3", "wait 1");
            // Retry logs the present, receive and dismiss callbacks of an interstitial, then
            // reloads level 25 with all three targets alive.
            string log = Play.Do("click Retry");
            Assert.Contains("OnPresentScreenInterstitial", log);
            Assert.Contains("OnReceiveAdInterstitial", log);
            Assert.Contains("OnDismissScreenInterstitial", log);
            Assert.Equal(25, Globals.lvToLoad);
            Assert.Equal(3, Targets().Count(target => target.layer == Game.TARGET));
            Play.Do("shoot 5 3", "wait 1");
            // Next from the last level also shows an interstitial, then returns to the grid.
            Assert.Contains("OnDismissScreenInterstitial", Play.Do("click Next"));
            Assert.Equal("Select", Engine.SceneName);
        }

        [Fact]
        public void TutorialHintShowsUntilAFirstWinAndAShotTypesTheInstruction()
        {
            if (Play.Elsewhere(this)) return;
            Play.Start();
            Play.Do("click Play");
            GameObject hint = GameObject.Find("TapHere");
            // A miss hides the hint, and 2.9 s later the instruction is partly typed, at 15 to 19
            // characters.
            Play.Do("shoot 0 4", "wait 2.9");
            Assert.False(hint.activeSelf);
            Assert.InRange(Text("Instruction").text.Length, 15, 19);
            Play.Do("wait 4");
            Assert.Equal("To win you must kill all mafia men.", Text("Instruction").text);
            Play.Do("wait 5");
            // The typed instruction then fades: alpha is near half five seconds later and zero
            // three seconds after that.
            Assert.InRange(Text("Instruction").color.a, 0.4f, 0.6f);
            Play.Do("wait 3");
            Assert.Equal(0, Text("Instruction").color.a);
            // With no saved "lv" the hint appears again even on level 3; once "lv" is saved, it no
            // longer appears.
            Globals.lvToLoad = 3;
            Application.LoadLevel("LevelW");
            Game.Frames(2);
            Assert.NotNull(GameObject.Find("TapHere"));
            PlayerPrefs.SetInt("lv", 3);
            Application.LoadLevel("LevelW");
            Game.Frames(2);
            Assert.Null(GameObject.Find("TapHere"));
        }

        [Fact]
        public void InHouseAdOpensTheStoreOfThePlatformAndWalkthroughTheVideo()
        {
            if (Play.Elsewhere(this)) return;
            Play.Start();
            Play.Do("tap InHouseAd");
            // The in-house ad opens the Play store page on the default platform and the App Store
            // page on iPhone.
            Assert.StartsWith("https://play.google.com/", Engine.OpenedUrl);
            Application.platform = RuntimePlatform.IPhonePlayer;
            // Going to Credits and back rebuilds the menu, so the ad sees the new platform.
            Play.Do("click Credits", "click Back", "tap InHouseAd");
            Assert.StartsWith("https://itunes.apple.com/", Engine.OpenedUrl);
            Play.Do("click Play", "tap Walkthrough");
            Assert.StartsWith("http://youtu.be/", Engine.OpenedUrl);
        }

        [Fact]
        public void AudioAndTheAdListenerAreKeptOnceAcrossScenes()
        {
            if (Play.Elsewhere(this)) return;
            Play.Start();
            // After a round trip through Credits, the same AudioManager and exactly one ad
            // listener and one Persitent remain.
            AudioManager audio = Object.FindObjectsOfType<AudioManager>().Single();
            Play.Do("click Credits", "key Cancel");
            Assert.Equal("Main", Engine.SceneName);
            Assert.Same(audio, Object.FindObjectsOfType<AudioManager>().Single());
            Assert.Single(Object.FindObjectsOfType<AdmobAdListener>());
            Assert.Single(Object.FindObjectsOfType<Persitent>());
        }

        [Fact]
        public void TargetSpeedClampsAtTenPerAxisAndOnlyAPushOverTheLimitKills()
        {
            if (Play.Elsewhere(this)) return;
            Play.Start();
            Play.Do("click Play");
            GameObject[] targets = Targets();
            // Each axis is clamped on its own: (14, -3) becomes (10, -3).
            targets[0].rigidbody2D.velocity = new Vector2(14, -3);
            targets[1].rigidbody2D.velocity = new Vector2(0, 0.6f);
            targets[2].rigidbody2D.velocity = new Vector2(0.5f, 0);
            Game.Frames(1);
            Assert.Equal(new Vector2(10, -3), targets[0].rigidbody2D.velocity);
            // The pushes of 14 and 0.6 kill their targets, while 0.5 on x leaves the third alive.
            Assert.Equal(new[] { Game.DEAD, Game.DEAD, Game.TARGET }, targets.Select(target => target.layer));
        }

        [Fact]
        public void BulletIsRemovedOnItsEleventhCollision()
        {
            if (Play.Elsewhere(this)) return;
            Play.Start();
            Play.Do("click Play");
            // The bullet is made at rest, so only the messages sent below count as collisions.
            BulletsManager.Instance.CreateBullet(new Vector3(0, -2, 0), Quaternion.identity, new Vector2(0, 0), 0);
            GameObject bullet = GameObject.FindWithTag("Bullet");
            // The bullet must still exist before each of the eleven messages and be gone after the
            // eleventh, once the frame has passed.
            for (int collision = 1; collision <= 11; collision++)
            {
                Assert.NotNull(GameObject.FindWithTag("Bullet"));
                bullet.SendMessage("OnCollisionEnter2D");
                Game.Frames(1);
            }
            Assert.Null(GameObject.FindWithTag("Bullet"));
        }

        [Fact]
        public void GlobalsSaveFiftyEntriesAndReadMissingOnesAsZero()
        {
            if (Play.Elsewhere(this)) return;
            string prefs = Path.GetTempFileName();
            // Only two medals are saved, so the rest must read as 0.
            File.WriteAllText(prefs, "lv 4\nmedals 3 2\n");
            Play.Start("--prefs", prefs);
            Assert.Equal(4, Globals.curLevel);
            Assert.Equal(new[] { 3, 2, 0, 0 }, Globals.lvMedals.Take(4));
            Globals.lvShoot[49] = 7;
            Globals.SaveData();
            string[] saved = File.ReadAllLines(prefs);
            Assert.Contains("snd true", saved);
            // Each list is saved as 50 values: shots as 49 zeros then 7, medals as 3, 2 and 48
            // zeros, and sound as its default, true.
            Assert.Contains("shoot " + string.Join(" ", Enumerable.Repeat("0", 49)) + " 7", saved);
            Assert.Contains("medals 3 2 " + string.Join(" ", Enumerable.Repeat("0", 48)), saved);
        }
    }
}
