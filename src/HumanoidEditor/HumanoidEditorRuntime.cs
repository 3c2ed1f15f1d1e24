/*
 * Keeps one humanoid model and its bone transforms in static fields so editor code can reshape the
 * model by writing local scale and position. SetCharacter must come first: it stores the
 * orientation and calls FindJoints, which resolves the bones through the model's Animator. The
 * scale setters write straight to those bones. SetBreastScale needs SetPairedJoints first, and the
 * custom scale setters need their matching joint setter. The orientation value picks which local
 * axis counts as a bone's length for the feet and thighs.
 */
using UnityEngine;
using UnityEditor;
namespace HumanoidEditor
{
	public static class HumanoidEditorRuntime
	{
		static GameObject model;
		static Animator modelAnim;
		static Transform[] children;
		private static float offsetInit;
		static Transform root;
		static Transform spine1;
		static Transform head, thighL, thighR, eye, eyeR, jaw, handL, handR, armL, armR, footL, footR;
		static float customRot;
		static float custom2Rot;
		static float customXRot;
		static float custom2XRot;
		static float customZRot;
		static float custom2ZRot;
		/// <summary>
		/// Starts at 1 so that SetLegsLength alone leaves thigh thickness unchanged.
		/// </summary>
		static float thighsScale = 1;
		/// <summary>
		/// Starts at 1 so that SetThighsSize alone leaves thigh length unchanged.
		/// </summary>
		static float legsLength = 1;
		static Transform custom1;
		static Transform custom2;
		static Transform custom3;
		static Transform custom4;
		static bool prefab;
		static bool findingJoints;
		static bool setCustom;
		static bool setOri;
		static Vector3 breastPos;
		static Vector3 breastRPos;
		/// <summary>
		/// Takes 1, 2 or 3 to mark X, Y or Z as the length axis of the feet and thighs; with any
		/// other value the feet and thigh setters change nothing.
		/// </summary>
		static int ori = 1;
		/// <summary>
		/// A model whose hips bone has this name is rejected by FindJoints.
		/// </summary>
		static string rootString = "ff_Root";
		public static void TestLog()
		{
			Debug.Log("This is HE Runtime");
		}
		/// <summary>
		/// The orientation is stored before the bones are looked up, so later feet and thigh calls
		/// use it.
		/// </summary>
		public static void SetCharacter(GameObject character, int orientation)
		{
			ori = orientation;
			// FindPrefabRoot moves up to the top of the prefab instance, so the Animator search
			// below covers the whole character.
			model = PrefabUtility.FindPrefabRoot(character);
			FindJoints();
		}
		/// <summary>
		/// A model with no Animator makes the hips check below throw, and the catch reports it as
		/// not humanoid. A rejected model leaves every bone field null.
		/// </summary>
		public static void FindJoints()
		{
			findingJoints = true;
			// A rejected model leaves no bones of the previous one behind.
			root = spine1 = head = thighL = thighR = eye = eyeR = jaw = handL = handR = armL = armR = footL = footR = null;
			modelAnim = model.GetComponentInChildren<Animator>();
			try
			{
				if (modelAnim.GetBoneTransform(HumanBodyBones.Hips).name == rootString)
				{
					Debug.Log("This model is not compatible.");
					return;
				}
			}
			catch (System.Exception)
			{
				Debug.Log("This is not a humanoid character.");
				return;
			}
			children = model.GetComponentsInChildren<Transform>();
			// The scaled root is taken as the hips' parent. SetHeight scales this transform, which
			// carries the whole skeleton.
			root = modelAnim.GetBoneTransform(HumanBodyBones.Hips).parent;
			offsetInit = root.localPosition.y;
			// GetBoneTransform returns null for bones the rig does not map, such as jaw or eyes.
			// Except for the shoulders, setters use these fields without a null check.
			jaw = modelAnim.GetBoneTransform(HumanBodyBones.Jaw);
			head = modelAnim.GetBoneTransform(HumanBodyBones.Head);
			eye = modelAnim.GetBoneTransform(HumanBodyBones.LeftEye);
			eyeR = modelAnim.GetBoneTransform(HumanBodyBones.RightEye);
			thighR = modelAnim.GetBoneTransform(HumanBodyBones.LeftUpperLeg);
			thighL = modelAnim.GetBoneTransform(HumanBodyBones.RightUpperLeg);
			footR = modelAnim.GetBoneTransform(HumanBodyBones.LeftFoot);
			footL = modelAnim.GetBoneTransform(HumanBodyBones.RightFoot);
			spine1 = modelAnim.GetBoneTransform(HumanBodyBones.Spine);
			armL = modelAnim.GetBoneTransform(HumanBodyBones.LeftShoulder);
			armR = modelAnim.GetBoneTransform(HumanBodyBones.RightShoulder);
			handL = modelAnim.GetBoneTransform(HumanBodyBones.LeftHand);
			handR = modelAnim.GetBoneTransform(HumanBodyBones.RightHand);

		}
		public static void SetPairedJoints(GameObject c1, GameObject c2)
		{
			// Keeps the two paired transforms that SetBreastScale scales together.
			custom1 = c1.transform;
			custom2 = c2.transform;
			customRot = custom1.eulerAngles.y;
			customXRot = custom1.eulerAngles.x;
			customZRot = custom1.eulerAngles.z;
			breastPos = custom1.localPosition;
			custom2Rot = custom2.eulerAngles.y;
			custom2XRot = custom2.eulerAngles.x;
			custom2ZRot = custom2.eulerAngles.z;
			breastRPos = custom2.localPosition;
		}
		public static void SetCustom1Joint(GameObject c3)
		{
			custom3 = c3.transform;
		}
		public static void SetCustom2Joint(GameObject c4)
		{
			custom4 = c4.transform;
		}
		public static void SetHeight(float scale)
		{
			// Scaling the hips' parent scales the hips, spine, limbs and head at once.
			root.localScale = new Vector3(scale, scale, scale);
		}
		public static void SetHeadSize(float headScale)
		{
			head.localScale = new Vector3(headScale, headScale, headScale);
		}
		/// <summary>
		/// The value replaces the model's local Y position; it is not added to it.
		/// </summary>
		public static void SetHeightOffset(float heightOffset)
		{
			// X and Z keep the model's horizontal placement.
			model.transform.localPosition = new Vector3(model.transform.localPosition.x, heightOffset, model.transform.localPosition.z);
		}
		public static void SetArmsSize(float armScale)
		{
			// The shoulders are optional, so each is scaled only when the rig maps it.
			if (armL)
				armL.localScale = new Vector3(armScale, armScale, armScale);
			if (armR)
				armR.localScale = new Vector3(armScale, armScale, armScale);
		}
		public static void SetHandsSize(float handScale)
		{
			// Unlike the shoulders, the hands are not checked, so an unmapped hand throws here.
			handL.localScale = new Vector3(handScale, handScale, handScale);
			handR.localScale = new Vector3(handScale, handScale, handScale);
		}
		public static void SetFeetSize(float footScale)
		{
			// The length axis stays at 1 and the other two axes take the scale. For example,
			// orientation 2 with footScale 1.2 gives (1.2, 1, 1.2).
			switch (ori) {
			case 1:
				footL.localScale = new Vector3(1, footScale, footScale);
				footR.localScale = new Vector3(1, footScale, footScale);
				break;
			case 2:
				footL.localScale = new Vector3(footScale, 1, footScale);
				footR.localScale = new Vector3(footScale, 1, footScale);
				break;
			case 3:
				footL.localScale = new Vector3(footScale, footScale, 1);
				footR.localScale = new Vector3(footScale, footScale, 1);
				break;
			}
		}
		public static void SetThighsSize(float tScale)
		{
			// The stored leg length is written back with the new thickness. For example,
			// orientation 1, legsLength 1.1 and tScale 0.9 give both thighs (1.1, 0.9, 0.9).
			thighsScale = tScale;
			switch (ori) {
				case 1:
					thighL.localScale = new Vector3(legsLength, thighsScale, thighsScale);
					thighR.localScale = new Vector3(legsLength, thighsScale, thighsScale);
					break;
				case 2:
					thighL.localScale = new Vector3(thighsScale, legsLength, thighsScale);
					thighR.localScale = new Vector3(thighsScale, legsLength, thighsScale);
					break;
				case 3:
					thighL.localScale = new Vector3(thighsScale, thighsScale, legsLength);
					thighR.localScale = new Vector3(thighsScale, thighsScale, legsLength);
					break;
			}


		}
		public static void SetLegsLength(float lLength)
		{
			// Mirrors SetThighsSize: only the length axis takes the new value, and the other two
			// keep the stored thighsScale.
			legsLength = lLength;
			switch (ori) {
			case 1:
				thighL.localScale = new Vector3(legsLength, thighsScale, thighsScale);
				thighR.localScale = new Vector3(legsLength, thighsScale, thighsScale);
				break;
			case 2:
				thighL.localScale = new Vector3(thighsScale, legsLength, thighsScale);
				thighR.localScale = new Vector3(thighsScale, legsLength, thighsScale);
				break;
			case 3:
				thighL.localScale = new Vector3(thighsScale, thighsScale, legsLength);
				thighR.localScale = new Vector3(thighsScale, thighsScale, legsLength);
				break;
			}


		}
		public static void SetOverbite(float overBite)
		{
			// Only the jaw's local Z changes, so 1 leaves the jaw as it was.
			jaw.localScale = new Vector3(1, 1, overBite);
		}
		public static void SetEyesSize(float eyesScale)
		{
			eyeR.localScale = new Vector3(eyesScale,eyesScale,eyesScale);
			eye.localScale = new Vector3(eyesScale, eyesScale, eyesScale);
		}
		public static void SetBreastScale(float breastsScale)
		{
			// If SetPairedJoints has not been called, the exception is logged instead of thrown.
			// If only the second transform is missing, the first one is still scaled.
			try
			{
				custom1.localScale = new Vector3(breastsScale, breastsScale, breastsScale);
				custom2.localScale = new Vector3(breastsScale, breastsScale, breastsScale);
			}
			catch (System.Exception ex)
			{
				Debug.Log(ex.ToString() + " Missing paired joints");
			}
		}
		public static void SetCustom1Scale(float customScale)
		{
			// There is no guard here, so this throws if SetCustom1Joint was not called first.
			custom3.localScale = new Vector3(customScale, customScale, customScale);
		}
		public static void SetCustom2Scale(float customScale)
		{
			// There is no guard here, so this throws if SetCustom2Joint was not called first.
			custom4.localScale = new Vector3(customScale, customScale, customScale);
		}
	}


}
