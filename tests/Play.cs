// Test helper: starts the game afresh through the host's scenes and drives it with the host's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	static List<(FieldInfo field, object value)> statics;
	public static StringWriter output;

	// Every plain static field of the game, the stand-ins and the host goes back to its value at the first start,
	// so each test starts as a fresh player would. prefs names the PlayerPrefs file, to start again on saved progress.
	public static string Start(string prefs = null)
	{
		if (statics == null)
		{
			var types = new[] { typeof(Engine), typeof(GameManager), typeof(Scenes) }.SelectMany(a => a.Assembly.GetTypes())
				.Where(t => !t.ContainsGenericParameters).ToList();
			foreach (Type t in types.ToArray())
				for (Type b = t.BaseType; b != null; b = b.BaseType)
					if (b.IsGenericType && !b.ContainsGenericParameters && !types.Contains(b))
						types.Add(b);
			statics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, Copy(f.GetValue(null)))).ToList();
		}
		foreach (var (field, value) in statics)
			field.SetValue(null, Copy(value));
		prefs = prefs ?? Path.GetTempFileName();
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		output = new StringWriter();
		Console.SetOut(output);
		Engine.Reset();
		Scenes.Register();
		Engine.Start();
		Engine.Frame();
		return prefs;
	}

	static object Copy(object value)
	{
		return value is Array array ? array.Clone() : value;
	}

	public static void Do(params string[] lines)
	{
		foreach (string line in lines)
			Commands.Do(line);
	}
}
