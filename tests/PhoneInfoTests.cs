/*
 * Checks that PhoneInfo takes its device facts from the settings, works out derived values and
 * save paths from them, and keeps its EU decision once made. Settle alone is enough where no scene
 * is needed.
 */
using System.IO;
using Xunit;

public class PhoneInfoTests : GameTest
{
    [Fact]
    public void PhoneFactsComeFromTheDevice()
    {
        Start("sdkInt=33", "model=Pixel 7", "xdpi=400", "ydpi=410", "density=3", "densityDpi=480", "scaledDensity=3.5",
              "screenWidth=1200", "screenHeight=2400", "network=NotReachable", "locale=de_DE");

        Assert.Equal(33, PhoneInfo.OSAPI);
        Assert.Equal("Pixel 7", PhoneInfo.Model);
        // DPI is expected to be the mean of xdpi and ydpi: (400 + 410) / 2 = 405.
        Assert.Equal(405f, PhoneInfo.DPI);
        Assert.Equal(3f, PhoneInfo.Density);
        Assert.Equal(480f, PhoneInfo.DensityDPI);
        Assert.Equal(1200f, PhoneInfo.ScreenWidth);
        Assert.Equal(2400f, PhoneInfo.ScreenHeight);
        Assert.Equal(3.5f, PhoneInfo.ScaledDensity);
        Assert.Equal(5f, PhoneInfo.PhySize);
        // UID and UserID come from the androidId and playerId defaults that GameTest writes.
        Assert.Equal("9774d56d682e549c", PhoneInfo.UID);
        Assert.Equal("P-1", PhoneInfo.UserID);
        Assert.False(PhoneInfo.IsEnableNetwork);
        Assert.True(PhoneInfo.IsEUCountry());
        Assert.Equal(Path.Combine(DataPath, "UserProperty.data"), PhoneInfo.GetSavePath(eFile.UserProperty));
        Assert.Equal(Path.Combine(DataPath, "Backups", "3"), PhoneInfo.GetBackupSavePath(3));
        // Starting is expected to create the folder for backup slot 9 as well, while
        // GetBackupSavePath only builds a path.
        Assert.True(Directory.Exists(Path.Combine(DataPath, "Backups", "9")));
        Assert.StartsWith(Path.Combine(DataPath, "Backups", "20"), PhoneInfo.GetEmergencyBackupSavePath());
    }

    /// <summary>
    /// Both office-wifi and wifi-office count as the developer zone on Android, home does not, and
    /// on iPhone none of them counts.
    /// </summary>
    [Theory]
    [InlineData("Android", "office-wifi", true)]
    [InlineData("Android", "wifi-office", true)]
    [InlineData("Android", "home", false)]
    [InlineData("IPhonePlayer", "office-wifi", false)]
    public void DeveloperZoneIsTheOfficeWifiOnAndroid(string platform, string ssid, bool inZone)
    {
        Settle("platform=" + platform, "ssid=" + ssid);
        Assert.Equal(inZone, PhoneInfo.IsInDeveloperZone());
    }

    [Fact]
    public void EUCountryStaysOnceFoundOrForced()
    {
        Start("locale=us_US");
        Assert.False(PhoneInfo.IsEUCountry());
        // Forcing EU is expected to override the us_US locale for the rest of this start.
        PhoneInfo.ForceSetToEUCountry();
        Assert.True(PhoneInfo.IsEUCountry());
    }
}
