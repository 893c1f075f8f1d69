/*
 * Checks the media and support behaviour around a match: menu music and sound effects, the skybox
 * blend, the screenshot and slow-time keys, and the analytics events logged during play and
 * purchases. Tests drive the scenes with the StandIn frame clock and with OVRInput and Input taps.
 * They read results from audio sources, the skybox material, files written to a temporary folder
 * and the captured log text.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Music and sounds, the sky, screenshots and slow time, and analytics.</summary>
    public class MediaTests : World
    {
        [Fact]
        public void MusicPlaysThePackageInTurnAndEffectsPlayOnTheirSources()
        {
            Behind();
            Load("Menu");
            AudioSource music = AsyncSoundManager.instance.musicPlayer;
            // Each track lasts 0.5 s, so 150 frames step through several clips; the recorded names
            // show the list playing in order and starting over at Track_1.
            Assert.Equal("Track_1", music.clip.name);
            Assert.True(music.isPlaying);
            Assert.Equal(0.5f, music.clip.length);
            var heard = new System.Collections.Generic.List<string>();
            for (int i = 0; i < 150; i++)
            {
                StandIn.Frame();
                if (heard.LastOrDefault() != music.clip.name) heard.Add(music.clip.name);
            }
            Assert.Equal(new[] { "Track_1", "Track_2", "Track_3", "Track_1", "Track_2" }, heard);

            // Each effect is checked by the clip the shared effect player played last.
            SoundEffectManager.PLAY_KILL_SOUND();
            Assert.Same(SoundEffectManager.instance.kill, AsyncSoundManager.instance.effectPlayer.lastPlayed);
            SoundEffectManager.PLAY_DEAD_SOUND();
            Assert.Same(SoundEffectManager.instance.dead, AsyncSoundManager.instance.effectPlayer.lastPlayed);

            UniversalData.CurrentBot = Bots.Collection(BotsID.Bot_1);
            Load("Game");
            PlayerController me = PlayerManager.GetMainPlayer;
            Look(PlayerManager.GET_PLAYERS_LIST.Single(p => p != me).hud.transform.position);
            // A throw in the Game scene plays one of the fire clips on the gun's own source.
            OVRInput.Tap(OVRInput.Button.DpadLeft);
            Run(0.1f);
            Assert.Contains(me.gun.sourceSound.lastPlayed, SoundEffectManager.instance.fire);
        }

        [Fact]
        public void TheSkyBlendsToTheNewTextureAndBack()
        {
            Menu();
            Material sky = RenderSettings.skybox;
            // The new texture goes into the slot the blend moves towards: with the blend at 0,
            // Night lands in _ToForwardCube, and the blend reaches about 0.5 after 0.5 s and 1
            // after 1.1 s.
            SkyMamager.SetNewSky(SkyMamager.SkyMode.Night);
            Assert.Equal("Night", sky.GetTexture("_ToForwardCube").name);
            Run(0.5f);
            Assert.InRange(sky.GetFloat("_Blend"), 0.45f, 0.55f);
            Run(0.6f);
            Assert.InRange(sky.GetFloat("_Blend"), 0.999f, 1f);

            // With the blend at 1 the next texture lands in _BaseCube and the blend falls back to
            // 0, keeping Night in the other slot.
            SkyMamager.SetNewSky(SkyMamager.SkyMode.Ocean);
            Assert.Equal("Ocean", sky.GetTexture("_BaseCube").name);
            Assert.Equal("Night", sky.GetTexture("_ToForwardCube").name);
            Run(1.1f);
            Assert.InRange(sky.GetFloat("_Blend"), 0f, 0.001f);

            // After the menu is loaded again the same material is still the skybox, and with the
            // blend at 0 Sky goes to _ToForwardCube over the Ocean base.
            MenuAgain();
            SkyMamager.SetNewSky(SkyMamager.SkyMode.Sky);
            Assert.Same(sky, RenderSettings.skybox);
            Assert.Equal(new[] { "Ocean", "Sky" }, new[] { sky.GetTexture("_BaseCube").name, sky.GetTexture("_ToForwardCube").name });
        }

        [Fact]
        public void EndSavesAPngAndHomeSlowsTime()
        {
            Menu();
            // A unique temporary folder keeps the single-file check exact, and the finally block
            // removes it even when an assert fails.
            string folder = Path.Combine(Path.GetTempPath(), "shots-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var shots = CamPlatformManager.getRatatedHead.GetComponent<HiResScreenShots>();
                // The path is a format string whose 1 and 2 slots take the width and height, as
                // the file name check below shows.
                shots.path = Path.Combine(folder, "screen_{1}x{2}_{3}.png");
                shots.resWidth = 64;
                shots.resHeight = 32;
                Input.TapKey(KeyCode.End);
                StandIn.Frame();
                byte[] png = File.ReadAllBytes(Directory.GetFiles(folder).Single());
                // The first four bytes are the PNG signature, and bytes 16 to 23 hold the
                // big-endian width and height from the IHDR chunk, 64 and 32.
                Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
                Assert.Equal(new byte[] { 0, 0, 0, 64, 0, 0, 0, 32 }, png.Skip(16).Take(8));
                Assert.Matches("screen_64x32_.*png$", Directory.GetFiles(folder).Single());
            }
            finally { Directory.Delete(folder, true); }

            // Nine Home presses bring the time scale to about 0.1, and the tenth resets it to 1.
            for (int i = 0; i < 9; i++)
            {
                Input.TapKey(KeyCode.Home);
                Run(0.05f);
            }
            Assert.InRange(Time.timeScale, 0.09f, 0.11f);
            Input.TapKey(KeyCode.Home);
            Run(0.05f);
            Assert.Equal(1f, Time.timeScale);
        }

        static double Minutes(string log)
        {
            // The value after Total Minutes is parsed with the invariant culture so a decimal
            // point reads the same on any locale.
            Match m = Regex.Match(log, @"Analytics event: Time in match \{Total Minutes=([^,]+),");
            Assert.True(m.Success);
            return double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void AMatchIsTimedAndPlayPurchasesAndTheEndAreReportedButNotForTesters()
        {
            // Connecting the tracked remote makes the match log the controller event.
            OVRInput.Connect(OVRInput.Controller.LTrackedRemote, true);
            Behind();
            UniversalData.CurrentBot = Bots.Collection(BotsID.Bot_1);
            Load("Game");
            Assert.Contains("Analytics event: Start single game {R_Weapon=Apple, L_Weapon=Apple}", Log.ToString());
            Assert.Contains("Analytics event: Play with Controller", Log.ToString());
            // Killing the bot ends the match and logs its length, which is under a minute here.
            PlayerManager.KILL_PLAYER(PlayerManager.GET_PLAYERS_LIST.Single(p => p != PlayerManager.GetMainPlayer).ID);
            Run(0.1f);
            Assert.InRange(Minutes(Log.ToString()), 0, 1);

            UniversalData.AddMoney(100);
            UniversalData.BuyWeapon(2);
            Assert.Contains("Analytics event: Buy [weapon] {Wapon name=Orange}", Log.ToString());

            // With the test_Player name, the purchase and quit still happen but log no analytics;
            // the log is cleared first so only output after that point is checked.
            CurrentUser.UserName = "test_Player";
            Log.GetStringBuilder().Clear();
            UniversalData.BuyWeapon(3);
            LoadControl.Quit();
            Assert.True(UniversalData.HaveWeapon(3));
            Assert.DoesNotContain("Analytics", Log.ToString());
        }
    }
}
