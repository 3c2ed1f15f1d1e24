/*
 * Checks the static runtime calls against characters built by Host.ImportHumanoid. The tests
 * assert the local scales and positions these calls leave on named bones and the messages they
 * write. WindowTests.Log points Console at a StringWriter so a test can read what was printed.
 * WindowTests.Along builds the expected per-axis scale. The runtime state carries over between
 * tests, which stay ordered because WindowTests turns off test parallelization for the whole
 * assembly.
 */
using HumanoidEditor;
using StandIn;
using UnityEngine;
using Xunit;

// HumanoidEditorRuntime as a script calls it. Its state is static: only the first test here sets the
// thighs and only the paired joints test sets the paired joints.
public class RuntimeTests
{
	/// <summary>
	/// A bare GameObject has no Animator, while the rig keeps its Animator but names its hips
	/// ff_Root. Each case expects its own message.
	/// </summary>
	[Theory]
	[InlineData(false, "This is not a humanoid character.")]
	[InlineData(true, "This model is not compatible.")]
	public void SetCharacterRefusesAnIncompatibleModel(bool ffRoot, string message)
	{
		// The log catches only output written after this call, so it must come before
		// SetCharacter.
		var log = WindowTests.Log();
		HumanoidEditorRuntime.SetCharacter(ffRoot ? Host.ImportHumanoid("Rig", hipsName: "ff_Root") : new GameObject("Prop"), 2);
		Assert.Contains(message, log.ToString());
	}

	[Fact]
	public void SettersReachTheBonesOnTheAxesOfEachOrientation()
	{
		var hero = Host.ImportHumanoid("Hero");
		// The root starts off the origin so the offset check can show that only y changes: (3, 0,
		// 2) becomes (3, 0.2, 2).
		hero.transform.localPosition = new Vector3(3, 0, 2);
		Transform thigh = Host.Find(hero, "LeftUpperLeg"), foot = Host.Find(hero, "RightFoot");
		HumanoidEditorRuntime.SetCharacter(hero, 2);
		HumanoidEditorRuntime.SetThighsSize(0.7f);
		// With orientation 2, the thighs scale across the up axis, giving x and z 0.7 and leaving
		// y at 1.
		Assert.Equal(new Vector3(0.7f, 1, 0.7f), thigh.localScale);
		HumanoidEditorRuntime.SetHeight(1.5f);
		// The hero has an Armature between the root and the hips, and height lands there. The last
		// test shows the root scaled when the hips sit directly under it.
		Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), Host.Find(hero, "Armature").localScale);
		HumanoidEditorRuntime.SetHeightOffset(0.2f);
		Assert.Equal(new Vector3(3, 0.2f, 2), hero.transform.localPosition);
		HumanoidEditorRuntime.SetHeadSize(1.2f);
		HumanoidEditorRuntime.SetArmsSize(0.9f);
		HumanoidEditorRuntime.SetHandsSize(0.8f);
		HumanoidEditorRuntime.SetEyesSize(1.1f);
		HumanoidEditorRuntime.SetOverbite(1.3f);
		Assert.Equal(new Vector3(1.2f, 1.2f, 1.2f), Host.Find(hero, "Head").localScale);
		Assert.Equal(new Vector3(0.9f, 0.9f, 0.9f), Host.Find(hero, "RightShoulder").localScale);
		Assert.Equal(new Vector3(0.8f, 0.8f, 0.8f), Host.Find(hero, "LeftHand").localScale);
		Assert.Equal(new Vector3(1.1f, 1.1f, 1.1f), Host.Find(hero, "LeftEye").localScale);
		Assert.Equal(new Vector3(1, 1, 1.3f), Host.Find(hero, "Jaw").localScale);
		// The thigh keeps the 0.7 thighs size across while the legs length goes along the axis.
		// Orientation 1 gives (1.4, 0.7, 0.7) and the foot (0.6, 1, 1).
		for (int orientation = 1; orientation <= 3; orientation++) {
			HumanoidEditorRuntime.SetCharacter(hero, orientation);
			HumanoidEditorRuntime.SetLegsLength(1.4f);
			HumanoidEditorRuntime.SetFeetSize(0.6f);
			Assert.Equal(WindowTests.Along(orientation - 1, 1.4f, 0.7f), thigh.localScale);
			Assert.Equal(WindowTests.Along(orientation - 1, 1, 0.6f), foot.localScale);
		}
	}

	[Fact]
	public void BreastScaleLogsMissingPairedJointsUntilTheyAreSet()
	{
		var hero = Host.ImportHumanoid("Hero");
		var log = WindowTests.Log();
		// No joints have been set yet, so this call only logs.
		HumanoidEditorRuntime.SetBreastScale(2);
		Assert.Contains("Missing paired joints", log.ToString());
		HumanoidEditorRuntime.SetPairedJoints(Host.Find(hero, "Breast_L").gameObject, Host.Find(hero, "Breast_R").gameObject);
		HumanoidEditorRuntime.SetBreastScale(2);
		Assert.Equal(new Vector3(2, 2, 2), Host.Find(hero, "Breast_R").localScale);
	}

	[Fact]
	public void CustomJointSettersHandInTheJointsThatTheirScalesUse()
	{
		var hero = Host.ImportHumanoid("Hero");
		// The joints are handed in before the scales that use them.
		HumanoidEditorRuntime.SetCustom1Joint(Host.Find(hero, "Tail").gameObject);
		HumanoidEditorRuntime.SetCustom2Joint(Host.Find(hero, "Breast_L").gameObject);
		HumanoidEditorRuntime.SetCustom1Scale(1.5f);
		HumanoidEditorRuntime.SetCustom2Scale(0.5f);
		Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), Host.Find(hero, "Tail").localScale);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), Host.Find(hero, "Breast_L").localScale);
	}

	[Fact]
	public void ARigWhoseHipsSitDirectlyUnderTheModelRootScalesTheModelAndOneWithoutShouldersKeepsItsArms()
	{
		// Without an armature the hips sit under the root. Without shoulders the rig has
		// clavicles, which the Animator leaves unmapped, so arm size must leave LeftClavicle at 1.
		var hero = Host.ImportHumanoid("Hero", armature: false, shoulders: false);
		HumanoidEditorRuntime.SetCharacter(hero, 2);
		HumanoidEditorRuntime.SetHeight(1.5f);
		Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), hero.transform.localScale);
		HumanoidEditorRuntime.SetArmsSize(0.9f);
		Assert.Equal(new Vector3(1, 1, 1), Host.Find(hero, "LeftClavicle").localScale);
	}
}
