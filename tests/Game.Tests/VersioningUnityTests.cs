/*
 * Serves one template JSON from a local HttpListener and loads it through UnityJSONLoader. It then
 * loads the same path and version again after the server has stopped. The second answer must
 * therefore come from the cache written under caching/3 in the persistent data path.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using com.garrarel.snowstorm.versioning.unity.loaders;
using com.garrarel.snowstorm.versioning.unity.loaders.scripts;
using UnityEngine;
using Xunit;

public class VersioningUnityTests
{
	private const string TemplateJson = "{\"templates\":[{\"id\":\"TCharacter_1\",\"name\":\"Ty Rux\"}]}";

	private static int FreePort()
	{
		// Binding port 0 makes the OS pick a free loopback port, which is read back and released
		// for the server.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	[Fact]
	public void TemplateJsonLoadsOverTheWebThenFromTheCache()
	{
		StandInEngine.Reset();
		// A new temporary directory per run means no earlier cache can answer the first load.
		StandInEngine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "wwwcache-tests-" + Guid.NewGuid().ToString("N"));
		int port = FreePort();
		var server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		// Only one request is answered, and the listener is stopped after the first load.
		Task serveOnce = Task.Run(async () =>
		{
			HttpListenerContext context = await server.GetContextAsync();
			byte[] body = Encoding.UTF8.GetBytes(TemplateJson);
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		});

		var loader = new UnityJSONLoader<JSONLoadingScript>("http://127.0.0.1:" + port + "/", new GameObject("Loader"));
		string first = null;
		loader.Load("templates/TCharacter.json", 3, aJson => first = aJson);
		Assert.True(StandInEngine.RunUntil(() => first != null, 300));
		// This confirms that the first load really reached the server.
		Assert.True(serveOnce.Wait(1000));
		server.Stop();

		string second = null;
		loader.Load("templates/TCharacter.json", 3, aJson => second = aJson);
		Assert.True(StandInEngine.RunUntil(() => second != null, 300));

		Assert.Equal(TemplateJson, first);
		Assert.Equal(TemplateJson, second);
		Assert.True(Directory.Exists(Path.Combine(StandInEngine.PersistentDataPath, "caching", "3")));
		Assert.Empty(StandInEngine.Errors);
	}
}
