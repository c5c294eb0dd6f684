using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Job 11: an online list served from this machine, with CRLF line ends as such lists are served.
/// </summary>
public class OnlineListTests
{
	// The ISS, already known, and two satellites that are not.
	const string List = "0 ISS (ZARYA)\r\n1 25544U 98067A   26344.50000000  .00016717  00000+0  30270-3 0  9990\r\n2 25544  51.6416 120.5012 0006703 130.5360 229.6123 15.50103472590007\r\n" +
		"NOAA 19\r\n1 33591U 09005A   26344.50000000  .00000090  00000+0  72000-4 0  9990\r\n2 33591  99.1900 300.1000 0013500 200.1000 160.0000 14.12700000900000\r\n" +
		"0 TERRA\r\n1 25994U 99068A   26344.50000000  .00000100  00000+0  30000-4 0  9990\r\n2 25994  98.1000  60.2000 0001200  90.3000 270.0000 14.57100000400000\r\n";

	int requests;

	// Answers every request with the status and body, a list named slow two seconds late; the
	// listener stops when disposed.
	HttpListener Serve(HttpStatusCode status, out string url)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		Task.Run(() =>
		{
			while (server.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = server.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				Interlocked.Increment(ref requests);
				if (context.Request.Url.AbsolutePath.Contains("slow"))
				{
					Thread.Sleep(2000);
				}
				byte[] body = Encoding.ASCII.GetBytes(status == HttpStatusCode.OK ? List : "not found");
				context.Response.StatusCode = (int)status;
				context.Response.OutputStream.Write(body);
				context.Response.Close();
			}
		});
		return server;
	}

	[Fact]
	public void ListAddsNewSatellitesShowsOnlyItselfAndIsKept()
	{
		using HttpListener server = Serve(HttpStatusCode.OK, out string url);
		// The kept list is pressed again while the slow list downloads; each keeps its own satellites.
		StarProcess run = StarProcess.Run(new[] { "wait 3", "press LIST", "wait 1", "press LEO", "press LIST", "press SLOW", "press LIST", "wait 3", "press SLOW" },
			null, null, "LIST=" + url + "stations.txt", "SLOW=" + url + "slow.txt");

		Assert.Equal("TRACKING 13 SATELLITES - VIEWING 3", run.Text(2, "SatelliteCount"));
		Assert.EndsWith("VIEWING 9", run.Text(3, "SatelliteCount"));
		Assert.Equal("TRACKING 13 SATELLITES - VIEWING 3", run.Text(4, "SatelliteCount"));
		Assert.Matches("LIT .*LIST", run.After(7));
		Assert.Matches("LIT .*SLOW", run.After(8));
		Assert.Equal(2, requests);
	}

	[Fact]
	public void HttpErrorIsLoggedAndChangesNothing()
	{
		using HttpListener server = Serve(HttpStatusCode.NotFound, out string url);
		StarProcess run = StarProcess.Run(new[] { "wait 3", "press LEO", "press MISSING", "wait 1" }, null, null, "MISSING=" + url + "none.txt");

		Assert.Contains("404", run.After(2));
		Assert.Equal("TRACKING 11 SATELLITES - VIEWING 4", run.Text(3, "SatelliteCount"));
		Assert.Contains("PARTICLES green 2 red 2", run.After(3));
	}
}
