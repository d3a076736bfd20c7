/*
 * Drives the timer classes directly, not through scripted scenes. A local TCP server answers HTTP
 * requests with or without a Date header, so the server time provider sees no internet, a server
 * without a clock, or a server with a clock. Host.Run and Host.Step advance the game loop between
 * checks. The tests share process-wide state (the GAME_SERVER and GAME_DATA_DIR variables and the
 * ServerTimeProvider singleton), so each test resets or clears that state itself.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Utils.Timer;
using Utils.Timer.TimeProviders;
using Xunit;

public class TimerTests
{
	// A server on 127.0.0.1 that answers every request, with the Date header only when asked to.
	class Server : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system choose a free port, which Url reads back from the local endpoint.
		/// </summary>
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		/// <summary>
		/// This field is written by the test thread and read by the serving loop on a pool thread.
		/// </summary>
		public volatile bool sendDate;

		public Server()
		{
			listener.Start();
			Task.Run(serve);
		}

		public string Url
		{
			get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"; }
		}

		/// <summary>
		/// Handles one connection at a time. When Dispose stops the listener, AcceptTcpClient
		/// throws and the empty catch ends the loop.
		/// </summary>
		void serve()
		{
			try
			{
				while (true)
				{
					using (TcpClient client = listener.AcceptTcpClient())
					{
						NetworkStream stream = client.GetStream();
						var request = new StringBuilder();
						var buffer = new byte[1024];
						// The loop reads only until the blank line that ends the headers, because
						// any request body is ignored.
						while (!request.ToString().Contains("\r\n\r\n"))
						{
							request.Append(Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
						}
						// The "r" format gives the RFC 1123 form that HTTP uses for its Date
						// header.
						string date = sendDate ? "Date: " + DateTime.UtcNow.ToString("r") + "\r\n" : "";
						// Content-Length 0 and Connection: close let the client finish reading at
						// once.
						byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\n" + date + "Content-Length: 0\r\nConnection: close\r\n\r\n");
						stream.Write(response, 0, response.Length);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}

	static void Fresh()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Host.Reset();
	}

	/// <summary>
	/// Steps the loop every 10 ms for up to ten seconds of real time. On timeout it returns without
	/// failing, so the assertion after it reports the failure.
	/// </summary>
	static void RunUntil(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
		{
			Thread.Sleep(10);
			Host.Step();
		}
	}

	[Fact]
	public void TimerControlFollowsInternetServerClockExpiryAndPause()
	{
		// Nothing is expected to listen on port 1, so every request fails and the control starts
		// in NOT_INTERNET.
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:1/");
		Fresh();
		// The server clock is one for the process: forget what an earlier test may have learnt.
		typeof(ServerTimeProvider).GetField("_offset", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ServerTimeProvider.Instance, null);
		Utils.Timer.ITimer timer = TimerManager.PiggyBankTimer;
		// The expiry is 2 h 30 min 30 s ahead, so once the control is active the hours-and-minutes
		// label reads "02 30".
		TimerManager.PiggyBankTimer.ExpirationDate = DateTime.Now + new TimeSpan(2, 30, 30);
		var control = new GameObject("Piggy").AddComponent<PiggyTimerControl>();
		control.labelTimer = new GameObject("Label").AddComponent<UILabel>();
		control.StateNoInternet = new GameObject("NoInternet");
		control.StateTimer = new GameObject("Timer");
		control.StateTimerExpired = new GameObject("Expired");
		int stops = 0;
		// Builds one letter for each active panel. For example, only the expired panel active
		// gives "E".
		Func<string> panels = () => (control.StateNoInternet.activeSelf ? "N" : "") + (control.StateTimer.activeSelf ? "T" : "") + (control.StateTimerExpired.activeSelf ? "E" : "");
		using (var server = new Server())
		{
			try
			{
				control.Init(() => stops++);
				Host.Run(6);
				Assert.Equal(TIMER_STATE.NOT_INTERNET, control.State);
				Assert.Equal("N", panels());

				// A reachable server that sends no Date header leaves the control expired, not
				// active.
				Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
				Host.Run(6);
				Assert.Equal(TIMER_STATE.TIMER_EXPIRED, control.State);
				Assert.Equal("E", panels());

				server.sendDate = true;
				Host.Run(6);
				// The Date answer arrives asynchronously, so the test steps until the state
				// changes.
				RunUntil(() => control.State == TIMER_STATE.TIMER_ACTIVE);
				Host.Run(1);
				Assert.Equal(TIMER_STATE.TIMER_ACTIVE, control.State);
				Assert.Equal("T", panels());
				Assert.Equal("02 30", control.labelTimer.text);

				// The expiry is one second ahead while paused. After sleeping 1.2 s the control is
				// still active, and the stop callback has not run.
				TimerManager.PiggyBankTimer.ExpirationDate = timer.Now.AddSeconds(1);
				timer.Pause(true);
				Thread.Sleep(1200);
				Host.Run(1);
				Assert.Equal(TIMER_STATE.TIMER_ACTIVE, control.State);
				timer.Pause(false);
				Host.Run(1);
				Assert.Equal(TIMER_STATE.TIMER_ACTIVE, control.State);
				Assert.Equal(0, stops);

				// After the timer is unpaused, real time passes the expiry. The state turns
				// expired, the callback passed to Init runs once, and ExpirationDate is reset to
				// DateTime.MinValue.
				Thread.Sleep(1200);
				Host.Run(1);
				Assert.Equal(TIMER_STATE.TIMER_EXPIRED, control.State);
				Assert.Equal("E", panels());
				Assert.Equal(1, stops);
				Assert.Equal(DateTime.MinValue, timer.ExpirationDate);
			}
			finally
			{
				// Clears the address so later tests in this process do not reach a closed server.
				Environment.SetEnvironmentVariable("GAME_SERVER", null);
			}
		}
	}

	[Fact]
	public void ExpiredIotdTimerRestartsUntilNextMidnight()
	{
		Fresh();
		IOTDTimer timer = TimerManager.IotdTimer;
		timer.Stop();
		// After Stop, Activate(false) leaves the timer expired.
		timer.Activate(false);
		Assert.True(timer.Expired);

		DateTime midnight = timer.Now.Date.AddDays(1);
		// Activating an expired timer sets its expiry to the next midnight of the timer's own
		// clock.
		timer.Activate(true);
		Assert.Equal(midnight, timer.ExpirationDate);
		Assert.False(timer.Expired);

		DateTime running = timer.Now.AddHours(30);
		timer.ExpirationDate = running;
		// An expiry that is still running, here 30 hours ahead, is kept by Activate(true).
		timer.Activate(true);
		Assert.Equal(running, timer.ExpirationDate);

		timer.ExpirationDate = midnight;
		// A new IOTDTimer created after the reset reads back the saved midnight expiry.
		Host.Reset();
		Assert.Equal(midnight, new IOTDTimer().ExpirationDate);
	}
}
