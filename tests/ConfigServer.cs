// A small HTTP server on this machine that serves the cross promotion's config and pages.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Serves config.xml with the given kill switch value and its URLs pointed at this server, and
/// other files from the Resources folder next to the test binaries.
/// </summary>
public sealed class ConfigServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly string root;
	/// <summary>
	/// Incremented on the listener thread with Interlocked; tests read it after their waits.
	/// </summary>
	public int ConfigRequests;

	public ConfigServer(int killSwitch, int maxAge)
	{
		// Binding to port 0 makes the OS pick a free loopback port; the probe is stopped so
		// HttpListener can take that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(root);
		listener.Start();
		string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
		// The kill switch is replaced only where the file has the value 0, and _online.xml names
		// become .xml so the game asks for the plain file names.
		string config = File.ReadAllText(Path.Combine(resources, "config.xml"))
			.Replace("\"killSwitch\">0<", "\"killSwitch\">" + killSwitch + "<")
			.Replace("http://clients.studio.example/crosspromotiontest/", root)
			.Replace("_online.xml", ".xml");
		new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext c;
				// Dispose closes the listener, which makes GetContext throw and ends the loop.
				try { c = listener.GetContext(); } catch (Exception) { return; }
				if (c.Request.Url.AbsolutePath == "/config.xml") Interlocked.Increment(ref ConfigRequests);
				string file = Path.Combine(resources, c.Request.Url.AbsolutePath.TrimStart('/'));
				// applinks.xml gets its icon element turned into this server's icon.png URL; an
				// unknown file, or an empty existing one, gives an empty body and so a 404.
				byte[] body = c.Request.Url.AbsolutePath == "/config.xml" ? System.Text.Encoding.UTF8.GetBytes(config)
					: file.EndsWith("applinks.xml") ? System.Text.Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("<icon>icon<", "<icon>" + root + "icon.png<"))
					: File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
				c.Response.StatusCode = body.Length > 0 ? 200 : 404;
				// Every response, the 404s too, carries the max-age given to the constructor.
				c.Response.AddHeader("Cache-Control", "public, max-age=" + maxAge);
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		}) { IsBackground = true }.Start();
	}

	public string ConfigUrl { get { return root + "config.xml"; } }

	/// <summary>
	/// CrossPromotionTests calls this midway to cut the game off, and the using block calls it
	/// again on exit.
	/// </summary>
	public void Dispose() { listener.Close(); }
}
