// Test helper: a fresh run of the game from the repo root, with its own prefs file and its output
// captured; WWW requests go through a proxy served on 127.0.0.1 that answers every page.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	public static readonly string Root = FindRoot();
	public static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "jigsaw-tests-" + Environment.ProcessId + ".txt");
	public static string Page = "<span id=\"ref_983582_l\">12,345.67</span>";
	static StringWriter log = new StringWriter();

	static Game()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", PrefsFile);
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		new Thread(() =>
		{
			while (true)
				using (TcpClient c = server.AcceptTcpClient())
				{
					NetworkStream s = c.GetStream();
					new StreamReader(s).ReadLine();
					byte[] body = Encoding.ASCII.GetBytes(Page);
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					s.Write(head, 0, head.Length);
					s.Write(body, 0, body.Length);
				}
		}) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
	}

	static string FindRoot()
	{
		string d = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(d, "images.bin"))) d = Path.GetDirectoryName(d);
		return d;
	}

	/// <summary>A new start of the game; keepSave keeps the prefs file of the run before.</summary>
	public static void Boot(bool keepSave = false)
	{
		Directory.SetCurrentDirectory(Root);
		if (!keepSave) File.Delete(PrefsFile);
		log = new StringWriter();
		Console.SetOut(log);
		Console.SetError(log);
		Host.Boot();
	}

	public static string Log { get { return log.ToString(); } }
	public static string Scene { get { return Application.loadedLevelName; } }
	public static LoadToBlack Ltb { get { return GameObject.Find("LoadToBlack").GetComponent<LoadToBlack>(); } }
	public static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>Runs typed commands; the log then holds only what they printed.</summary>
	public static void Do(params string[] lines)
	{
		log.GetStringBuilder().Clear();
		foreach (string line in lines) Host.Do(line);
	}

	public static void SoundOn() { PlayerPrefs.SetInt("Sound", 1); PlayerPrefs.SetFloat("SoundVol", 1); }

	/// <summary>Sound on, both link URLs set, and a 2x2 puzzle of that theme chosen, with or without a save.</summary>
	public static void Chosen(string theme, string image, bool save)
	{
		SoundOn();
		PlayerPrefs.SetString("StoryURL", "http://story.example/");
		PlayerPrefs.SetString("QuatezoURL", "http://second.example/");
		PlayerPrefs.SetString("Selector", theme);
		PlayerPrefs.SetInt("SetPuzzleSizeX", 2);
		PlayerPrefs.SetInt("SetPuzzleSizeY", 2);
		PlayerPrefs.SetString("CurrentImage", image);
		if (save) PlayerPrefs.SetString("HasSave", image);
	}

	/// <summary>Boots straight into a puzzle of that size.</summary>
	public static void Puzzle(int size, string puzzle = "AsiF1")
	{
		Boot();
		PlayerPrefs.SetInt("SetPuzzleSizeX", size);
		PlayerPrefs.SetInt("SetPuzzleSizeY", size);
		PlayerPrefs.SetString("CurrentImage", puzzle);
		PlayerPrefs.SetString("Level", puzzle);
		SoundOn();
		Application.LoadLevel("New MainPuzzle");
		Do("wait 2");
	}

	public static GameObject[] Pieces { get { return Player.Named("PuzzlePiece(Clone)"); } }

	/// <summary>Drags piece n onto the screen point of a world position and releases it.</summary>
	public static void DragPiece(int n, Vector3 to)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(to);
		Do("press PuzzlePiece(Clone)#" + n, string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1}", p.x, p.y), "release");
	}

	public static void Place(int n) { DragPiece(n, GameObject.Find("BoardPiece" + n.ToString("000")).transform.position); }

	/// <summary>Writes a white RGBA PNG whose alpha at (x, y) (row 0 at the bottom) is given.</summary>
	public static void Png(string path, int w, int h, Func<int, int, float> alpha)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		MemoryStream raw = new MemoryStream(), z = new MemoryStream();
		for (int y = h - 1; y >= 0; y--)
		{
			raw.WriteByte(0);
			for (int x = 0; x < w; x++) raw.Write(new byte[] { 255, 255, 255, (byte)Math.Round(alpha(x, y) * 255) }, 0, 4);
		}
		using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
		Action<string, byte[]> chunk = (type, data) =>
		{
			byte[] t = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xffffffff;
			foreach (byte b in t)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xedb88320 & (uint)-(int)(crc & 1));
			}
			png.Write(Be((uint)data.Length), 0, 4);
			png.Write(t, 0, t.Length);
			png.Write(Be(~crc), 0, 4);
		};
		chunk("IHDR", Be((uint)w).Concat(Be((uint)h)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
		chunk("IDAT", z.ToArray());
		chunk("IEND", new byte[0]);
		File.WriteAllBytes(path, png.ToArray());
	}

	static byte[] Be(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

	/// <summary>A new empty working directory for the game (the repo root is set back by Boot).</summary>
	public static string TempDir()
	{
		string d = Path.Combine(Path.GetTempPath(), "jigsaw-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(d);
		return d;
	}
}
