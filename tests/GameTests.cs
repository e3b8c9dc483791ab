/*
 * Plays the game end to end through the command runner in Play and checks scene indices, the
 * ship's state, the objects shown, PlayerPrefs and the save file. Each test starts the program,
 * then mixes clicks, key waits and objects moved by hand between frames to force collisions at
 * known times. Play's helpers park the ship, find live enemies, and shoot, ram or pick. Expected
 * positions are derived from the waited seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    [Fact]
    public void DesktopStartGoesStraightToTheMainMenu()
    {
        Program.Start();
        Assert.Equal(1, Engine.SceneIndex);
    }

    [Fact]
    public void WebGLNameEntryNeedsFiveCharactersAndTheNameKeysHighScoreAndStatistics()
    {
        // Entry starts in scene 0. A four-letter name is refused: the scene stays, the tip appears
        // and Enter is no longer interactable.
        Program.Start("webgl");
        Run("type Anni", "click Enter");
        Assert.Equal(0, Engine.SceneIndex);
        Assert.True(Shown("Tip"));
        Assert.False(GameObject.Find("Enter").GetComponent<Button>().interactable);

        Run("type Annie", "click Enter");
        Assert.Equal(1, Engine.SceneIndex);
        Assert.Equal("Annie", PlayerPrefs.GetString("user", null));
        // One frame after Play, the ship and the asteroid exist. Shooting the asteroid and then
        // one enemy must bring the score to at least 10.
        Run("click Play", "wait 0");
        Waves();
        ShootEnemy();
        Run("wait 0 Escape");
        Assert.True(PlayerPrefs.GetInt("high_score_Annie") >= 10);
        Assert.Equal(PlayerPrefs.GetInt("current_score"), PlayerPrefs.GetInt("high_score_Annie"));
        // The save file lands in a folder named after the user, under the persistent data path.
        Assert.StartsWith(Path.Combine(Data, "Annie") + "/", SaveFile());
    }

    [Fact]
    public void MainMenuPlaysShowsInstructionsAndQuits()
    {
        Program.Start();
        Run("click Play");
        Assert.Equal(2, Engine.SceneIndex);
        // Program.Start is called again before each click so that every click begins from the
        // menu.
        Program.Start();
        Run("click Instructions");
        Assert.Equal(3, Engine.SceneIndex);
        Program.Start();
        Run("click Quit");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void InstructionsBackOpensTheMainMenu()
    {
        Program.Start();
        Run("click Instructions", "click Back");
        Assert.Equal(1, Engine.SceneIndex);
    }

    [Fact]
    public void ArrowsFlyTheShipWhichWrapsSidewaysAndStaysLow()
    {
        StartGame();
        var animator = Ship.GetComponent<Animator>();
        // At 3.5 units a second, one second of RightArrow from x 0 gives x 3.5, along with the
        // leftward trigger pair on the Animator.
        Run("wait 1 RightArrow");
        Assert.Equal(3.5f, Ship.transform.position.x, 0.05f);
        Assert.Equal("StationaryToRight", animator.lastTrigger);
        Run("wait 0");
        Assert.Equal("RightToStationary", animator.lastTrigger);
        // Two more seconds would reach x 10.5. The ship instead wraps to the left side, between
        // -10 and -9.
        Run("wait 2 RightArrow");
        Assert.InRange(Ship.transform.position.x, -10f, -9f);
        // The ship starts at y 0, and UpArrow cannot lift it above that.
        Run("wait 1 UpArrow");
        Assert.Equal(0f, Ship.transform.position.y);
        // Two seconds down would travel 7 units, but y stops at -4.
        Run("wait 2 DownArrow");
        Assert.Equal(-4f, Ship.transform.position.y);
    }

    [Fact]
    public void ShotsSpendAmmoFlyUpAndAreWastedOffScreenUntilAmmoRunsOut()
    {
        StartGame();
        // Moved to x -5 so that the lasers miss the asteroid.
        Ship.transform.position = new Vector3(-5f, 0f);
        // G and Fire together spend only one round, so ammo shows 99.
        Run("wait 0 G", "wait 0.1 Fire");
        Assert.Equal(99, Ship.Ammo);
        Assert.Equal("Ammo: 99", Text("Ammo"));
        Assert.Contains("AudioSource LaserAudio plays", Log.ToString());
        var laser = GameObject.Find("Laser(Clone)");
        Run("wait 0.5");
        // Between G and the check, 0.1 + 0.5 = 0.6 s passed. The laser started at y 1.2 and flew
        // at 8 units a second, so it is at 6.0.
        Assert.Equal(1.2f + 0.6f * 8f, laser.transform.position.y, 0.05f);

        // 99 more shots empty the ammo. The 0.2 s gaps let each shot fire, since all 100 count as
        // wasted.
        for (var shot = 0; shot < 99; shot++) Run("wait 0 Fire", "wait 0.2");
        // With no ammo, G makes no laser. The earlier lasers have left the screen and are gone.
        Run("wait 0 G", "wait 1");
        Assert.Equal("Ammo: 0", Text("Ammo"));
        Assert.Null(GameObject.Find("Laser(Clone)"));
        var outOfAmmo = Shown("OutOfAmmo");
        Run("wait 0.5");
        // The out-of-ammo warning blinks: within half a second its visibility changes.
        Assert.NotEqual(outOfAmmo, Shown("OutOfAmmo"));
        Run("wait 0 Escape");
        Assert.Equal("100", Stat("_lasersWasted"));
        Assert.Equal("true", Stat("_outofammo"));
    }

    [Fact]
    public void ShotAsteroidExplodesAndStartsTheWaves()
    {
        StartGame();
        Run("wait 0 G", "wait 0.3");
        Assert.False(Shown("Asteroid"));
        Assert.True(Shown("Explosion(Clone)"));
        Assert.Contains("AudioSource ExplosionAudio plays", Log.ToString());
        Assert.Single(Enemies());
    }

    [Fact]
    public void RammedAsteroidCostsALifeAndStartsTheWaves()
    {
        StartGame();
        // One unit below the ship at the origin, so the asteroid is rammed on the next frames.
        GameObject.Find("Asteroid").transform.position = Vector3.down;
        Run("wait 0.3");
        Assert.False(Shown("Asteroid"));
        Assert.Equal(2, Ship.Lives);
        Assert.Single(Enemies());
    }

    [Fact]
    public void EnemiesComeEveryThreeSecondsWrapAndFirePairsThatCostLives()
    {
        StartGame();
        Waves();
        var first = Enemies().Single();
        Assert.True(first.transform.position.y > 6f);
        var hits = new List<float>();
        while (hits.Count < 2 && Time.time < 10f)
        {
            // The enemy is held just above the parked ship at (-9.5, 0), so its shots hit. It is
            // moved back each frame, and every lost life is timed.
            first.transform.position = new Vector3(-9.5f, 4f);
            var lives = Ship.Lives;
            Run("wait 0");
            if (Ship.Lives < lives) hits.Add(Time.time);
        }

        // The two hits are one second apart, and three lives become one. By then a second enemy
        // has arrived.
        Assert.Equal(1f, hits[1] - hits[0], 0.05f);
        Assert.Equal(1, Ship.Lives);
        Assert.Equal(2, Enemies().Length);
        // One frame below the bottom edge, the enemy wraps to the top.
        first.transform.position = new Vector3(0f, -5.99f);
        Run("wait 0");
        Assert.True(first.transform.position.y > 5.9f);
    }

    [Fact]
    public void KillsScoreByLaserRamAndExplosionAndWrecksGoAfterTheirExplosion()
    {
        StartGame();
        Waves();
        var score = Ship.Score;
        // At (0, 3) the enemy is far from the parked ship at (-9.5, 0), yet it still scores 10.
        LiveEnemy().transform.position = new Vector3(0f, 3f);
        Run("wait 0");
        Assert.Equal(score + 10, Ship.Score);
        var wreck = ShootEnemy();
        Assert.Equal(score + 20, Ship.Score);
        Assert.Equal("Score: " + (score + 20), Text("ScoreText"));
        Assert.Equal("Enemy_Explode_Trigger", wreck.GetComponent<Animator>().lastTrigger);
        // ShootEnemy already waited 0.3 s, so the wreck still exists 2.7 s after the hit and is
        // gone by 3.0 s.
        Run("wait 2.4");
        Assert.True(wreck != null);
        Run("wait 0.3");
        Assert.True(wreck == null);
        // A ram scores 5 and costs one life.
        Ram();
        Assert.Equal(score + 25, Ship.Score);
        Assert.Equal(2, Ship.Lives);
    }

    [Fact]
    public void PowerUpsComeAfterSixSecondsFallRepositionAndExpireAsMissed()
    {
        StartGame();
        Waves();
        // No power-up before about six seconds of waves. The loop then waits up to 600 frames for
        // the first one.
        Run("wait 5.5");
        Assert.Empty(PowerUps());
        for (var frame = 0; frame < 600 && PowerUps().Length == 0; frame++) Run("wait 0");
        var powerUp = PowerUps().First();

        powerUp.transform.position = new Vector3(0.5f, 3f);
        // It falls 1 unit a second: from y 3 to y 2.
        Run("wait 1");
        Assert.Equal(2f, powerUp.transform.position.y, 0.05f);
        // After about four seconds it has been repositioned to a whole-number x.
        Run("wait 3.1");
        Assert.Equal(MathF.Round(powerUp.transform.position.x), powerUp.transform.position.x);
        // It expires unpicked, and the stat for its tag then counts it as missed.
        Run("wait 5.3");
        Assert.True(powerUp == null);
        Run("wait 0 Escape");
        var missed = new Dictionary<string, string>
            { ["TripleShotPowerup"] = "_tripeShotsMissed", ["SpeedUpPowerup"] = "_speedupsMissed", ["ShieldPowerUp"] = "_shieldsMissed" };
        Assert.NotEqual("0", Stat(missed[powerUp.tag]));
    }

    [Fact]
    public void PickedPowerUpsGiveTripleShotSpeedAndShieldAndAreNotMissed()
    {
        StartGame();
        Waves();
        // By 14.2 s all three power-up tags are present, as Pick needs.
        Run("wait 14.2");
        Pick("TripleShotPowerup");
        Pick("SpeedUpPowerup");
        Pick("ShieldPowerUp");
        // Triple shot fires three lasers for three rounds: 99 - 3 = 96.
        Run("wait 0 G");
        Assert.Equal(96, Ship.Ammo);
        Assert.Equal(3, Engine.Objects.Count(o => o.GetComponent<Laser>() != null));
        // The speed-up raises the speed to 6.5 units a second: 0.3 s down gives y -1.95.
        Run("wait 0.3 DownArrow");
        Assert.Equal(-1.95f, Ship.transform.position.y, 0.05f);
        Assert.True(Shown("Shield"));
        // The shield absorbs the ram, so all three lives stay.
        Ram();
        Assert.Equal(3, Ship.Lives);
        Assert.Contains("AudioSource PowerUpAudio plays", Log.ToString());
        Run("wait 0 Escape");
        Assert.Equal(new[] { "1", "1", "1", "0", "0", "0" },
            new[] { "_tripeShotsPicked", "_speedupsPicked", "_shieldsPicked", "_tripeShotsMissed", "_speedupsMissed", "_shieldsMissed" }.Select(Stat));
    }

    [Fact]
    public void PowerUpTimersStackAndRunDownEverySecond()
    {
        StartGame();
        Waves();
        Run("wait 14.2");
        var shield = GameObject.FindWithTag("ShieldPowerUp");
        // A second shield is cloned so that two can be picked.
        UnityEngine.Object.Instantiate(shield, shield.transform.position, Quaternion.identity);
        Pick("TripleShotPowerup");
        Pick("ShieldPowerUp");
        Pick("ShieldPowerUp");
        // After 5.3 s the triple shot has run out, and G makes a single laser.
        Run("wait 5.3", "wait 0 G");
        Assert.Single(Engine.Objects, o => o.GetComponent<Laser>() != null);
        // The two stacked shields hold past 9.3 s and are gone by 10.5 s.
        Run("wait 4");
        Assert.True(Shown("Shield"));
        Run("wait 1.2");
        Assert.False(Shown("Shield"));
    }

    [Fact]
    public void LostLivesLightEnginesShowTheLivesAndTheLastEndsTheGame()
    {
        // A preset high score of 1000 for the empty user name keeps HighScoreText hidden at game
        // over.
        PlayerPrefs.SetInt("high_score_", 1000);
        StartGame();
        Waves();
        var engines = new[] { "RightEngineFire", "LeftEngineFire" }.Select(n => Ship.transform.Find(n).gameObject).ToArray();
        var lives = GameObject.Find("LivesDisplay").GetComponent<Image>();
        // The lives sprite drops from the full count, and one engine fire shows per lost life.
        Ram();
        Assert.Equal("Two", lives.sprite.name);
        Assert.Single(engines, e => e.activeSelf);
        Ram();
        Assert.Equal("One", lives.sprite.name);
        Assert.All(engines, e => Assert.True(e.activeSelf));
        var position = Ship.transform.position;
        // The third ram destroys the ship and leaves an explosion at its x.
        Ram();
        Assert.Null(Ship);
        Assert.Equal("no_lives", lives.sprite.name);
        Assert.True(Shown("OutOfLives"));
        Assert.Contains(Engine.Objects, o => o.name == "Explosion(Clone)" && o.transform.position.x == position.x);
        var enemies = Enemies();
        var gameOver = Shown("GameOver");
        Run("wait 0.5");
        Assert.NotEqual(gameOver, Shown("GameOver"));
        Assert.False(Shown("HighScoreText"));
        // After game over no new enemies spawn, and Q returns to scene 1.
        Run("wait 3.5");
        Assert.Empty(Enemies().Except(enemies));
        Run("wait 0 Q");
        Assert.Equal(1, Engine.SceneIndex);
    }

    [Fact]
    public void GameOverSavesStatisticsAndScoreCelebratesAHighScoreAndRestarts()
    {
        StartGame();
        Waves();
        ShootEnemy();
        Ram();
        Ram();
        // The final ram adds 5 before the game ends.
        var score = Ship.Score + 5;
        Ram();
        Assert.Equal("3", Stat("_damageSustained"));
        Assert.Equal("true", Stat("_outoflives"));
        Assert.Equal(score, PlayerPrefs.GetInt("current_score"));
        // On desktop no user is set, so the high score key has an empty suffix.
        Assert.Equal(score, PlayerPrefs.GetInt("high_score_"));
        Assert.True(Shown("HighScoreText"));
        Assert.True(Shown("RestartInstructions"));
        Run("wait 0.5");
        Assert.NotEqual(0f, GameObject.Find("HighScoreText").transform.localRotation.eulerAngles.z);
        // Even after P, R at game over reloads scene 2. The fresh ship has three lives and moves
        // at full speed.
        Run("wait 0 P", "wait 0 R", "wait 0", "wait 1 RightArrow");
        Assert.Equal(2, Engine.SceneIndex);
        Assert.Equal(3, Ship.Lives);
        Assert.Equal(3.5f, Ship.transform.position.x, 0.05f);
    }

    [Fact]
    public void LoadDataReadsASavedStatisticsFileBack()
    {
        StartGame();
        Run("wait 0 G", "wait 0 Escape");
        // Reading the file back and serializing it again reproduces the file text exactly.
        Assert.Equal(File.ReadAllText(SaveFile()), JsonUtility.ToJson(Player.LoadData(SaveFile())));
        Assert.Equal("1", Stat("_lasersShot"));
    }

    [Fact]
    public void PauseStopsTimeUntilResumedOrLeftRestartWaitsForGameOverAndEscapeQuits()
    {
        StartGame();
        var ship = Ship;
        // While paused, RightArrow moves nothing.
        Run("wait 0 P", "wait 1 RightArrow");
        Assert.True(Shown("PausePanel"));
        Assert.Equal(0f, Ship.transform.position.x);
        // R and Q do nothing before game over: the scene and the ship are unchanged, and time runs
        // again after Resume.
        Run("click Resume", "wait 0 R", "wait 0 Q", "wait 1 RightArrow");
        Assert.False(Shown("PausePanel"));
        Assert.Equal(2, Engine.SceneIndex);
        Assert.Same(ship, Ship);
        Assert.Equal(3.5f, Ship.transform.position.x, 0.05f);
        // Leaving a paused game for the main menu and playing again does not keep time stopped.
        Run("wait 0 P", "click MainMenu", "click Play", "wait 1 RightArrow");
        Assert.Equal(3.5f, Ship.transform.position.x, 0.05f);
        Run("wait 0 Escape");
        Assert.True(Engine.HasQuit);
    }

    /// <summary>
    /// Power-ups are found by any component derived from BasePowerup, whatever their tag.
    /// </summary>
    private static GameObject[] PowerUps() => Engine.Objects.Where(o => o.GetComponent<BasePowerup>() != null).ToArray();
}
