// A stand-in for the Unity Editor: the host's part. It imports a humanoid character into the scene, runs
// a menu item by its path, sends the open windows their messages by name, and gives the user's input
// (a slider value, a text, an object dropped into a field, a button click) to the next OnGUI pass,
// whose drawn controls it records so that the window can be printed as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEditor;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public record Control(string Kind, string Label, object Value, bool Disabled);

	public static class Host
	{
		const BindingFlags AnyMethod = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		record UserInput(string Label, int Index, object Value);
		static readonly List<UserInput> inputs = new List<UserInput>();

		// The folder that "Assets/" stands for.
		public static string AssetFolder = "Assets";
		// The user's answer to the next dialogs: OK when true, Cancel when false.
		public static bool DialogAnswer;
		public static readonly List<EditorWindow> Windows = new List<EditorWindow>();
		// What the last OnGUI pass drew, in order.
		public static readonly List<Control> Drawn = new List<Control>();
		internal static readonly Stack<bool> Disabled = new Stack<bool>();

		internal static string AssetFile(string assetPath) => Path.Combine(AssetFolder, assetPath.Substring("Assets/".Length));

		// The user's input for the control, in the next OnGUI pass, whose label starts with this text;
		// index counts the controls of that label drawn before it in the pass.
		public static void Set(string label, object value, int index = 0) { inputs.Add(new UserInput(label, index, value)); }
		public static void Click(string label, int index = 0) { Set(label, true, index); }

		internal static bool Input(string label, out object value)
		{
			var input = inputs.FirstOrDefault(i => label.StartsWith(i.Label) && Drawn.Count(c => c.Kind != "Label" && c.Label.StartsWith(i.Label)) == i.Index);
			value = input?.Value;
			// A control in a disabled group takes no input.
			return input != null && !Disabled.Contains(true) && inputs.Remove(input);
		}

		internal static T Draw<T>(string kind, string label, T value)
		{
			Drawn.Add(new Control(kind, label, value, Disabled.Contains(true)));
			return value;
		}

		// Runs the [MenuItem] method with this path from the project's editor assembly, as the editor does.
		public static void RunMenuItem(string path)
		{
			var item = Assembly.Load("Assembly-CSharp-Editor").GetTypes().SelectMany(t => t.GetMethods(AnyMethod))
				.First(m => m.GetCustomAttribute<MenuItemAttribute>()?.menuItem == path);
			Invoke(item, null);
		}

		// Sends every open window the message: "OnGUI" for a repaint, "OnInspectorUpdate" for an
		// inspector tick, "OnLevelWasLoaded" when a scene loads. The input given for a pass is spent by it.
		public static void Send(string message)
		{
			if (message == "OnGUI") {
				Drawn.Clear();
				Disabled.Clear();
			}
			foreach (var window in Windows.ToArray())
				Call(window, message);
			if (message == "OnGUI")
				inputs.Clear();
		}

		internal static void Call(object target, string message)
		{
			var method = target.GetType().GetMethod(message, AnyMethod);
			if (method != null)
				Invoke(method, target);
		}

		static void Invoke(MethodInfo method, object target)
		{
			try {
				method.Invoke(target, null);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		// The window as the last OnGUI pass drew it, a control a line.
		public static string Window() => string.Join(Environment.NewLine, Drawn.Select(c =>
			"  " + (c.Kind == "Label" ? c.Label : c.Kind == "Button" ? $"[{c.Label}]" : $"{c.Label} = {Show(c.Value)}")
			+ (c.Disabled ? "  (disabled)" : "")));

		static string Show(object value) => value is Object o ? o.name : value is float f ? f.ToString("0.###", CultureInfo.InvariantCulture) : value?.ToString() ?? "None";

		// The user deletes the object, and all under it, from the scene.
		public static void Delete(GameObject gameObject)
		{
			foreach (var t in gameObject.GetComponentsInChildren<Transform>())
				t.gameObject.destroyed = true;
		}

		public static Transform Find(GameObject model, string name) => model.GetComponentsInChildren<Transform>().First(t => t.name == name);

		// Imports a humanoid character into the scene, as the editor does with a model file: a root with
		// an Animator that maps the humanoid bones, an armature, and a "Body" with two blend shapes.
		// Without shoulders, the rig has clavicles that the Animator leaves unmapped.
		public static GameObject ImportHumanoid(string name, bool face = true, string hipsName = "Hips", bool armature = true, bool shoulders = true)
		{
			var model = new GameObject(name);
			var animator = model.AddComponent<Animator>();
			Transform Bone(Transform parent, string bone, float x, float y)
			{
				var t = new GameObject(bone).transform;
				t.parent = parent;
				t.localPosition = new Vector3(x, y, 0);
				if (Enum.TryParse(bone, out HumanBodyBones mapped))
					animator.bones[mapped] = t;
				return t;
			}
			var hips = Bone(armature ? Bone(model.transform, "Armature", 0, 0) : model.transform, hipsName, 0, 1);
			animator.bones[HumanBodyBones.Hips] = hips;
			var spine = Bone(hips, "Spine", 0, 0.1f);
			var head = Bone(spine, "Head", 0, 0.5f);
			if (face) {
				Bone(head, "Jaw", 0, -0.05f);
				Bone(head, "LeftEye", 0.03f, 0.07f);
				Bone(head, "RightEye", -0.03f, 0.07f);
			}
			string shoulder = shoulders ? "Shoulder" : "Clavicle";
			Bone(Bone(spine, "Left" + shoulder, 0.15f, 0.4f), "LeftHand", 0.5f, 0);
			Bone(Bone(spine, "Right" + shoulder, -0.15f, 0.4f), "RightHand", -0.5f, 0);
			Bone(spine, "Breast_L", 0.1f, 0.3f);
			Bone(spine, "Breast_R", -0.1f, 0.3f);
			Bone(hips, "Tail", 0, -0.1f);
			Bone(Bone(hips, "LeftUpperLeg", 0.1f, -0.05f), "LeftFoot", 0, -0.9f);
			Bone(Bone(hips, "RightUpperLeg", -0.1f, -0.05f), "RightFoot", 0, -0.9f);
			Bone(model.transform, "Body", 0, 0).gameObject.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh("Smile", "Blink");
			return model;
		}
	}
}
