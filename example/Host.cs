// The host: registers the scene builders, runs the player loop and turns typed commands into
// mouse and key input (see README.md for the commands).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static partial class Host
{
	const int DragSteps = 5;

	/// <summary>A new run: the scene builders registered and Splash built.</summary>
	public static void Boot()
	{
		Player.Reset();
		Register();
		Player.Start("Splash");
	}

	/// <summary>Quits the application as closing its window does, and lets the quit finish.</summary>
	public static void End()
	{
		if (!Player.ended) Application.Quit();
		for (int i = 0; i < 10 && !Player.ended; i++) Player.Frame();
	}

	public static void Do(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		string rest = string.Join(" ", w.Skip(1));
		switch (w[0])
		{
			case "click":
			case "press":
				Mouse(Point(rest), false);
				Mouse(Point(rest), true);
				if (w[0] == "click") Mouse(Input.mousePosition, false);
				break;
			case "drag":
				Vector3 from = Input.mousePosition, to = Point(rest);
				for (int i = 1; i <= DragSteps; i++) Mouse(Vector3.Lerp(from, to, (float)i / DragSteps), true);
				break;
			case "release":
				Mouse(rest.Length > 0 ? Point(rest) : Input.mousePosition, false);
				break;
			case "key":
				Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
				Player.Frame();
				Input.SetKey(KeyCode.None);
				Player.Frame();
				break;
			case "wheel":
				Input.Scroll(float.Parse(rest, CultureInfo.InvariantCulture));
				Player.Frame();
				break;
			case "fullscreen":
				Screen.fullScreen = !Screen.fullScreen;
				Player.Frame();
				break;
			case "wait":
				Player.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			default:
				Debug.LogError("Unknown command: " + line);
				break;
		}
	}

	static void Mouse(Vector3 position, bool held)
	{
		Input.SetMouse(position, held);
		Player.Frame();
	}

	/// <summary>"x y" in screen pixels, or an object's name with an optional #n (n-th of that name in creation order).</summary>
	public static Vector3 Point(string target)
	{
		string[] xy = target.Split(' ');
		float x, y;
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			return new Vector3(x, y, 0);
		int n = 0, hash = target.LastIndexOf('#');
		if (hash > 0 && int.TryParse(target.Substring(hash + 1), out n)) target = target.Substring(0, hash);
		GameObject go = Player.Named(target).Skip(n).FirstOrDefault();
		if (go == null)
		{
			Debug.LogError("No object named " + target);
			return Input.mousePosition;
		}
		GUITexture gui = go.GetComponent<GUITexture>();
		if (gui != null && go.GetComponent<Collider>() == null)
			return new Vector3(gui.transform.position.x * Screen.width, gui.transform.position.y * Screen.height, 0);
		BoxCollider box = go.GetComponent<BoxCollider>();
		Vector3 world = box != null ? go.transform.position + Vector3.Scale(go.transform.lossyScale, box.center) : go.transform.position;
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return new Vector3(p.x, p.y, 0);
	}
}
