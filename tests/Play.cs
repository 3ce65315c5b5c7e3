// Runs the game from host/'s start on typed commands and keeps what it printed.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
	readonly StringWriter output = new StringWriter();

	protected Play()
	{
		PlayerLoop.Out = output;
		PlayerPrefs.DeleteAll();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("circus").FullName;
		Random.seed = 1;
	}

	/// <summary>Boots into the menu (or another scene) and runs the commands; returns what was printed since.</summary>
	protected string Start(string scene, params string[] commands)
	{
		return Do(() =>
		{
			Random.seed = 1;
			Host.Boot();
			if (scene != "mainmenu") PlayerLoop.LoadScene(scene);
			PlayerLoop.Step();
		}, commands);
	}

	protected string Do(params string[] commands) { return Do(null, commands); }

	string Do(System.Action first, string[] commands)
	{
		int from = output.ToString().Length;
		if (first != null) first();
		foreach (string c in commands) Host.Execute(c);
		string printed = output.ToString().Substring(from);
		Assert.True(PlayerLoop.ExceptionCount == 0, output.ToString());
		return printed;
	}

	/// <summary>The three guests of the ticket booth, each paying and walking in.</summary>
	protected static readonly string[] Booth = {
		"wait 2", "tap mc_coin_pile", "wait 2", "tap mc_ticket", "wait 2",
		"wait 2", "tap mc_coin_pile", "wait 2", "tap mc_ticket", "wait 2",
		"wait 2", "tap mc_coin_pile", "wait 2", "tap mc_ticket", "wait 4" };

	/// <summary>An actor from the slide, then one of its acts.</summary>
	protected static string[] Act(string actorButton, string actButton)
	{
		return new[] { "tap selectGui/" + actorButton, "wait 1", "tap " + actButton };
	}

	/// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
	protected static void Until(System.Func<bool> condition, float seconds = 60)
	{
		for (int i = 0; i < seconds * 60 && !condition(); i++) PlayerLoop.Step();
		Assert.True(condition());
	}

	protected static string State(MainGame game) { return Field<object>(game, "gameState").ToString(); }

	protected static T Field<T>(object o, string name)
	{
		for (System.Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(o);
		}
		throw new System.ArgumentException(name);
	}

	protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
}
