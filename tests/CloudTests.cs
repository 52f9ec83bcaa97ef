/*
 * Drives the options cloud popup through backup and restore, checking the popup titles, messages
 * and blockers it shows at each step. Backups are written to the cloud folder that GameTest's
 * default settings place inside the test's own folder. Deleting the data folder and starting again
 * therefore acts as a second phone restoring from the same cloud. Failures are forced through the
 * cloud settings read by the sign-in and key-value store, and a save whose UserID differs from the
 * signed-in playerId P-1 stands for another player's data.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CloudTests : GameTest
{
    /// <summary>
    /// Presses the right-hand button of the current popup this many times, with 30 frames after
    /// each press from Click. Backup is confirmed twice and restore three times.
    /// </summary>
    void Confirm(int times)
    {
        for (int i = 0; i < times; i++) Click(Popup + "/RButton");
    }

    [Fact]
    public void BackupFromOnePhoneRestoresIntoAnother()
    {
        SaveFile("UserID=P-1", "Candy=1234", "Zombies=102,103");
        Start();
        Do("backup");
        Assert.Equal("Cloud Backup", TextAt(Popup + "/Title"));
        Confirm(2);
        Assert.Equal("Backup Complete", TextAt(Popup + "/Title"));
        Assert.False(Shown("App/Blocker"));
        Click(Popup + "/MButton");
        Assert.True(Engine.QuitRequested);

        // After the engine reset, deleting the data folder leaves only the cloud copy, so the next
        // Start begins with zero candy and must restore.
        Engine.Reset();
        Directory.Delete(DataPath, true);
        Start();
        Assert.Equal(0, App.UserProperty.Candy);
        Do("restore");
        Confirm(3);
        Assert.Equal("Connecting to the cloud...", TextAt("App/BlockMsg/Text"));
        // 70 frames at 1/60 s is about 1.17 s of game time, after which the message is expected to
        // have moved on to downloading. The 240 frames after that let the download finish.
        Frames(70);
        Assert.Equal("Downloading data...", TextAt("App/BlockMsg/Text"));
        Frames(240);
        Assert.False(Shown("App/BlockMsg"));
        Assert.Equal(1234, App.UserProperty.Candy);
        Assert.Equal(new[] { 102, 103 }, App.UserProperty.ZombieList.Select(z => z.ID));
        // Checks that the restored value was also written back to UserProperty.data and is not
        // only held in memory.
        Assert.Equal("1234", SavedValue("Candy"));
    }

    [Fact]
    public void RestoreWithNoBackupSaysSoAndItsButtonClearsTheBlocker()
    {
        Start();
        Do("restore");
        Confirm(3);
        Assert.Equal("No Backup", TextAt(Popup + "/Title"));
        Assert.True(Shown("App/Blocker"));

        // The blocker is expected to stay behind the No Backup popup until its middle button is
        // pressed.
        Click(Popup + "/MButton");
        Assert.False(Shown("App/Blocker"));
        Assert.False(Shown("App/BlockerNoIndicator"));
    }

    /// <summary>
    /// Each setting makes the cloud's synchronisation fail its own way. cloudQuota=10 trips only
    /// because the unsent values together exceed ten characters. The empty cloudFolder is appended
    /// after the default one, so the write throws IOException and reports a plain failure through
    /// onDone(false).
    /// </summary>
    [Theory]
    [InlineData("cloudFull=true", "There is not enough cloud storage.")]
    [InlineData("cloudQuota=10", "The cloud storage quota has been exceeded.")]
    [InlineData("cloudOffline=true", "A cloud error occurred. Please try again later.")]
    [InlineData("cloudFolder=", "The backup could not be completed. Please try again later.")]
    public void EachBackupFailureShowsItsOwnMessage(string setting, string message)
    {
        Start(setting);
        Do("backup");
        Confirm(2);

        Assert.Equal("Backup Failed", TextAt(Popup + "/Title"));
        Assert.Equal(message, TextAt(Popup + "/Content"));
        // Half a second after the failure popup appears, the blocker is expected to be gone.
        Frames(30);
        Assert.False(Shown("App/Blocker"));
    }

    [Fact]
    public void CancelOnEitherBackupDialogClearsItsBlocker()
    {
        Start();
        Do("backup");
        Click(Popup + "/LButton");
        Assert.False(Shown("App/BlockerNoIndicator"));
        Do("backup");
        Confirm(1);
        // The back key on the second dialog must clear its blocker just as the cancel button does
        // on the first.
        Back();
        Assert.False(Shown("App/BlockerNoIndicator"));
        Assert.False(Shown(Popup));
    }

    [Theory]
    [InlineData("Android", true)]
    [InlineData("IPhonePlayer", false)]
    public void AnotherPlayersDataGetsTheBlockingErrorPopup(string platform, bool quitButton)
    {
        SaveFile("UserID=P-2");
        Start("platform=" + platform);
        // The popup is created directly so that CheckSameGameID runs against a save with UserID
        // P-2 while the signed-in player is P-1.
        var cloud = new UIOptionCloudPopup();

        Assert.False(cloud.CheckSameGameID());
        Assert.Equal("Account Mismatch", TextAt(Popup + "/Title"));
        Assert.True(Shown("App/Blocker"));
        Assert.Equal(quitButton, Shown(Popup + "/LButton"));
        // On Android the back key is expected to quit and a quit button is shown. On iPhone
        // neither happens. In both cases the blocker stays.
        Back();
        Assert.Equal(quitButton, Engine.QuitRequested);
        Assert.True(Shown("App/Blocker"));
    }
}
