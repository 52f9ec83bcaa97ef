/*
 * The tests open the support popup, confirm with its right button, wait for the blocker to clear,
 * and then read which popup follows. Each test points the reward host at a loopback port through a
 * start setting. Covered cases are a paid reward, a closed port, a non-numeric reply and no
 * network.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class SupportTests : GameTest
{
    /// <summary>
    /// Port 0 lets the OS pick a free loopback port. Stopping the probe frees it again, so with no
    /// server bound, requests to it are refused.
    /// </summary>
    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    void AskForReward()
    {
        Do("support");
        Assert.Equal("Support", TextAt(Popup + "/Title"));
        Click(Popup + "/RButton");
        // Polls at most 500 times, each one frame plus 10 ms of real time, giving the reply about
        // 5 seconds. Two more frames then let the result popup appear.
        for (int i = 0; i < 500 && Shown("App/Blocker"); i++)
        {
            Frames(1);
            Thread.Sleep(10);
        }
        Frames(2);
    }

    [Fact]
    public void AWaitingRewardIsPaidOnceAndSaved()
    {
        int port = FreePort();
        string rewards = Path.Combine(Directory.CreateDirectory(Folder).FullName, "rewards.txt");
        // Each line holds three fields. Only the first is paid, and afterwards the file must keep
        // just the second line.
        File.WriteAllLines(rewards, new[] { "D56D682E549C 1279 500", "D56D682E549C 9999 700" });
        using (new RewardServer(rewards, port))
        {
            SaveFile("Candy=40");
            Start("host.rewards.example:33364=127.0.0.1:" + port);
            AskForReward();
            Assert.Equal("Support Reward", TextAt(Popup + "/Title"));

            Back();
            // 40 saved candy plus 500 paid gives the 540 checked in the save next.
            Assert.Equal("500 candy has been added.", TextAt(Popup + "/Content"));
            Assert.Equal("540", SavedValue("Candy"));
            Click(Popup + "/LButton");
            Assert.False(Shown(Popup));
            Assert.False(Shown("App/BlockerNoIndicator"));

            // A second request must find nothing left to pay and leave candy at 540.
            AskForReward();
            Assert.Equal("No Reward", TextAt(Popup + "/Title"));
            Assert.Equal(540, App.UserProperty.Candy);
            Assert.Equal(new[] { "D56D682E549C 9999 700" }, File.ReadAllLines(rewards));
        }
    }

    [Fact]
    public void AServerThatIsDownGetsTheNoRewardPopup()
    {
        Start("host.rewards.example:33364=127.0.0.1:" + FreePort());
        AskForReward();

        Assert.Equal("No Reward", TextAt(Popup + "/Title"));
        Assert.False(Shown("App/Blocker"));
    }

    [Fact]
    public void AnAnswerThatIsNoNumberGetsTheNoRewardPopup()
    {
        int port = FreePort();
        using (var server = new HttpListener())
        {
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            // Answers the single request with an HTML body instead of a number.
            server.BeginGetContext(request =>
            {
                using (var response = server.EndGetContext(request).Response)
                    response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("<html>Server Error</html>"));
            }, null);
            Start("host.rewards.example:33364=127.0.0.1:" + port);
            AskForReward();

            Assert.Equal("No Reward", TextAt(Popup + "/Title"));
            Assert.False(Shown("App/Blocker"));
            // Nothing under this name may still be shown once the failed reply is handled.
            Assert.False(Shown("Wait For Velrovo Door Response"));
        }
    }

    [Fact]
    public void OfflineShowsAToastAndAsksNothing()
    {
        // With the network marked NotReachable, only a toast appears, and no blocker means no
        // request is sent.
        Start("network=NotReachable", "host.rewards.example:33364=127.0.0.1:" + FreePort());
        Do("support");
        Click(Popup + "/RButton");

        Assert.Equal("Please check your network connection.", TextAt("App/Splash/SplashElement/Text"));
        Assert.False(Shown("App/BlockerNoIndicator"));
        Assert.False(Shown("App/Blocker"));
        Assert.False(Shown("Wait For Velrovo Door Response"));
    }
}
