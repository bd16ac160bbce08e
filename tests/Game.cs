// Test helper: a fresh run of the game from the repo root, with its own prefs file and its output
// captured; WWW requests go through a proxy served on 127.0.0.1 that answers every page.
using System;
using System.IO;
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
	public const string Page = "<span id=\"ref_983582_l\">12,345.67</span>";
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
		Do("wait 1");
	}

	public static GameObject[] Pieces { get { return Player.Named("PuzzlePiece(Clone)"); } }

	/// <summary>Drags piece n onto the screen point of a world position and releases it.</summary>
	public static void DragPiece(int n, Vector3 to)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(to);
		Do("press PuzzlePiece(Clone)#" + n, string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1}", p.x, p.y), "release");
	}

	public static void Place(int n) { DragPiece(n, GameObject.Find("BoardPiece" + n.ToString("000")).transform.position); }
}
