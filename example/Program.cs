using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene, runs the player loop at 60 frames a second and takes the user's
/// input as typed commands, one a line.
/// </summary>
public class Host
{
	public const float FrameTime = 1f / 60f;

	public readonly App app;

	/// <summary>
	/// Starts an empty world with the scene in it and runs the first second.
	/// </summary>
	public Host()
	{
		PlayerLoop.Reset();
		app = Scene.Build();
		Wait(1f);
	}

	public static void Main()
	{
		var host = new Host();
		string line;
		while(!PlayerLoop.quitting && (line = Console.ReadLine()) != null)
		{
			// As Unity's console does, an exception is logged and the game goes on.
			try
			{
				host.Run(line);
			}
			catch(Exception e)
			{
				Console.WriteLine(e.GetBaseException().Message);
			}
		}
		if(!PlayerLoop.quitting)
		{
			Application.Quit();
		}
	}

	public void Wait(float seconds)
	{
		for(int i = (int)Math.Round(seconds / FrameTime); i > 0 && !PlayerLoop.quitting; i--)
		{
			PlayerLoop.RunFrame(FrameTime);
		}
	}

	public void Run(string line)
	{
		var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if(w.Length == 0)
		{
			return;
		}
		switch(w[0] + "/" + w.Length)
		{
			case "wait/2": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
			case "click/3": Click(w[1], w[2], null); break;
			case "click/4": Click(w[1], w[2], w[3]); break;
			case "back/1": Input.PressKey(KeyCode.Escape); Wait(FrameTime); break;
			case "tap/2": Tap(Tiles()[int.Parse(w[1])]); break;
			case "drag/3": Drag(1, float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)); break;
			case "zoom/2": Drag(2, 0f, float.Parse(w[1], CultureInfo.InvariantCulture)); break;
			case "show/1": Console.Write(Show()); break;
			case "quit/1": Application.Quit(); break;
			default: Console.WriteLine("commands: wait S | click TARGET METHOD [ARG] | back | tap N | drag DX DY | zoom DY | show | quit"); break;
		}
	}

	/// <summary>
	/// What a button does: the public handler METHOD on the screen named TARGET, or on App.
	/// </summary>
	public void Click(string target, string method, string arg)
	{
		Transform screen = null;
		foreach(Transform t in app.m_ScreenParent)
		{
			screen = t.name == target ? t : screen;
		}
		object obj = target == "App" ? (object)app : (screen != null ? screen.GetComponent<UIScreen>() : null);
		var m = obj == null ? null : obj.GetType().GetMethod(method, arg == null ? Type.EmptyTypes : new[] { int.TryParse(arg, out _) ? typeof(int) : typeof(string) });
		if(m == null)
		{
			Console.WriteLine("no handler {0} on {1}", method, target);
			return;
		}
		m.Invoke(obj, arg == null ? null : new object[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
	}

	/// <summary>
	/// The tiles in play (not burnt), in the order that show numbers them.
	/// </summary>
	public List<Tile> Tiles()
	{
		var list = new List<Tile>();
		foreach(var t in app.m_Game.m_GameRoot.GetComponentsInChildren<Tile>())
		{
			if(t.GetComponent<Collider>().enabled)
			{
				list.Add(t);
			}
		}
		return list;
	}

	public Vector2 ScreenPoint(Tile tile)
	{
		var vp = app.m_Game.m_Camera.WorldToViewportPoint(tile.transform.position);
		return new Vector2(vp.x * Screen.width, vp.y * Screen.height);
	}

	/// <summary>
	/// A left click at the tile's screen point: pressed for one frame, released on the next.
	/// </summary>
	public void Tap(Tile tile)
	{
		Input.mousePosition = ScreenPoint(tile);
		Input.SetMouseButton(0, true);
		Wait(FrameTime);
		Input.SetMouseButton(0, false);
		Wait(FrameTime);
	}

	/// <summary>
	/// Holds the button for a frame, moves the mouse by dx, dy, and releases it.
	/// </summary>
	public void Drag(int button, float dx, float dy)
	{
		Input.SetMouseButton(button, true);
		Wait(FrameTime);
		Input.mousePosition += new Vector3(dx, dy, 0f);
		Wait(FrameTime);
		Input.SetMouseButton(button, false);
		Wait(FrameTime);
	}

	/// <summary>
	/// The visible screen: its name, texts, image fills and buttons; in play, the tiles.
	/// </summary>
	public string Show()
	{
		var sb = new StringBuilder();
		foreach(Transform t in app.m_ScreenParent)
		{
			if(t.GetComponent<Animator>().GetBool("Visible"))
			{
				sb.AppendLine("[" + t.name + "]");
				foreach(var text in t.GetComponentsInChildren<Text>())
				{
					sb.AppendLine(text.name + ": " + text.text);
				}
				foreach(var image in t.GetComponentsInChildren<Image>())
				{
					sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} fill {1:0.00}", image.name, image.fillAmount));
				}
				foreach(var button in t.GetComponentsInChildren<Button>())
				{
					sb.AppendLine(button.name + (button.interactable ? " open" : " shut"));
				}
			}
		}
		var tiles = Tiles();
		for(int i = 0; i < tiles.Count; i++)
		{
			var p = ScreenPoint(tiles[i]);
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "tile {0} type {1} at {2:0} {3:0}", i, tiles[i].m_TileIndex, p.x, p.y));
		}
		return sb.ToString();
	}
}
