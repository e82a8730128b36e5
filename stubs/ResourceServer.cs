// Stand-in for the game's resource server (the host that serves update files, asset bundle zips
// and bundles): a plain static file server on 127.0.0.1 over one folder. A GET or POST of /a/b
// answers the bytes of folder/a/b, or 404 when there is no such file. Requests lists the paths
// asked for, in order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public sealed class ResourceServer : IDisposable
{
	readonly HttpListener m_Listener = new HttpListener();
	readonly string m_Folder;

	/// <summary>The server's address, ending in "/".</summary>
	public string Url { get; }
	public readonly List<string> Requests = new List<string>();

	public ResourceServer(string folder)
	{
		m_Folder = folder;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		m_Listener.Prefixes.Add(Url);
		m_Listener.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (m_Listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = await m_Listener.GetContextAsync(); }
			catch (Exception) { return; }
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
			lock (Requests) Requests.Add(path);
			string file = Path.Combine(m_Folder, path.TrimStart('/'));
			if (File.Exists(file))
			{
				byte[] data = File.ReadAllBytes(file);
				ctx.Response.ContentLength64 = data.Length;
				ctx.Response.OutputStream.Write(data, 0, data.Length);
			}
			else
			{
				ctx.Response.StatusCode = 404;
			}
			ctx.Response.Close();
		}
	}

	public void Dispose()
	{
		m_Listener.Close();
	}
}
