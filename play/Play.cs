// The start: opens the boot scene (DATABASE and LoadPrefs, which opens the main menu) or, with
// "editor" (and a map number N), the battle scene as the map editor; then reads commands from
// standard input, one a line, and prints what the screen shows after each:
//   tap NAME | tap NAME K (the K-th so named) | tap ROW COL | tap right ROW COL | key K |
//   wait SECONDS | set FIELD VALUE | show | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Play
{
	// Game time run after a tap or a key, for the game to answer it.
	public static float settle = 1f;

	public static void Main(string[] args)
	{
		bool editorMode = args.Length > 0 && args[0] == "editor";
		Boot(editorMode, editorMode && args.Length > 1 ? int.Parse(args[1]) : -1);
		Console.WriteLine(Show());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			if (line.Trim() == string.Empty) continue;
			Console.WriteLine(Command(line));
		}
	}

	// Opens the boot scene (or the editor on map `level`, -1 for an empty grid) and runs until its
	// first scene stands.
	public static void Boot(bool editorMode = false, int level = -1)
	{
		editor = editorMode;
		if (data.ValueKind == System.Text.Json.JsonValueKind.Undefined) LoadData();
		RegisterScenes();
		SceneManager.LoadScene(editor ? "editor" : "boot");
		Engine.Frame();
		if (editor)
		{
			Database DB = GameObject.Find("DATABASE").GetComponent<Database>();
			DB.levelToLoad = level;
			SceneManager.LoadScene("main");
			Engine.Frame();
		}
		else
		{
			// LoadPrefs opens the main menu after its short wait.
			for (int i = 0; i < 300 && SceneManager.GetActiveScene().name == "boot"; i++) Engine.Frame();
			Engine.Frame();
		}
	}

	// Runs one command and returns the screen (or why the command named nothing).
	public static string Command(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string note = null;
		switch (w.Length > 0 ? w[0] : "")
		{
			case "tap":
				// "tap right ROW COL": with the right mouse button (the editor removes a doodad with it).
				int right = w.Length == 4 && w[1] == "right" ? 1 : 0;
				if (w.Length == 3 + right && int.TryParse(w[1 + right], out int row) && int.TryParse(w[2 + right], out int col))
				{
					Tile tile = TileAt(row, col);
					if (tile) note = Tap(tile.gameObject, right);
					else note = "no tile at " + row + " " + col;
				}
				else if (w.Length == 2 || w.Length == 3 && int.TryParse(w[2], out _))
				{
					// Of several objects so named (map nodes, say), the K-th: tap NAME K.
					string name = w[1];
					int k = w.Length == 3 ? int.Parse(w[2]) : 1;
					GameObject go = Engine.Objects.Where(g => (g.name == name || g.name == name + "(Clone)") && g.activeInHierarchy)
						.OrderBy(g => g.GetComponent<Collider>() ? 0 : 1).Skip(k - 1).FirstOrDefault();
					if (go) note = Tap(go);
					else note = "nothing named " + name + (k > 1 ? " " + k : "");
				}
				else note = "tap NAME, tap NAME K, tap ROW COL or tap right ROW COL";
				break;
			case "key":
				if (w.Length == 2)
				{
					Input.PressKey(w[1]);
					Engine.Run(settle);
				}
				else note = "key K";
				break;
			case "wait":
				if (w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Engine.Run(seconds);
				else note = "wait SECONDS";
				break;
			case "set":
				note = w.Length == 3 ? Set(w[1], w[2]) : "set FIELD VALUE";
				break;
			case "show":
				break;
			default:
				note = "commands: tap NAME, tap NAME K, tap ROW COL, tap right ROW COL, key K, wait SECONDS, set FIELD VALUE, show, quit";
				break;
		}
		return note == null ? Show() : note + "\n" + Show();
	}

	static MotherBrain Brain()
	{
		GameObject go = GameObject.Find("MOTHERBRAIN");
		return go ? go.GetComponent<MotherBrain>() : null;
	}

	static Tile TileAt(int row, int col)
	{
		MotherBrain brain = Brain();
		if (!brain || brain.grid == null || row < 0 || row >= brain.grid.row.Length || col < 0 || col >= brain.grid.row[row].column.Length) return null;
		return brain.grid.row[row].column[col];
	}

	// Touches the object's collider centre as the camera shows it once the camera has come to rest
	// (or clicks it with another mouse button).
	static string Tap(GameObject go, int button = 0)
	{
		if (!Camera.main) return "no camera in this scene";
		for (int i = 0; i < 90 && Moving(); i++) Engine.Frame();
		Collider c = go.GetComponent<Collider>();
		Vector3 centre = c ? c.bounds.center : go.transform.position;
		Vector3 screen = Camera.main.WorldToScreenPoint(centre);
		if (button == 0) Input.Touch(new Vector2(screen.x, screen.y));
		else Input.Click(button, new Vector2(screen.x, screen.y));
		Engine.Run(settle);
		return null;
	}

	static bool Moving()
	{
		Camera cam = Camera.main;
		if (!cam) return false;
		Vector3 p = cam.transform.position;
		float size = cam.orthographicSize;
		Engine.Frame();
		return !cam || (cam.transform.position - p).magnitude > 1e-3f || Math.Abs(cam.orthographicSize - size) > 1e-3f;
	}

	// Sets a public field of MOTHERBRAIN as the inspector does; enums by name.
	static string Set(string field, string value)
	{
		MotherBrain brain = Brain();
		if (!brain) return "no MOTHERBRAIN in this scene";
		FieldInfo f = typeof(MotherBrain).GetField(field, BindingFlags.Instance | BindingFlags.Public);
		if (f == null) return "MOTHERBRAIN has no field " + field;
		try
		{
			object v = f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value, true) : System.Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture);
			f.SetValue(brain, v);
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
		{
			return "not a value of " + field + ": " + value;
		}
		Engine.Frame();
		return null;
	}

	// What the screen shows: the scene, the shown texts and, in battle, the board and the factions.
	public static string Show()
	{
		var s = new StringBuilder();
		s.Append("scene ").Append(SceneManager.GetActiveScene().name).Append('\n');
		var shown = new HashSet<(Transform, string)>();
		Camera cam = Camera.main;
		foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy))
		{
			TextMesh t = g.GetComponent<TextMesh>();
			Renderer r = g.GetComponent<Renderer>();
			if (!t || r && !r.enabled || string.IsNullOrEmpty(t.text)) continue;
			// Only what the camera sees: a hidden screen is moved out of its view or scaled to nothing.
			Vector3 v = cam ? cam.WorldToViewportPoint(g.transform.position) : default;
			if (g.transform.lossyScale == Vector3.zero || cam && (v.x < 0 || v.x > 1 || v.y < 0 || v.y > 1 || v.z < cam.nearClipPlane || v.z > cam.farClipPlane)) continue;
			// A text's shadow copy (the same text beside it) is shown once.
			Transform parent = g.transform.parent;
			if (!shown.Add((parent, t.text)) && g.name.EndsWith("hadow")) continue;
			string name = parent && parent.parent ? parent.name + "/" + g.name : g.name;
			s.Append(name).Append(": ").Append(t.text.Replace("\n", " ")).Append('\n');
		}
		MotherBrain brain = Brain();
		if (brain && brain.grid != null)
		{
			for (int r = brain.grid.row.Length - 1; r >= 0; r--)
			{
				var cells = new List<string>();
				foreach (Tile tile in brain.grid.row[r].column)
				{
					if (!tile) { cells.Add("-"); continue; }
					string cell = tile.terrain.ToString();
					if (tile.unit) cell += " " + tile.unit.unitType + tile.unit.faction + (tile.unit.health != 100 ? "(" + tile.unit.health + ")" : "");
					if (tile.building) cell += " " + tile.building.buildingType + tile.building.faction + (tile.building.health != 100 ? "(" + tile.building.health + ")" : "");
					cells.Add(cell);
				}
				s.Append(r.ToString().PadLeft(2)).Append(": ").Append(string.Join(" | ", cells)).Append('\n');
			}
			s.Append("money ").Append(string.Join(" ", brain.money)).Append('\n');
			s.Append("round ").Append(brain.currentRound).Append(" faction ").Append(brain.activeFaction).Append(brain.day ? " day" : " night").Append('\n');
			if (brain.editorMode) s.Append("editorMap: ").Append(brain.DB.editorMap).Append('\n');
		}
		return s.ToString();
	}
}
