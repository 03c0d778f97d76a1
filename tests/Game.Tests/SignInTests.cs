/*
 * Runs the game against a local test server and checks sign-in by comparing the server's player
 * count and the player id saved in the prefs file across starts. A first start must create one
 * player, and a later start with the same prefs must reuse it. Prefs copied into a new run must
 * produce a new player. With no server, the game stays on the sign-in scene behind a message box.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Sign in, or create a player on the first start.</summary>
public class SignInTests
{
    /// <summary>The player id in the saved login (PlayerPrefs "LInfo", in the game's own encoding).</summary>
    static string SavedPlayerId(GameRun run)
    {
        string prefs = System.IO.File.ReadAllText(run.PrefsFile);
        string info = Regex.Match(prefs, "\"LInfo\":\"([^\"]*)\"").Groups[1].Value;
        // LInfo holds Base64 of UTF-8 text that contains PlayerID; a failed match gives an empty
        // string rather than throwing.
        return Regex.Match(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(info)), "\"PlayerID\":\"(\\d+)\"").Groups[1].Value;
    }

    [Fact]
    public void AFirstStartCreatesAPlayerAndASecondStartSignsTheSamePlayerIn()
    {
        using (var run = new GameRun())
        {
            int players = run.Server.PlayerCount;
            run.Start();
            Assert.StartsWith("scene tsMainGame", run.Do("show"));
            Assert.Equal(players + 1, run.Server.PlayerCount);
            run.Do("quit");
            string id = SavedPlayerId(run);

            run.Start();

            Assert.StartsWith("scene tsMainGame", run.Do("show"));
            run.Do("quit");
            // Checked as non-empty so that two failed reads cannot pass the equality check below.
            Assert.NotEqual("", id);
            Assert.Equal(id, SavedPlayerId(run));
            Assert.Equal(players + 1, run.Server.PlayerCount);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ASavedLoginThatTheServerRefusesMakesANewPlayer()
    {
        string prefs;
        using (var first = new GameRun())
        {
            first.Start();
            first.Do("quit");
            prefs = System.IO.File.ReadAllText(first.PrefsFile);
        }
        using (var run = new GameRun())
        {
            // The first run's saved login is written into this run's prefs before Start, so the
            // game tries it against a server that refuses it.
            System.IO.File.WriteAllText(run.PrefsFile, prefs);
            int players = run.Server.PlayerCount;
            run.Start();
            Assert.StartsWith("scene tsMainGame", run.Do("show"));
            Assert.Equal(players + 1, run.Server.PlayerCount);
        }
    }

    [Fact]
    public void WithTheServerStoppedTheGameShowsItsConnectionMessageAndStaysOnSignIn()
    {
        using (var run = new GameRun(startServer: false))
        {
            run.Start();
            string screen = run.Do("show");
            Assert.StartsWith("scene tsSignIn", screen);
            Assert.Contains("[panel] MessageBox", screen);
            Assert.Empty(run.Exceptions);
        }
    }
}
