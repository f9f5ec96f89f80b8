/*
 * Start points the engine's log and text callbacks at Say and then builds the scene from a seed,
 * so it has to run before any command. Say keeps each line in Lines and prints it stamped with the
 * game time. Run reads one command word and turns the rest into frames, key or mouse presses and
 * releases, a pointer move, a level skip or a Describe report of one object's transform,
 * renderers, mesh, animator, text and simple script fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

// The Unity player's part: builds the scene, plays it frame by frame from commands and prints, with the game
// time, each UI message and conversation line as its text is set, and each Debug.Log line.
public static class Host
{
	/// <summary>
	/// Each line Say has printed, without the time stamp and with its line breaks kept; emptied by
	/// Start.
	/// </summary>
	public static readonly List<string> Lines = new List<string>();
	public static Action<string> Print = Console.WriteLine;

	public static void Start(int seed)
	{
		Lines.Clear();
		// The hooks are set before Scene.Build, so any log or text set while the scene is built is
		// printed too.
		Engine.Output = Say;
		Engine.TextSet = text =>
		{
			if (text.name == "MessageField") Say("message: " + text.text);
			else if (text.name.StartsWith("conversationField")) Say("conversation: " + text.text);
		};
		Scene.Build(seed);
	}

	static void Say(string line)
	{
		Lines.Add(line);
		// After 90 frames of 1/60 s the stamp reads [1.50]. Line breaks become spaces, so each
		// message takes one printed line.
		Print("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] " + line.Replace("\n", " "));
	}

	public static void Run(string command)
	{
		// The command is split at the first space only, so "mouse 512 384" gives "mouse" and "512
		// 384".
		string[] words = command.Trim().Split(' ', 2);
		string argument = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "wait":
				// A count of 0 or less runs no frame, and a count that is not a number throws out
				// of Run.
				for (int i = int.Parse(argument); i > 0; i--) Engine.Frame();
				break;
			case "press": Engine.Press(argument); break;
			case "release": Engine.Release(argument); break;
			// Buttons are held under names such as "mouse 0", the form the Input mouse methods
			// look up.
			case "mousedown": Engine.Press("mouse " + argument); break;
			case "mouseup": Engine.Release("mouse " + argument); break;
			case "mouse":
				string[] xy = argument.Split(' ');
				Engine.MoveMouse(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				break;
			case "skip":
				// an error in the script is printed as the engine prints one, and the run goes on
				try { ((GameController)GameObject.Find("GameController").GetComponent(typeof(GameController))).SkipToLevel(int.Parse(argument)); }
				catch (Exception e) { Say("Error in GameController.SkipToLevel: " + e); }
				break;
			case "show": Say(Describe(argument)); break;
			default: Say("unknown command: " + command); break;
		}
	}

	// A name, or a path A/B/C: the first active object named A, then its children by name
	static string Describe(string name)
	{
		string[] path = name.Split('/');
		GameObject go = GameObject.Find(path[0]);
		for (int i = 1; i < path.Length && go != null; i++)
		{
			Transform child = go.transform.Find(path[i]);
			go = child == null ? null : child.gameObject;
		}
		if (go == null) return name + ": not in the scene or not active";
		string line = name + " at " + go.transform.position + (go.transform.parent == null ? "" : " in " + go.transform.parent.name);
		foreach (Renderer renderer in go.GetComponents(typeof(Renderer)))
		{
			SpriteRenderer sprite = renderer as SpriteRenderer;
			// A sprite reports its own colour, and any other renderer reports its material's
			// colour.
			Color color = sprite != null ? sprite.color : renderer.material.color;
			line += ", " + (sprite == null ? "renderer" : "sprite " + (sprite.sprite == null ? "none" : sprite.sprite.name)) + (renderer.enabled ? " shown" : " hidden")
				+ " order " + renderer.sortingOrder + " colour " + color.r + " " + color.g + " " + color.b + " " + color.a;
		}
		MeshFilter mesh = go.GetComponent<MeshFilter>();
		if (mesh != null) line += ", mesh of " + mesh.mesh.vertices.Length + " vertices";
		Animator animator = go.GetComponent<Animator>();
		if (animator != null) line += ", state '" + animator.state + "'";
		TextMesh text = go.GetComponent<TextMesh>();
		if (text != null) line += ", text '" + text.text + "'";
		foreach (Component script in go.GetComponents(typeof(MonoBehaviour)))
		{
			line += "; " + script.GetType().Name + ":";
			// Only public fields of primitive or string type are listed, as name=value; other
			// fields are left out.
			foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (field.FieldType.IsPrimitive || field.FieldType == typeof(string)) line += " " + field.Name + "=" + field.GetValue(script);
		}
		return line;
	}
}
