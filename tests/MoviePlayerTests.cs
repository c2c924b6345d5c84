/*
 * Checks that the movie screen copies its named clip from the streaming assets folder into the
 * persistent-data folder, points the player at the copy and follows application pause, and that an
 * empty name only logs an error. StartScreen writes the clip and registers a hand-built Movie
 * scene inside beforeLoad, keeping the component in the static movie field; Player returns the one
 * AndroidJavaObject recorded as created during the run.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>O1: the movie screen copies its clip out of StreamingAssets and plays it on the media surface.</summary>
    public class MoviePlayerTests
    {
        /// <summary>
        /// Static because the scene builder lambda that sets it runs inside Host.Start, after
        /// StartScreen's arguments are captured.
        /// </summary>
        private static MoviePlayerSample movie;

        private static void StartScreen(string movieName, string clip)
        {
            Host.Start("Movie", () =>
            {
                if (clip != null)
                {
                    // This runs after Host.Start has set fresh data paths, so the clip lands in
                    // this test's own folder.
                    Directory.CreateDirectory(Application.streamingAssetsPath);
                    File.WriteAllText(Path.Combine(Application.streamingAssetsPath, clip), "movie bytes");
                }
                EngineLoop.RegisterScene("Movie", () =>
                {
                    GameObject screen = new GameObject("MovieScreen");
                    Material material = new Material((Shader)null);
                    material.mainTexture = new Texture2D(1024, 512);
                    screen.AddComponent<MeshRenderer>().sharedMaterial = material;
                    movie = Wire.Set(screen.AddComponent<MoviePlayerSample>(), "movieName", movieName);
                });
            });
        }

        private static AndroidJavaObject Player()
        {
            // Single throws unless exactly one was created, so a second player fails the test too.
            return AndroidJavaObject.standInCreated.Single();
        }

        [Fact]
        public void MovieIsCopiedAndPlaysThenPausesAndResumesWithTheApplication()
        {
            StartScreen("Intro.mp4", "Intro.mp4");
            Host.Frames(1);

            string copy = Path.Combine(Application.persistentDataPath, "Intro.mp4");
            Assert.Equal("movie bytes", File.ReadAllText(copy));
            AndroidJavaObject player = Player();
            Assert.Equal(copy, player.dataSource);
            // The player must have a non-zero surface, be playing and looping; pause and resume
            // are then driven through OnApplicationPause.
            Assert.NotEqual(System.IntPtr.Zero, player.surface);
            Assert.True(player.isPlaying);
            Assert.True(player.looping);

            movie.gameObject.SendMessage("OnApplicationPause", true);
            Assert.False(player.isPlaying);
            movie.gameObject.SendMessage("OnApplicationPause", false);
            Assert.True(player.isPlaying);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void EmptyMovieNameLogsTheErrorAndCopiesNothing()
        {
            StartScreen("", null);
            Host.Frames(1);

            Assert.Contains("Error: No media file name provided", Debug.Lines);
            // Passes when the persistent folder is missing or holds no files.
            Assert.False(Directory.Exists(Application.persistentDataPath) && Directory.EnumerateFiles(Application.persistentDataPath).Any());
        }
    }
}
