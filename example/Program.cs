// Does the Unity Editor's part, through the stand-in in stubs/, as a user would: imports a character,
// opens the Humanoid Editor from its menu item and edits the character in the window.
using System;
using System.Collections.Generic;
using System.IO;
using HumanoidEditor;
using StandIn;
using UnityEditor;
using UnityEngine;

/// <summary>
/// The steps print each pass's window and the bones that moved, so the console reads as a
/// transcript of one editing session.
/// </summary>
static class Program
{
	/// <summary>
	/// The last printed pose of each bone, keyed by its Transform. It is shared by both characters,
	/// so each bone is compared only with its own earlier state.
	/// </summary>
	static Dictionary<Transform, string> pose = new Dictionary<Transform, string>();

	// The bones of the character whose position or scale changed since the last call.
	static void PrintChanges(GameObject character)
	{
		// A bone seen for the first time is only recorded and not printed, so the first call for a
		// character sets its baseline. The texts use Vector3.ToString with three decimals, so a
		// move smaller than that rounding prints nothing.
		foreach (var bone in character.GetComponentsInChildren<Transform>()) {
			var now = $"position {bone.localPosition} scale {bone.localScale}";
			if (pose.TryGetValue(bone, out var before) && before != now)
				Console.WriteLine($"  changed: {bone.name} {now}");
			pose[bone] = now;
		}
	}

	/// <summary>
	/// One message goes to every open window. Only an OnGUI pass spends the input given with
	/// Host.Set and fills Host.Drawn, so only that pass prints the window. An OnInspectorUpdate
	/// tick prints just the bones it moved.
	/// </summary>
	static void Step(GameObject character, string title, string message = "OnGUI")
	{
		Console.WriteLine($"== {title}");
		Host.Send(message);
		if (message == "OnGUI")
			Console.WriteLine(Host.Window());
		PrintChanges(character);
	}

	static void Main()
	{
		Host.AssetFolder = "src";
		var hero = Host.ImportHumanoid("Hero");
		// Connecting hero to Assets/Hero.prefab makes PrefabUtility report it as a prefab
		// instance, and FindPrefabRoot gives hero for any of its bones.
		PrefabUtility.ReplacePrefab(hero, PrefabUtility.CreateEmptyPrefab("Assets/Hero.prefab"), ReplacePrefabOptions.ConnectToPrefab);
		PrintChanges(hero);

		Host.RunMenuItem("Telrorex/Humanoid Editor");
		Step(hero, "Menu Telrorex/Humanoid Editor");
		// Host.Set matches by label prefix, so "Prefab -------->" reaches the field whose label
		// starts with it.
		Host.Set("Prefab -------->", Host.Find(hero, "LeftHand").gameObject);
		Step(hero, "Drop the bone LeftHand into the prefab field");
		Host.Click("Y UP");
		Step(hero, "Click Y UP");
		// "Height" alone would also match "Height offset". The "(" keeps it to the height slider.
		Host.Set("Height (", 1.1f);
		Host.Set("Head size", 1.3f);
		Host.Set("Eyes size", 1.2f);
		Host.Set("Arm size", 0.9f);
		Host.Set("Legs length", 1.2f);
		Host.Set("Feet size", 0.8f);
		Step(hero, "Move the attribute sliders");
		Host.Set("Breast joint Left", Host.Find(hero, "Breast_L"));
		Host.Set("Breast joint Right", Host.Find(hero, "Breast_R"));
		// EditorGUI.Slider clamps this value to the slider's range.
		Host.Set("Custom size Y", 1.5f);
		Host.Set("Shift Y", 0.05f);
		Step(hero, "Assign the breast joints, move their size and shift");
		Host.Set("Custom joint 3", Host.Find(hero, "Tail"));
		Host.Set("Custom Z", 1.8f);
		Step(hero, "Assign custom joint 3 and scale it");
		Host.Set("Skinned mesh:", Host.Find(hero, "Armature").gameObject);
		Step(hero, "Drop Armature, which has no skinned mesh, into the first skinned mesh field");
		// A pass with no input shows how the window looks after refusing Armature.
		Step(hero, "Repaint");
		Host.Set("Skinned mesh:", Host.Find(hero, "Body").gameObject);
		Step(hero, "Drop Body into the first skinned mesh field");
		Host.Set("Smile", 40f);
		Step(hero, "Move the blend shape Smile");
		// Bones move on this tick, as the window tests show for the slider values.
		Step(hero, "Inspector update", "OnInspectorUpdate");
		Host.Set("Save preset as", "HeroTall");
		// This is set before the click, so DisplayDialog answers OK.
		Host.DialogAnswer = true;
		Host.Click("SAVE POSE");
		Step(hero, "Name the preset HeroTall, click SAVE POSE and answer OK");
		Host.Click("RESET VALUES");
		Step(hero, "Click RESET VALUES");
		Step(hero, "Inspector update", "OnInspectorUpdate");
		Host.Click("SELECT NEW CHARACTER");
		Step(hero, "Click SELECT NEW CHARACTER");
		Host.Set("Prefab -------->", hero);
		Host.Click("Z UP");
		Step(hero, "Drop Hero into the prefab field and click Z UP");
		Host.Click("EXIT");
		Step(hero, "Click EXIT");
		// Close removes the window from Host.Windows, so after EXIT this prints 0.
		Console.WriteLine($"Open windows: {Host.Windows.Count}");
		// With AssetFolder "src", the preset name HeroTall becomes src/HeroTall.prefab.
		var saved = Path.Combine(Host.AssetFolder, "HeroTall.prefab");
		Console.WriteLine($"Saved prefab: {saved}, {(File.Exists(saved) ? "written" : "missing")}");

		Console.WriteLine("== A script edits the character Runner through HumanoidEditorRuntime");
		var runner = Host.ImportHumanoid("Runner");
		PrintChanges(runner);
		HumanoidEditorRuntime.TestLog();
		// Orientation 2 scales on the same axis as Y UP, as Along(orientation - 1, …) in the
		// runtime tests shows.
		HumanoidEditorRuntime.SetCharacter(runner, 2);
		HumanoidEditorRuntime.SetHeight(0.9f);
		HumanoidEditorRuntime.SetHeadSize(1.2f);
		HumanoidEditorRuntime.SetThighsSize(1.3f);
		HumanoidEditorRuntime.SetLegsLength(0.8f);
		HumanoidEditorRuntime.SetFeetSize(1.1f);
		// The paired joints come before SetBreastScale, which otherwise only logs "Missing paired
		// joints".
		HumanoidEditorRuntime.SetPairedJoints(Host.Find(runner, "Breast_L").gameObject, Host.Find(runner, "Breast_R").gameObject);
		HumanoidEditorRuntime.SetBreastScale(1.4f);
		HumanoidEditorRuntime.SetCustom1Joint(Host.Find(runner, "Tail").gameObject);
		HumanoidEditorRuntime.SetCustom1Scale(2f);
		PrintChanges(runner);
	}
}
