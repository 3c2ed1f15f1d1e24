/*
 * Drives HEditorWindow through Host as a user would. Each test opens the window from its menu
 * item, queues input with Host.Set, and sends OnGUI passes and OnInspectorUpdate ticks. It then
 * asserts on the controls in Host.Drawn, the bones' transforms, the console text and the prefab
 * files written. The constructor resets the shared host state before each test. Pass, Edit and
 * Along keep the tests short: Edit does the pick and orientation passes that most tests start
 * with.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEditor;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// HEditorWindow as the editor joins it: the menu item, the window's messages and the user's input.
public class WindowTests
{
	/// <summary>
	/// The default local scale of every bone.
	/// </summary>
	static readonly Vector3 One = new Vector3(1, 1, 1);

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every test. Clearing Windows
	/// makes GetWindow open a fresh window and send it Awake. DialogAnswer false makes dialogs
	/// answer Cancel unless a test says otherwise.
	/// </summary>
	public WindowTests()
	{
		Host.Windows.Clear();
		Host.AssetFolder = Path.Combine(AppContext.BaseDirectory, "Assets");
		Host.DialogAnswer = false;
	}

	/// <summary>
	/// Console stays redirected after the test. The writer collects dialog lines and Debug.Log
	/// output written from this point on.
	/// </summary>
	internal static StringWriter Log()
	{
		var log = new StringWriter();
		Console.SetOut(log);
		return log;
	}

	/// <summary>
	/// Writes the model to Assets/&lt;name&gt;.prefab and connects it, so PrefabUtility reports it
	/// as a prefab instance. An unconnected object is refused.
	/// </summary>
	static GameObject Instance(GameObject model)
	{
		PrefabUtility.ReplacePrefab(model, PrefabUtility.CreateEmptyPrefab("Assets/" + model.name + ".prefab"), ReplacePrefabOptions.ConnectToPrefab);
		return model;
	}

	// One OnGUI pass with this input; a true value clicks a button.
	static void Pass(params (string label, object value)[] inputs)
	{
		// Each input uses index 0, so it reaches the first control whose label starts with the
		// given text.
		foreach (var (label, value) in inputs)
			Host.Set(label, value);
		Host.Send("OnGUI");
	}

	/// <summary>
	/// This is an exact label match, unlike the prefix match of Host.Set.
	/// </summary>
	static bool Shows(string label) => Host.Drawn.Any(c => c.Label == label);

	/// <summary>
	/// The orientation buttons are not drawn at selection, so the drop and the click need separate
	/// passes.
	/// </summary>
	static GameObject Edit(GameObject model, string orientation)
	{
		Host.RunMenuItem("Telrorex/Humanoid Editor");
		Pass(("Prefab -------->", model));
		Pass((orientation, true));
		return model;
	}

	/// <summary>
	/// Puts along on one axis and across on the others. Along(1, 1.4f, 0.7f) gives (0.7, 1.4, 0.7).
	/// </summary>
	internal static Vector3 Along(int axis, float along, float across)
	{
		var v = new[] { across, across, across };
		v[axis] = along;
		return new Vector3(v[0], v[1], v[2]);
	}

	[Fact]
	public void MenuItemOpensTheSelectionStage()
	{
		Host.RunMenuItem("Telrorex/Humanoid Editor");
		Pass();
		Assert.Single(Host.Windows);
		Assert.True(Shows("Prefab -------->"));
		Assert.False(Shows("Y UP"));
	}

	[Fact]
	public void PickingRefusesAnUnconnectedObjectAndTakesTheRootOfAChildBone()
	{
		Host.RunMenuItem("Telrorex/Humanoid Editor");
		// Loose is connected to no prefab, so the window shows an error label.
		Pass(("Prefab -------->", new GameObject("Loose")));
		Assert.True(Shows("Please input a prefab from the scene!"));
		var hero = Instance(Host.ImportHumanoid("Hero"));
		// The dropped foot bone resolves to its root, Hero, whose name appears in the save label.
		Pass(("Prefab -------->", Host.Find(hero, "LeftFoot").gameObject));
		Pass(("Y UP", true));
		Assert.True(Shows("Hero_Edited.prefab will be saved to your assets folder."));
	}

	[Theory]
	[InlineData(false, "This is not a humanoid character.")]
	[InlineData(true, "This model is not compatible.")]
	public void OrientationSendsAnIncompatibleModelBackToSelection(bool ffRoot, string message)
	{
		var log = Log();
		Edit(Instance(ffRoot ? Host.ImportHumanoid("Rig", hipsName: "ff_Root") : new GameObject("Prop")), "Y UP");
		// An empty pass redraws the window after it has refused the model.
		Pass();
		Assert.Contains(message, log.ToString());
		Assert.True(Shows("Prefab -------->"));
		Assert.False(Shows("Character Attributes"));
	}

	[Theory]
	[InlineData("X UP", 0)]
	[InlineData("Y UP", 1)]
	[InlineData("Z UP", 2)]
	public void AttributeSlidersReachTheBonesOnAnInspectorTick(string orientation, int axis)
	{
		var hero = Host.ImportHumanoid("Hero");
		hero.transform.localPosition = new Vector3(3, 0, 2);
		Edit(Instance(hero), orientation);
		// "Height (" keeps the height input away from the "Height offset" slider.
		Pass(("Height (", 1.5f), ("Height offset", 0.2f), ("Head size", 1.2f), ("Eyes size", 1.1f), ("Over/underbite", 1.3f),
			("Arm size", 0.9f), ("Hands size", 0.8f), ("Thighs size", 0.7f), ("Legs length", 1.4f), ("Feet size", 0.6f));
		Host.Send("OnInspectorUpdate");
		// Along(0, v, v) is a uniform scale. Only the jaw, legs and feet depend on the axis.
		Assert.Equal(Along(0, 1.5f, 1.5f), Host.Find(hero, "Armature").localScale);
		Assert.Equal(new Vector3(3, 0.2f, 2), hero.transform.localPosition);
		Assert.Equal(Along(0, 1.2f, 1.2f), Host.Find(hero, "Head").localScale);
		Assert.Equal(Along(0, 1.1f, 1.1f), Host.Find(hero, "RightEye").localScale);
		// X UP scales the jaw on x, while Y UP and Z UP scale it on z. For Y UP that gives (1, 1,
		// 1.3).
		Assert.Equal(Along(axis == 0 ? 0 : 2, 1.3f, 1), Host.Find(hero, "Jaw").localScale);
		Assert.Equal(Along(0, 0.9f, 0.9f), Host.Find(hero, "LeftShoulder").localScale);
		Assert.Equal(Along(0, 0.8f, 0.8f), Host.Find(hero, "RightHand").localScale);
		Assert.Equal(Along(axis, 1.4f, 0.7f), Host.Find(hero, "LeftUpperLeg").localScale);
		Assert.Equal(Along(axis, 1, 0.6f), Host.Find(hero, "RightFoot").localScale);
	}

	[Fact]
	public void EyesAndJawSlidersAreDisabledAndOtherSlidersStillWorkWhereTheRigLacksThemOrItsShoulders()
	{
		var hero = Edit(Instance(Host.ImportHumanoid("Hero", face: false, shoulders: false)), "Y UP");
		Pass(("Eyes size", 2f), ("Over/underbite", 1.5f), ("Arm size", 0.9f), ("Feet size", 0.6f));
		// Host.Input ignores input inside a disabled group, so these sliders keep 1.
		Assert.All(Host.Drawn.Where(c => c.Label == "Eyes size" || c.Label == "Over/underbite"), c => Assert.True(c.Disabled && (float)c.Value == 1));
		Host.Send("OnInspectorUpdate");
		Assert.Equal(new Vector3(0.6f, 1, 0.6f), Host.Find(hero, "LeftFoot").localScale);
	}

	[Fact]
	public void ANewModelAfterTheLastWasDeletedTakesOnlyItsOwnOrientation()
	{
		var first = Edit(Instance(Host.ImportHumanoid("First")), "X UP");
		// The deleted objects now test false. An empty pass lets the window notice before the new
		// pick.
		Host.Delete(first);
		Pass();
		var hero = Instance(Host.ImportHumanoid("Hero"));
		Pass(("Prefab -------->", hero));
		Pass(("Z UP", true));
		Pass(("Legs length", 1.4f));
		Host.Send("OnInspectorUpdate");
		// Z UP alone gives (1, 1, 1.4). The X UP of the deleted model does not carry over.
		Assert.Equal(Along(2, 1.4f, 1), Host.Find(hero, "LeftUpperLeg").localScale);
	}

	[Fact]
	public void PairedJointsTakeSizeAndShiftFromTheirCapturedPositionsAndAnEmptiedFieldStopsThem()
	{
		var hero = Edit(Instance(Host.ImportHumanoid("Hero")), "Y UP");
		Transform left = Host.Find(hero, "Breast_L"), right = Host.Find(hero, "Breast_R");
		Pass(("Breast joint Left", left), ("Breast joint Right", right), ("Custom size X", 2f), ("Shift Y", 0.1f), ("Shift Z", 0.05f), ("Shift X", 0.02f));
		Host.Send("OnInspectorUpdate");
		// Two ticks give the same result as one, so the shift is applied to the captured start,
		// not added again. Left goes from (0.1, 0.3, 0) to (0.08, 0.2, 0.05).
		Host.Send("OnInspectorUpdate");
		Assert.Equal(new Vector3(2, 1, 1), right.localScale);
		Assert.Equal(new Vector3(0.1f - 0.02f, 0.3f - 0.1f, 0.05f), left.localPosition);
		Assert.Equal(new Vector3(-0.1f - 0.02f, 0.3f - 0.1f, 0.05f), right.localPosition);
		var tail = Host.Find(hero, "Tail");
		// Tail takes the left field and is shifted from its own start at (0, -0.1, 0). The right
		// joint stays where it was.
		Pass(("Breast joint Left", tail));
		Host.Send("OnInspectorUpdate");
		Assert.Equal(new Vector3(0 - 0.02f, -0.1f - 0.1f, 0.05f), tail.localPosition);
		Assert.Equal(new Vector3(-0.1f - 0.02f, 0.3f - 0.1f, 0.05f), right.localPosition);
		Pass(("Breast joint Left", null));
		// Only completing this tick with the field emptied is checked.
		Host.Send("OnInspectorUpdate");
	}

	[Fact]
	public void CustomJointsThreeAndFourTakeTheirOwnScales()
	{
		var hero = Edit(Instance(Host.ImportHumanoid("Hero")), "Y UP");
		// Index 1 sends this value to the second "Custom Z" control in the pass, which belongs to
		// joint 4. Joint 3 gets Custom X at index 0.
		Host.Set("Custom Z", 0.5f, 1);
		Pass(("Custom joint 3", Host.Find(hero, "Tail")), ("Custom joint 4", Host.Find(hero, "Breast_R")), ("Custom X", 1.5f));
		Host.Send("OnInspectorUpdate");
		Assert.Equal(new Vector3(1.5f, 1, 1), Host.Find(hero, "Tail").localScale);
		Assert.Equal(new Vector3(1, 1, 0.5f), Host.Find(hero, "Breast_R").localScale);
	}

	[Fact]
	public void BlendShapeSlidersStartAtTheRenderersWeightsAndReachItAndAMeshWithNoneIsRefused()
	{
		var body = Host.Find(Edit(Instance(Host.ImportHumanoid("Hero")), "Y UP"), "Body").GetComponent<SkinnedMeshRenderer>();
		// The Blink slider should start at 30. Moving Smile must leave Blink unchanged.
		body.SetBlendShapeWeight(1, 30);
		Pass(("Skinned mesh:", body.gameObject));
		Pass(("Smile", 40f));
		Assert.Equal(40f, body.GetBlendShapeWeight(0));
		Assert.Equal(30f, body.GetBlendShapeWeight(1));
		var cap = new GameObject("Cap");
		// The mesh has no blend shapes at all.
		cap.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
		Pass(("Skinned mesh:", cap));
		Pass();
		Assert.True(Shows("No blendshapes found on this object."));
	}

	[Fact]
	public void AnObjectWithNoSkinnedMeshInTheFirstFieldIsRefusedWithoutLockingTheWindow()
	{
		var body = Host.Find(Edit(Instance(Host.ImportHumanoid("Hero")), "Y UP"), "Body").GetComponent<SkinnedMeshRenderer>();
		Pass(("Skinned mesh:", new GameObject("Rock")));
		Pass();
		Pass();
		Assert.True(Shows("No blendshapes found on this object."));
		// After the refusal, the pass still draws three skinned mesh fields and the EXIT button.
		Assert.Equal(3, Host.Drawn.Count(c => c.Label == "Skinned mesh:"));
		Assert.True(Shows("EXIT"));
		Pass(("Skinned mesh:", body.gameObject));
		Pass(("Blink", 60f));
		Assert.Equal(60f, body.GetBlendShapeWeight(1));
	}

	[Fact]
	public void SavePoseWritesTheNamedOrDefaultPrefabOnOkAndNothingOnCancel()
	{
		Edit(Instance(Host.ImportHumanoid("Saver")), "Y UP");
		Pass(("Height (", 1.5f));
		Host.Send("OnInspectorUpdate");
		string named = Path.Combine(Host.AssetFolder, "Tall.prefab"), edited = Path.Combine(Host.AssetFolder, "Saver_Edited.prefab");
		// Old files are removed first, so a leftover file cannot make the checks pass.
		File.Delete(named);
		File.Delete(edited);
		// The dialog answers Cancel, so nothing is written. The default name is
		// Saver_Edited.prefab.
		Pass(("SAVE POSE", true));
		Assert.False(File.Exists(edited));
		Host.DialogAnswer = true;
		Pass(("SAVE POSE", true));
		Assert.True(File.Exists(edited));
		Pass(("Save preset as", "Tall"), ("SAVE POSE", true));
		// Armature is a child of the root, so its line is indented two spaces and carries the 1.5
		// height.
		Assert.Contains("  Armature position (0, 0, 0) scale (1.5, 1.5, 1.5)", File.ReadAllText(named));
	}

	[Fact]
	public void ResetValuesReturnsTheBonesOnTheNextTick()
	{
		var hero = Edit(Instance(Host.ImportHumanoid("Hero")), "Y UP");
		Pass(("Head size", 1.5f), ("Custom joint 3", Host.Find(hero, "Tail")), ("Custom Y", 2f));
		Host.Send("OnInspectorUpdate");
		Pass(("RESET VALUES", true));
		// The bones return to One only on the tick after RESET VALUES.
		Host.Send("OnInspectorUpdate");
		Assert.Equal(One, Host.Find(hero, "Head").localScale);
		Assert.Equal(One, Host.Find(hero, "Tail").localScale);
	}

	[Fact]
	public void SelectNewCharacterGoesBackToSelection()
	{
		Edit(Instance(Host.ImportHumanoid("Hero")), "Y UP");
		Pass(("SELECT NEW CHARACTER", true));
		// An empty pass draws the stage that the click chose.
		Pass();
		Assert.True(Shows("Prefab -------->"));
		Assert.False(Shows("Character Attributes"));
	}

	[Fact]
	public void ExitClosesTheWindow()
	{
		Edit(Instance(Host.ImportHumanoid("Hero")), "Y UP");
		Pass(("EXIT", true));
		// EXIT removes the window from Host.Windows through Close.
		Assert.Empty(Host.Windows);
	}
}
