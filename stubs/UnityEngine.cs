// A stand-in for the Unity Editor: the UnityEngine members that this project calls, doing the plain
// work that the calls ask for. It is not Unity; there is no rendering, physics or rotation maths.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

// HEditorWindow.cs imports this namespace and calls nothing in it.
namespace UnityEngine.SceneManagement { static class SceneManager { } }

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public override string ToString() => FormattableString.Invariant($"({x:0.###}, {y:0.###}, {z:0.###})");
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class Object
	{
		public virtual string name { get; set; }
		// Set when the user deletes the object from the scene (see Host.Delete).
		internal bool destroyed;
		// As in Unity, an Object tests false when it is null or destroyed.
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class GameObject : Object
	{
		readonly List<Component> components = new List<Component>();
		bool activeSelf = true;
		// The prefab asset that this object is connected to, if any (see PrefabUtility).
		internal Object prefab;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
		}

		public Transform transform => GetComponent<Transform>();
		public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() =>
			components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
	}

	public enum HumanBodyBones { Hips, Spine, Head, Jaw, LeftEye, RightEye, LeftUpperLeg, RightUpperLeg, LeftFoot, RightFoot, LeftShoulder, RightShoulder, LeftHand, RightHand }

	public class Animator : Component
	{
		// The humanoid bones that the host maps when it imports a character.
		internal readonly Dictionary<HumanBodyBones, Transform> bones = new Dictionary<HumanBodyBones, Transform>();
		public Transform GetBoneTransform(HumanBodyBones humanBoneId) => bones.TryGetValue(humanBoneId, out var bone) ? bone : null;
	}

	public class Mesh : Object
	{
		readonly string[] blendShapes;
		public Mesh(params string[] blendShapes) { this.blendShapes = blendShapes; }
		public int blendShapeCount => blendShapes.Length;
		public string GetBlendShapeName(int shapeIndex) => blendShapes[shapeIndex];
	}

	public class SkinnedMeshRenderer : Component
	{
		readonly Dictionary<int, float> weights = new Dictionary<int, float>();
		public Mesh sharedMesh;
		public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }
		public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out var value) ? value : 0;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class GUIStyle
	{
		public string name;
	}

	public class GUISkin : Object
	{
		readonly List<GUIStyle> styles;
		internal GUISkin(IEnumerable<string> styleNames) { styles = styleNames.Select(n => new GUIStyle { name = n }).ToList(); }
		public GUIStyle GetStyle(string styleName) => styles.Find(s => s.name == styleName);
	}

	public class GUILayoutOption { }

	public static class Screen
	{
		public static int width = 320, height = 600;
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { Host.Draw("Label", text, (object)null); }
		public static bool Button(Rect position, string text, GUIStyle style) => Button(position, text);
		public static bool Button(Rect position, string text) => Host.Draw("Button", text, Host.Input(text, out _));
	}

	// Layout groups only frame the absolutely placed controls: they draw nothing here.
	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void EndVertical() { }
		public static void EndScrollView() { }
	}
}
