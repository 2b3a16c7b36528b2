/*
 * The tests start the host with no saved state, with the after-tutorial state, or with a
 * GAME_WWW_HOST setting that sends the time request elsewhere, and check the connecting, title and
 * error screens and what the run saved. One test serves its own HTTP answer on a loopback port to
 * shape the server's reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
    /// <summary>J1 start-up and J2 no network, through the host.</summary>
    public class StartUpTests
    {
        [Fact]
        public void FirstLaunchConnectsThenTypesTheTutorialTalk()
        {
            // Six dumps 0.2 s apart catch the connecting screen while its text is still typing;
            // the seventh, 7 s later, is screens[6].
            HostRun run = HostRun.Start(string.Concat(Enumerable.Repeat("wait 0.2\nscreen\n", 6)) + "wait 7\nscreen\nquit\n");
            List<string> screens = run.Screens;

            // Matching "Lo" needs only the first letters typed, so any of the six samples can hold
            // it.
            Assert.Contains(screens.Take(6), s => s.Contains("event CONNECTING") && s.Contains("ConnectingUIParent/DrowText: Lo"));
            Assert.Contains("[TimeServer] GET /actualtime.cgi", run.Output);
            Assert.Contains("event TUTORIAL_TALK", screens[6]);
            Assert.Contains("DrowText: Welcome! This is where your journey starts.", screens[6]);
            Assert.Contains("audio MusicAS: Music TALK", screens[6]);
        }

        [Fact]
        public void LaterLaunchCreditsTheOfflineTimeAndShowsTheTitle()
        {
            // skqt holds a time an hour before now in DateTime ticks, and skmglc starts from 0.
            var saved = new Dictionary<string, string>(HostRun.TutorialDone)
            {
                { "skmglc", "0" },
                { "skqt", DateTime.Now.AddHours(-1).Ticks.ToString() },
            };
            HostRun run = HostRun.Start("wait 6\nscreen\nquit\n", saved);

            Assert.Contains("event TITLE", run.Screens.Last());
            // An hour away refills two mini-game lives (one each 30 minutes).
            Assert.Equal(2, run.Int("skmglc"));
        }

        [Fact]
        public void AnAnswerWithoutATimeFallsBackToTheDeviceClock()
        {
            // A server that answers every request with a timestamp element but no time in it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Each connection gets one read of up to 4096 bytes for the request, then a fixed 200
            // answer whose Content-Length of 12 is the length of "<timestamp/>"; Connection: close
            // and disposing the client end it.
            Task.Run(async () =>
            {
                while (true)
                {
                    using (TcpClient client = await listener.AcceptTcpClientAsync())
                    using (NetworkStream stream = client.GetStream())
                    {
                        await stream.ReadAsync(new byte[4096]);
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 12\r\nConnection: close\r\n\r\n<timestamp/>");
                        await stream.WriteAsync(answer);
                    }
                }
            });
            // Port 0 at Start let the system pick a free port, read back here to build the host's
            // address.
            var server = new Dictionary<string, string> { { "GAME_WWW_HOST", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port } };
            HostRun run = HostRun.Start("wait 6\nscreen\nquit\n", HostRun.After(), server);
            // Start blocks until the host exits, so the listener is no longer needed here.
            listener.Stop();

            Assert.Contains("event TITLE", run.Screens.Last());
        }

        [Fact]
        public void WithoutNetworkTheErrorDialogRetriesTheConnection()
        {
            var closedPort = new Dictionary<string, string> { { "GAME_WWW_HOST", "http://127.0.0.1:9" } };
            string retry = string.Concat(Enumerable.Repeat("wait 0.2\nscreen\n", 10));
            Dictionary<string, string> saved = HostRun.After("skmglc", "0", "skqt", DateTime.Now.AddMinutes(-20).Ticks.ToString());
            // The first YesButton follows the error dialog's dump; the ten samples after it look
            // for the connecting text, and a second YesButton follows 4 s later.
            HostRun run = HostRun.Start("wait 6\nscreen\ntap YesButton\n" + retry + "wait 4\ntap YesButton\nwait 6\nquit\n", saved, closedPort);
            List<string> screens = run.Screens;

            Assert.Contains("event DIALOG_NETWORK_ERROR", screens[0]);
            Assert.Contains("DialogUIParent/DrowText: Could not connect.", screens[0]);
            Assert.Contains("button YesButton", screens[0]);
            Assert.DoesNotContain("[TimeServer]", run.Output);
            // The button takes the game back to connecting, which types "Loading" again.
            Assert.Contains(screens.Skip(1), s => s.Contains("ConnectingUIParent/DrowText: Load"));
            // The failed attempts credit none of the 20 minutes away.
            Assert.Equal(0, run.Int("skmglc"));
            // Int reads a missing key as 0, so these pass whether the host saved 0 or left the
            // keys out.
            Assert.Equal(0, run.Int("skmglt"));
        }
    }
}
