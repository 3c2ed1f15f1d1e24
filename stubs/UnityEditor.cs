// A stand-in for the Unity Editor: the UnityEditor members that this project calls. Assets live in the
// folder Host.AssetFolder; a prefab is written there as text, and the IMGUI controls record what each
// OnGUI pass draws and take the user's input that the host gave for it (see Host).
using System;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Text;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MenuItemAttribute : Attribute
	{
		public string menuItem;
		public MenuItemAttribute(string itemName) { menuItem = itemName; }
	}

	public class EditorWindow : Object
	{
		public Rect position;

		// Gives the open window of this type, or opens a new one and sends it Awake.
		public static EditorWindow GetWindow(Type t)
		{
			var window = Host.Windows.FirstOrDefault(t.IsInstanceOfType);
			if (window == null) {
				window = (EditorWindow)Activator.CreateInstance(t);
				Host.Windows.Add(window);
				Host.Call(window, "Awake");
			}
			return window;
		}

		// GetWindow has already opened it.
		public void Show() { }
		public void Close() { Host.Windows.Remove(this); }
	}

	public static class EditorApplication
	{
		public static bool isPlaying;
	}

	public static class EditorGUILayout
	{
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
	}

	public static class EditorGUI
	{
		public static void BeginDisabledGroup(bool disabled) { Host.Disabled.Push(disabled); }
		public static void EndDisabledGroup() { Host.Disabled.Pop(); }

		public static float Slider(Rect position, string label, float value, float leftValue, float rightValue)
		{
			if (Host.Input(label, out var input))
				value = Math.Clamp(Convert.ToSingle(input), leftValue, rightValue);
			return Host.Draw("Slider", label, value);
		}

		public static string TextField(Rect position, string label, string text)
		{
			if (Host.Input(label, out var input))
				text = (string)input;
			return Host.Draw("Text", label, text);
		}

		public static Object ObjectField(Rect position, string label, Object obj, Type objType)
		{
			if (Host.Input(label, out var input))
				obj = (Object)input;
			return Host.Draw("Object", label, obj);
		}
	}

	public static class EditorUtility
	{
		// Shows the dialog on the console and gives the answer that the host set beforehand.
		public static bool DisplayDialog(string title, string message, string ok, string cancel)
		{
			Console.WriteLine($"[{title.Trim()}] {message} -> {(Host.DialogAnswer ? ok : cancel)}");
			return Host.DialogAnswer;
		}
	}

	public static class AssetDatabase
	{
		// The GUI skin is the only asset this project loads; its file names one style a line.
		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			var file = Host.AssetFile(assetPath);
			return File.Exists(file) ? new GUISkin(File.ReadAllLines(file).Where(l => l.Trim() != "")) : null;
		}
	}

	public enum PrefabType { None, PrefabInstance }

	public enum ReplacePrefabOptions { Default, ConnectToPrefab }

	public static class PrefabUtility
	{
		class Prefab : Object { }

		public static Object CreateEmptyPrefab(string path)
		{
			File.WriteAllText(Host.AssetFile(path), "");
			return new Prefab { name = path };
		}

		// Writes the object's hierarchy (names, local positions and scales, blend shape weights) into
		// the prefab's file, and connects the object to it when asked.
		public static GameObject ReplacePrefab(GameObject go, Object targetPrefab, ReplacePrefabOptions options)
		{
			var text = new StringBuilder();
			Write(text, go.transform, "");
			File.WriteAllText(Host.AssetFile(targetPrefab.name), text.ToString());
			if (options == ReplacePrefabOptions.ConnectToPrefab)
				go.prefab = targetPrefab;
			return go;
		}

		static void Write(StringBuilder text, Transform t, string indent)
		{
			text.Append($"{indent}{t.name} position {t.localPosition} scale {t.localScale}");
			var skin = t.GetComponent<SkinnedMeshRenderer>();
			if (skin && skin.sharedMesh)
				text.Append(" blend shapes " + string.Join(", ", Enumerable.Range(0, skin.sharedMesh.blendShapeCount).Select(i => skin.GetBlendShapeWeight(i).ToString(CultureInfo.InvariantCulture))));
			text.AppendLine();
			foreach (var child in t.children)
				Write(text, child, indent + "  ");
		}

		public static PrefabType GetPrefabType(Object target) => FindConnectedRoot((GameObject)target) ? PrefabType.PrefabInstance : PrefabType.None;

		public static GameObject FindPrefabRoot(GameObject source) => FindConnectedRoot(source) ?? source;

		// The topmost object above, or at, the source that is connected to a prefab.
		static GameObject FindConnectedRoot(GameObject source)
		{
			GameObject root = null;
			for (var t = source.transform; t; t = t.parent)
				if (t.gameObject.prefab)
					root = t.gameObject;
			return root;
		}
	}
}
