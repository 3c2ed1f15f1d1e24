/*
 * Provides an editor window that takes a humanoid prefab instance from the open scene and lets the
 * user resize its bones, shift and scale two paired custom joints, scale two more joints, drive
 * blendshape weights on up to three skinned meshes, and save the result as a new prefab asset. On
 * every repaint, OnGUI steps through a short sequence: pick a model, check that it is an active
 * prefab instance, choose the up axis, then locate the joints once and draw the sliders. Slider
 * values are kept in fields, and OnInspectorUpdate copies them onto the transforms later.
 * Blendshape weights are the exception and are written directly inside OnGUI. Startup clears the
 * selection and flags, ResetCharacter returns the slider values to neutral, and SavePreset writes
 * the scene instance out to the Assets folder.
 */
using System;
using UnityEngine;
using UnityEditor;
using UnityEngine.SceneManagement;


public class HEditorWindow : EditorWindow
{

	/// <summary>
	/// Static, so it is shared by every instance of the window and loaded lazily in OnGUI; every
	/// label and button style is looked up from it by name.
	/// </summary>
	static GUISkin customSkin;
	Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Vertical step in pixels between rows of controls.
	/// </summary>
	int vertOffset = 30;
	/// <summary>
	/// Running y coordinate for the absolutely positioned controls. Each row adds vertOffset, and
	/// OnGUI sets it back to 0 after the last row.
	/// </summary>
	int vertPos;

	/// <summary>
	/// Prefab type of the picked object, read in OnGUI to decide whether the object is a prefab
	/// instance.
	/// </summary>
	PrefabType pFab;
	string blendNotifierString = "Add a skinned mesh here to edit blendshapes.";
	string notifierString;
	string presetName;
	/// <summary>
	/// FindJoints turns away a model whose Hips bone carries this name.
	/// </summary>
	string rootString = "ff_Root";

	//COMMON CHARACTER VARIABLES
	GameObject model;
	/// <summary>
	/// Found on the model or one of its children; every bone reference below comes from its
	/// humanoid mapping.
	/// </summary>
	Animator modelAnim;
	/// <summary>
	/// Three independent blendshape slots, each made of a picked object, its SkinnedMeshRenderer
	/// and that renderer's shared mesh. A slot whose object has no renderer or no blendshapes is
	/// cleared again.
	/// </summary>
	GameObject bodyMesh;
	SkinnedMeshRenderer bodySkin;
	Mesh bodySkinMesh;
	GameObject bodyMesh2;
	SkinnedMeshRenderer bodySkin2;
	Mesh bodySkinMesh2;
	GameObject bodyMesh3;
	SkinnedMeshRenderer bodySkin3;
	Mesh bodySkinMesh3;
	Vector3 modelScaleVector;
    /// <summary>
    /// OnInspectorUpdate writes this straight into the model's local y; the slider limits it to
    /// -2..2.
    /// </summary>
    float heightOffset;
	float offsetInit;

	/// <summary>
	/// Scale factors where 1 means unchanged; ResetCharacter puts each of them back to 1.
	/// </summary>
	float modelScale = 1, //fullscale
	headScale = 1,
	armScale = 1,
	handScale = 1,
	overBite = 1,
	eyesScale = 1;

	//SPECIAL OPTIONS
	Vector3 breastPos;
	/// <summary>
	/// Local positions of the two paired custom joints at capture time; the shift sliders are
	/// offsets from these positions.
	/// </summary>
	Vector3 breastRPos;

	/// <summary>
	/// Per-axis scale applied identically to both paired custom joints.
	/// </summary>
	float breastScaleX = 1, breastScaleY = 1, breastScaleZ = 1;
	/// <summary>
	/// Shift offsets in the joints' local units, limited to ±0.2 by their sliders.
	/// </summary>
	float breastHeight = 0, breastX = 0, breastDepth = 0;
	/// <summary>
	/// Euler angles of the paired joints, captured by FindCustomJoints.
	/// </summary>
	float customRot, custom2Rot, customXRot, custom2XRot, customZRot, custom2ZRot;

	/// <summary>
	/// Per-axis scale factors for custom joints 3 and 4.
	/// </summary>
	float custom3X = 1, custom3Y = 1, custom3Z = 1;
	float custom4X = 1, custom4Y =1, custom4Z =1;

    float thighsScale = 1;
    float legsLength = 1;
    float footScale = 1;

	//TRANSFORMS
	Transform[] children;
	/// <summary>
	/// Bone references filled by FindJoints from the Animator's humanoid mapping; custom1 to
	/// custom4 are assigned through the object fields instead.
	/// </summary>
	Transform root, spine1, head, thighL, thighR, eye, eyeR, jaw, handL, handR, armL, armR, footL, footR, custom1, custom2, custom3, custom4;
	/// <summary>
	/// Weight arrays per slot, sized to the mesh's blendshape count and seeded from the renderer's
	/// current weights.
	/// </summary>
	float[] shape;
	float[] shape2;
	float[] shape3;

	//BOOLS
	bool prefab, findingJoints, setCustom, setOri, yUp, xUp, zUp;

	/// <summary>
	/// The menu entry calls Start, which only forwards to Init to open the window.
	/// </summary>
	[MenuItem("Telrorex/Humanoid Editor")]

	static void Start() {
		Init();
	}

	/// <summary>
	/// Runs when the window object is created, so each new window starts with no character
	/// selected.
	/// </summary>
	public void Awake() {
		Startup();
	}


	/// <summary>
	/// Unity calls this after a scene load; references into the previous scene are dropped by
	/// resetting the selection.
	/// </summary>
	void OnLevelWasLoaded() {
		Startup();
	}

	void Startup() {
        // In play mode nothing is reset, so the current references and slider values remain.
        if(!EditorApplication.isPlaying)
        {
            //RESET ALL 
            model = null;

            yUp = false;
            xUp = false;
            zUp = false;
            prefab = false;
            setOri = false;
            findingJoints = false;
            setCustom = false;

            custom1 = null;
            custom2 = null;
            custom3 = null;
            custom4 = null;

            //BLANKS
            bodySkin = null;
            bodyMesh = null;
            bodySkinMesh = null;

            bodySkin2 = null;
            bodyMesh2 = null;
            bodySkinMesh2 = null;

            bodySkin3 = null;
            bodyMesh3 = null;
            bodySkinMesh3 = null;

            // Slider values return to their defaults so a new character starts unedited. Scale and
            // blendshape changes already applied to the scene objects are left as they are.
            ResetCharacter();


        }

       
	}

	/// <summary>
	/// Reuses an open window if there is one, then places it at (200, 200) with a size of 320 by
	/// 600 pixels.
	/// </summary>
	static void Init() {
		// Get existing open window or if none, make a new one:
		HEditorWindow window = (HEditorWindow)EditorWindow.GetWindow(typeof(HEditorWindow));
		window.position = new Rect(200, 200, 320, 600);
		window.Show();
	}

	void OnGUI () {

		//CUSTOM GUI
		if (!customSkin) {
			customSkin = (GUISkin)AssetDatabase.LoadAssetAtPath("Assets/HumanoidEditor/HumanoidEditorGUI/TelrorexEditorSkin.guiskin", typeof(GUISkin));
		}
		// The scroll view fills the window, and the 1800-pixel layout groups give it a content
		// area to scroll over, because the controls inside are placed with fixed rectangles rather
		// than by layout.
		scrollPosition = EditorGUILayout.BeginScrollView(scrollPosition, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height));
		GUILayout.BeginHorizontal(GUILayout.Height(1800));
		GUILayout.BeginVertical(GUILayout.Width(1800));

		//GUI & INPUT
		GUI.Label(new Rect(0, 0, 300, 50), "Logo", customSkin.GetStyle("HumanoidLogo"));

		// First stage: with no model, every later stage flag is cleared on each repaint and only
		// the picker is shown.
		if (!model) {
			prefab = false;
			findingJoints = false;
			setCustom = false;
			setOri = false;
            yUp = false;
            xUp = false;
            zUp = false;
            GUI.Label(new Rect(5, 60, 300, 20), "Insert humanoid character here.", customSkin.GetStyle("CustomLabel"));
			model = (GameObject)EditorGUI.ObjectField(new Rect(5, 100, 300, 20), "Prefab -------->", model, typeof(GameObject));
			notifierString = "Please choose an active prefab that exists in the current scene.";
			GUI.Label(new Rect(5, 120, 300, 20), notifierString, customSkin.GetStyle("CustomLabel"));
		}

		// Second stage: a picked object is accepted only if it is active in the hierarchy and is
		// part of a prefab. It is then replaced by its prefab root, so edits and saving act on the
		// whole character.
		if (!prefab && model) {
			//CHECK IF MODEL EXISTS

			pFab = PrefabUtility.GetPrefabType(model);
			if (model.activeInHierarchy && pFab != PrefabType.None) {

				model = PrefabUtility.FindPrefabRoot (model);
				prefab = true;
			} 
			else {

				Debug.Log("Object is disconnected or not a prefab.");
				notifierString = "Please input a prefab from the scene!";
				GUI.Label(new Rect(5, 65, 300, 20), notifierString, customSkin.GetStyle("CustomLabel"));
				// Clearing the model sends the next repaint back to the picker, so this message
				// appears for one repaint only.
				model = null;
			}


		}
         
        //IF MODEL EXISTS
        if (!setOri && prefab) {
            // Third stage: each button sets setOri together with one axis flag. Because setOri
            // hides these buttons, only one axis can be chosen until Startup clears the flags.
            notifierString ="Select the joint orientation of the character. To check the orientation select a joint in the skeleton hierarchy (not the mesh) and take note of the upward pointing axis.";
			GUI.Label(new Rect(5, 130, 300, 20), notifierString, customSkin.GetStyle("CustomLabel"));
			if (GUI.Button(new Rect(50, 70, 40, 40), "Z UP", customSkin.GetStyle("ZUpButton"))) {
				setOri = true;
				zUp = true;
			}

			if (GUI.Button(new Rect(120, 70, 40, 40), "Y UP", customSkin.GetStyle("YUpButton"))) {
				setOri = true;
				yUp = true;
			}

			if (GUI.Button(new Rect(190, 70, 40, 40), "X UP", customSkin.GetStyle("XUpButton"))) {
				setOri = true;
				xUp = true;
			}

		}

		// Fourth stage: joints are located once, because FindJoints sets findingJoints, and then
		// every slider is drawn. Most values take effect only when OnInspectorUpdate copies them
		// onto the bones.
		if (setOri) {

			if (!findingJoints) {
				FindJoints();
			}
            vertPos += vertOffset * 3;
            GUI.Label(new Rect(5, vertPos, 300, 20), "Character Attributes", customSkin.GetStyle("CustomLabel"));
            vertPos += vertOffset;
            // The label converts the factor to metres at 1.74 m per unit, so 1.0 shows 1.74m and
            // 1.5 shows 2.61m.
            modelScale = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Height (" + (modelScale * 1.74).ToString("F2") + "m)", modelScale, 0f, 2);
            vertPos += vertOffset;
            heightOffset = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Height offset" , heightOffset, -2f, 2);
            vertPos += vertOffset;
            headScale = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Head size" , headScale, 0.5f, 2);
            vertPos += vertOffset;
			// The eye and jaw sliders are greyed out when the rig maps no left eye or no jaw bone.
			EditorGUI.BeginDisabledGroup(!eye);
			eyesScale = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Eyes size" , eyesScale, 0f, 2);
			vertPos += vertOffset;
			EditorGUI.EndDisabledGroup();
			EditorGUI.BeginDisabledGroup(!jaw);
			overBite = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Over/underbite" , overBite, 0.5f, 1.5f);
			vertPos += vertOffset;
			EditorGUI.EndDisabledGroup();
			armScale = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Arm size" , armScale, 0.1f, 2);
			vertPos += vertOffset;
			handScale = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Hands size" , handScale, 0.1f, 2);
            vertPos += vertOffset;
            thighsScale = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Thighs size", thighsScale, 0f, 2);
            vertPos += vertOffset;
            legsLength = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Legs length", legsLength, 0f, 2);
            vertPos += vertOffset;
            footScale = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Feet size", footScale, 0f, 2);
            vertPos += vertOffset *2;
            GUI.Label(new Rect(5, vertPos, 300, 20), "Custom joints", customSkin.GetStyle("CustomLabel"));
            vertPos += vertOffset;

            GUI.Label(new Rect(5, 5, 300, 20), "CustomLeft", customSkin.GetStyle("CustomLabel"));
            // Keeping the previous value lets the check below tell a newly assigned joint apart
            // from one that was already in the field.
            Transform oldCustom1 = custom1;
            custom1 = (Transform)EditorGUI.ObjectField(new Rect(5, vertPos, 300, 20), "Breast joint Left", custom1, typeof(Transform));
            // A joint put into a field later takes its own position as its baseline.
            if (custom1 && custom1 != oldCustom1)
                breastPos = custom1.localPosition;
            vertPos += vertOffset;
			// The right joint can be picked only after the left one is set.
			EditorGUI.BeginDisabledGroup(!custom1);
            GUI.Label(new Rect(5, 5, 300, 20), "CustomRight", customSkin.GetStyle("CustomLabel"));

            Transform oldCustom2 = custom2;
            custom2 = (Transform)EditorGUI.ObjectField(new Rect(5, vertPos, 300, 20), "Breast joint Right", custom2, typeof(Transform));
            if (custom2 && custom2 != oldCustom2)
                breastRPos = custom2.localPosition;
            vertPos += vertOffset;

         
			// The custom joints' baseline is captured together once the right joint is also assigned.
			if (custom2) {
				// setCustom limits the capture to a single call per selection; a right joint
				// assigned on this repaint is captured together with the left one.
				if (!setCustom) {
					FindCustomJoints();
				}

			}
			EditorGUI.EndDisabledGroup();

            // The scale and shift sliders act on both joints at once, so they stay disabled until
            // both joints are assigned.
            EditorGUI.BeginDisabledGroup(!custom1 || !custom2);

            breastScaleX = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Custom size X" , breastScaleX, 0f, 3);

            vertPos += vertOffset;
            breastScaleY = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Custom size Y" , breastScaleY, 0f, 3);

            vertPos += vertOffset;
            breastScaleZ = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Custom size Z" , breastScaleZ, 0f, 3);

            vertPos += vertOffset;

            breastHeight = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Shift Y" , breastHeight, -0.2f, 0.2f);
            vertPos += vertOffset;
            breastDepth = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Shift Z" , breastDepth, -0.2f, 0.2f);
            vertPos += vertOffset;
            breastX = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Shift X" , breastX, -0.2f, 0.2f);
            vertPos += vertOffset;
			EditorGUI.EndDisabledGroup();


            
        

            GUI.Label(new Rect(5,5,300,20), "Custom3", customSkin.GetStyle("CustomLabel"));
            custom3 =(Transform)EditorGUI.ObjectField(new Rect(5, vertPos, 300, 20), "Custom joint 3", custom3, typeof(Transform));
            vertPos += vertOffset;
            // Custom joints 3 and 4 get only a per-axis scale. Their sliders are disabled while
            // the field is empty, and OnInspectorUpdate skips an unassigned joint.
            EditorGUI.BeginDisabledGroup(!custom3);
            custom3X = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Custom X", custom3X, 0, 2);
            vertPos += vertOffset;
            custom3Y = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Custom Y" , custom3Y, 0, 2);
            vertPos += vertOffset;
            custom3Z = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Custom Z" , custom3Z, 0, 2);
            vertPos += vertOffset;
            EditorGUI.EndDisabledGroup();

            GUI.Label(new Rect(5,5,300,20), "Custom4", customSkin.GetStyle("CustomLabel"));
            custom4 =(Transform)EditorGUI.ObjectField(new Rect(5, vertPos, 300, 20), "Custom joint 4", custom4, typeof(Transform));
            vertPos += vertOffset;
		    EditorGUI.BeginDisabledGroup(!custom4);
            custom4X = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Custom X" , custom4X, 0, 2);
            vertPos += vertOffset;
            custom4Y = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Custom Y" , custom4Y, 0, 2);
            vertPos += vertOffset;
            custom4Z = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), "Custom Z" , custom4Z, 0, 2);
			EditorGUI.EndDisabledGroup();
            vertPos += vertOffset *2;

			GUI.Label(new Rect(5, vertPos, 300, 20), "Edit BlendShapes", customSkin.GetStyle("CustomLabel"));
			vertPos += vertOffset;
			// Slot one: with no object assigned, the current notice and the picker are shown.
			if (!bodyMesh) {
				GUI.Label(new Rect(5, vertPos, 300, 20), blendNotifierString, customSkin.GetStyle("CustomLabel"));
				vertPos += vertOffset;
				bodyMesh = (GameObject)EditorGUI.ObjectField(new Rect(5, vertPos, 300, 20), "Skinned mesh:", bodyMesh, typeof(GameObject));
			} else {

				if (!bodySkin) {

					// The renderer and its weights are read once per assigned object; once
					// bodySkin is set, later repaints skip this step.
					bodySkin = bodyMesh.GetComponent<SkinnedMeshRenderer>();
					if (bodySkin) {
						bodySkinMesh = bodySkin.sharedMesh;
					
						// The weight array starts from the renderer's weights and is written back to it
						// on every draw.
						shape = new float[bodySkinMesh.blendShapeCount];
						for (int i = 0; i < shape.Length; i++)
							shape[i] = bodySkin.GetBlendShapeWeight(i);
					}
				}

				// The && keeps shape from being read when no renderer was found. A renderer with
				// zero blendshapes also falls to the else branch.
				if (bodySkin && (shape.Length > 0)) {
					for (int i = 0; i < bodySkinMesh.blendShapeCount; i++) {
						string shapeName = bodySkinMesh.GetBlendShapeName(i);
						// Each weight slider runs from 0 to 100 and is written straight back to
						// the renderer, so blendshape edits take effect at once without
						// OnInspectorUpdate.
						shape[i] = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), shapeName, shape[i], 0f, 100f);
						bodySkin.SetBlendShapeWeight(i, shape [i]);

						vertPos += vertOffset;

					}
					               
				} else {
					// Clearing the object returns the slot to its picker on the next repaint. The
					// notice text is shared, so all empty slots show this message from then on.
					blendNotifierString = "No blendshapes found on this object.";
					Debug.Log("No blendshapes found");
					bodySkin = null;
					bodyMesh = null;
				}



			}
			vertPos += vertOffset;
			// Slots two and three repeat slot one, each with its own fields and weight array.
			if (!bodyMesh2) {
				GUI.Label(new Rect(5, vertPos, 300, 20), blendNotifierString, customSkin.GetStyle("CustomLabel"));
				vertPos += vertOffset;
				bodyMesh2 = (GameObject)EditorGUI.ObjectField(new Rect(5, vertPos, 300, 20), "Skinned mesh:", bodyMesh2, typeof(GameObject));
			} else {

				if (!bodySkin2) {

					bodySkin2 = bodyMesh2.GetComponent<SkinnedMeshRenderer>();
					if (bodySkin2) {
						bodySkinMesh2 = bodySkin2.sharedMesh;

						shape2 = new float[bodySkinMesh2.blendShapeCount];
						for (int i = 0; i < shape2.Length; i++)
							shape2[i] = bodySkin2.GetBlendShapeWeight(i);
					}

				}

				if (bodySkin2 && (shape2.Length > 0)) {
					for (int i = 0; i < bodySkinMesh2.blendShapeCount; i++) {
						string shapeName2 = bodySkinMesh2.GetBlendShapeName(i);
						shape2[i] = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), shapeName2, shape2[i], 0f, 100f);
						bodySkin2.SetBlendShapeWeight(i, shape2 [i]);
						vertPos += vertOffset;
					}

				} else {
					blendNotifierString = "No blendshapes found on this object.";
					Debug.Log("No blendshapes found");
					bodySkin2 = null;
					bodyMesh2 = null;
				}
			}
			vertPos += vertOffset;
			if (!bodyMesh3) {
				GUI.Label(new Rect(5, vertPos, 300, 20), blendNotifierString, customSkin.GetStyle("CustomLabel"));
				vertPos += vertOffset;
				bodyMesh3 = (GameObject)EditorGUI.ObjectField(new Rect(5, vertPos, 300, 20), "Skinned mesh:", bodyMesh3, typeof(GameObject));
			} else {

				if (!bodySkin3) {

					bodySkin3 = bodyMesh3.GetComponent<SkinnedMeshRenderer>();
					if (bodySkin3) {
						bodySkinMesh3 = bodySkin3.sharedMesh;

						shape3 = new float[bodySkinMesh3.blendShapeCount];
						for (int i = 0; i < shape3.Length; i++)
							shape3[i] = bodySkin3.GetBlendShapeWeight(i);
					}

				}


				if (bodySkin3 && (shape3.Length > 0)) {
					for (int i = 0; i < bodySkinMesh3.blendShapeCount; i++) {
						string shapeName3 = bodySkinMesh3.GetBlendShapeName(i);
						shape3[i] = EditorGUI.Slider(new Rect(5, vertPos, 300, 20), shapeName3, shape3[i], 0f, 100f);
						bodySkin3.SetBlendShapeWeight(i, shape3 [i]);
						vertPos += vertOffset;
					}

				} else {
					blendNotifierString = "No blendshapes found on this object.";
					Debug.Log("No blendshapes found");
					bodySkin3 = null;
					bodyMesh3 = null;
				}

			}
            vertPos += vertOffset *2;

            GUI.Label(new Rect(5, vertPos, 300, 20), "Save Prefab", customSkin.GetStyle("CustomLabel"));
            vertPos += vertOffset;
            // When the name is empty, the file is named after the model with _Edited appended,
            // both in the label below and in SavePreset.
            presetName = EditorGUI.TextField(new Rect(5, vertPos, 260, 20), "Save preset as: ------->", presetName);
            if (GUI.Button(new Rect(265, vertPos, 40, 40), "SAVE POSE", customSkin.GetStyle("SaveButton"))) {
                SavePreset();
            }
            vertPos += vertOffset *2;
            if (presetName != null && presetName != "") {
                GUI.Label(new Rect(5, vertPos, 300, 20), presetName + ".prefab will be saved to your assets folder.", customSkin.GetStyle("CustomLabel"));
            }
            else if (model)
            {
                GUI.Label(new Rect(5, vertPos, 300, 20), model.transform.name + "_Edited.prefab will be saved to your assets folder.", customSkin.GetStyle("CustomLabel"));
            }
            
            
            vertPos += vertOffset *2;
            if (GUI.Button(new Rect(5, vertPos, 300, 30), "RESET VALUES")) {
                // Only the slider values are reset here. OnInspectorUpdate then applies the
                // defaults, which brings scales back to 1 and the paired joints back to their
                // captured positions.
                ResetCharacter();
            }

            vertPos += vertOffset;
            if (GUI.Button(new Rect(5, vertPos, 300, 30), "SELECT NEW CHARACTER")) {
                // Clears the model and all stage flags outside play mode, so the next repaint
                // returns to the picker.
                Startup();
            }

            vertPos += vertOffset;
            if (GUI.Button(new Rect(5, vertPos, 300, 30), "EXIT")) {
                // GetWindow returns this open window, which is then closed.
                HEditorWindow window = (HEditorWindow)EditorWindow.GetWindow(typeof(HEditorWindow));
                window.Close();
            }
			
			vertPos += vertOffset *2;
			GUI.Label(new Rect(5, vertPos, 300, 20), "Humanoid Editor - Copyright 2018 Telrorex", customSkin.GetStyle("CustomLabel"));
			// Reset after the last row so the next repaint lays out from the top again.
			vertPos = 0;
		}
		GUILayout.EndHorizontal ();
		GUILayout.EndVertical ();
		GUILayout.EndScrollView ();
	}





	//JOINT LOCATOR
	public void FindJoints()
	{	
        // Set before the checks so that OnGUI calls this only once per selection. A rejected model
        // is cleared by Startup, which also clears this flag outside play mode.
        findingJoints = true;
        modelAnim = model.GetComponentInChildren<Animator>();

        // A missing Animator, or a Hips lookup that yields no transform, ends in an exception that
        // the catch treats as a non-humanoid model.
        try
        {
            if (modelAnim.GetBoneTransform(HumanBodyBones.Hips).name == rootString)
            {
                Debug.Log("This model is not compatible.");
                Startup();
                return;
            }
        }
        catch (Exception) {
            Debug.Log("This is not a humanoid character.");
            Startup();
            return;
        } 


        
        children = model.GetComponentsInChildren<Transform>();
        // The Hips' parent is the transform the height slider scales as a whole; offsetInit keeps
        // its starting local y.
        root = modelAnim.GetBoneTransform(HumanBodyBones.Hips).parent;
        offsetInit = root.localPosition.y;
        jaw = modelAnim.GetBoneTransform(HumanBodyBones.Jaw);
        head = modelAnim.GetBoneTransform(HumanBodyBones.Head);
        eye = modelAnim.GetBoneTransform (HumanBodyBones.LeftEye);
		eyeR = modelAnim.GetBoneTransform (HumanBodyBones.RightEye);

        // thighR and footR hold the left-side bones and thighL and footL hold the right-side
        // bones. Each pair always receives the same scale, so this assignment does not change the
        // result.
        thighR = modelAnim.GetBoneTransform(HumanBodyBones.LeftUpperLeg);
        thighL = modelAnim.GetBoneTransform(HumanBodyBones.RightUpperLeg);
        footR = modelAnim.GetBoneTransform(HumanBodyBones.LeftFoot);
        footL = modelAnim.GetBoneTransform(HumanBodyBones.RightFoot);

		spine1 = modelAnim.GetBoneTransform (HumanBodyBones.Spine);
		// These are the shoulder bones, so the arm slider also scales everything below them,
		// including the hands, and the hand slider multiplies on top of it.
		armL = modelAnim.GetBoneTransform(HumanBodyBones.LeftShoulder);
		armR = modelAnim.GetBoneTransform(HumanBodyBones.RightShoulder);
		handL = modelAnim.GetBoneTransform(HumanBodyBones.LeftHand);
		handR = modelAnim.GetBoneTransform(HumanBodyBones.RightHand);

	}

	/// <summary>
	/// The joints' current rotation and local position are captured once, as the baseline for the
	/// shift sliders. setCustom stops this from being repeated, so later slider moves never
	/// compound. Startup clears the flag, and that is what allows a fresh capture. A joint put into
	/// its field afterwards takes its own position as its baseline in OnGUI.
	/// </summary>
	public void FindCustomJoints() {
		setCustom = true;
		// If either joint is missing, nothing is captured, but setCustom stays true, so no later
		// capture happens until Startup clears it.
		if (custom1 && custom2) {
			customRot = custom1.eulerAngles.y;
			customXRot = custom1.eulerAngles.x;
			customZRot = custom1.eulerAngles.z;
			breastPos = custom1.localPosition;
			custom2Rot = custom2.eulerAngles.y;
			custom2XRot = custom2.eulerAngles.x;
			custom2ZRot = custom2.eulerAngles.z;
			breastRPos = custom2.localPosition;

		}

	}

	//VALUE UPDATER
	void OnInspectorUpdate()
	{
        // Until FindJoints has run there are no bone references, so nothing is applied.
        if (findingJoints)
            {
			// Every value is reapplied on each call, so the transforms always match the current
			// sliders rather than accumulating changes.
			modelScaleVector = new Vector3(modelScale, modelScale, modelScale);
			root.localScale = modelScaleVector;

            // set height, keeping the model's x and z
            model.transform.localPosition = new Vector3(model.transform.localPosition.x, heightOffset, model.transform.localPosition.z);
            // Eyes and jaw are children of the head, so their own factors multiply with the head
            // scale.
            head.localScale = new Vector3(headScale, headScale, headScale);

            // Only one axis flag can be true, so at most one of these three blocks runs. The
            // blocks differ in which local axis gets the leg length and which axis of the feet
            // stays at 1. For y-up, a thigh gets (thighsScale, legsLength, thighsScale) and so
            // stretches along the bone's y.
            if (yUp) {
				if (armL)
					armL.localScale = new Vector3(armScale, armScale, armScale);
				if (armR)
					armR.localScale = new Vector3(armScale, armScale, armScale);
				handL.localScale = new Vector3(handScale, handScale, handScale);
				handR.localScale = new Vector3(handScale, handScale, handScale);
                footL.localScale = new Vector3(footScale, 1f, footScale);
                footR.localScale = new Vector3(footScale, 1f, footScale);
                thighL.localScale = new Vector3(thighsScale, legsLength, thighsScale);
                thighR.localScale = new Vector3(thighsScale, legsLength, thighsScale);
				// The shoulders and the jaw are optional, so their scale is applied only when the rig maps them.
				if (jaw)
					jaw.localScale = new Vector3(1, 1, overBite);
			}
			// Z-up puts legsLength on z, leaves the feet's z at 1, and applies the overbite factor
			// on the jaw's z as y-up does.
			if (zUp) {
				if (armL)
					armL.localScale = new Vector3(armScale, armScale, armScale);
				if (armR)
					armR.localScale = new Vector3(armScale, armScale, armScale);
				handL.localScale = new Vector3(handScale, handScale, handScale);
				handR.localScale = new Vector3(handScale, handScale, handScale);
                footL.localScale = new Vector3(footScale, footScale, 1f);
                footR.localScale = new Vector3(footScale, footScale, 1f);
                thighL.localScale = new Vector3(thighsScale, thighsScale, legsLength);
                thighR.localScale = new Vector3(thighsScale, thighsScale, legsLength);
                if (jaw)
					jaw.localScale = new Vector3(1, 1, overBite);
			}
			// X-up puts legsLength on x, leaves the feet's x at 1, and moves the overbite factor
			// to the jaw's x.
			if (xUp) {
				if (armL)
					armL.localScale = new Vector3(armScale, armScale, armScale);
				if (armR)
					armR.localScale = new Vector3(armScale, armScale, armScale);
				handL.localScale = new Vector3(handScale, handScale, handScale);
				handR.localScale = new Vector3(handScale, handScale, handScale);
                footL.localScale = new Vector3(1f, footScale, footScale);
                footR.localScale = new Vector3(1f, footScale, footScale);
                thighL.localScale = new Vector3(legsLength, thighsScale, thighsScale);
                thighR.localScale = new Vector3(legsLength, thighsScale, thighsScale);
                if (jaw)
					jaw.localScale = new Vector3(overBite, 1, 1);
			}

			if (eye) {
				// The right eye is scaled only when the left eye exists, and the rig maps it too.
				if (eyeR)
					eyeR.localScale = new Vector3 (eyesScale, eyesScale, eyesScale);
				eye.localScale = new Vector3 (eyesScale, eyesScale, eyesScale);

			}
			// Both joints must still be in their fields. Clearing either field stops these writes,
			// and the joints keep their last scale and position.
			if (setCustom && custom1 && custom2) {
				
				custom1.localScale = new Vector3(breastScaleX, breastScaleY, breastScaleZ);
				custom2.localScale = new Vector3(breastScaleX, breastScaleY, breastScaleZ);
				// Shift X and Shift Y are subtracted and Shift Z is added. This is applied
				// identically to both joints, in each joint's own local space, from the position
				// captured for it. For example, breastX = 0.1 with a stored x of 0.5
				// gives a local x of 0.4.
				custom2.localPosition = new Vector3(breastX * -1 + breastRPos.x, breastHeight * -1 + breastRPos.y, breastDepth +  breastRPos.z);

				custom1.localPosition = new Vector3 (breastX * -1 + breastPos.x, breastHeight * -1 + breastPos.y, breastDepth + breastPos.z);
			}
			// Applied per axis with no stored baseline, so a factor of 1 sets that axis's local
			// scale to exactly 1.
			if (custom3) {
				custom3.localScale = new Vector3 (custom3X, custom3Y, custom3Z);
			}

			if (custom4) {
				custom4.localScale = new Vector3 (custom4X, custom4Y, custom4Z);
			}
		}
	}

	/// <summary>
	/// Returns every slider value to neutral: factors to 1, and the height offset and shifts to 0.
	/// Transforms change only when OnInspectorUpdate next runs, and blendshape weights and joint
	/// assignments are left untouched.
	/// </summary>
	public void ResetCharacter() {
		modelScale = 1f;
		headScale = 1f;
		eyesScale = 1f;
		overBite = 1f;
		armScale = 1f;
        thighsScale = 1f;
        footScale = 1f;
	    handScale  = 1f;
        heightOffset = 0;
        legsLength = 1f;
		breastScaleX = 1;
		breastScaleY = 1;
		breastScaleZ = 1;
		breastHeight = 0; 
		breastDepth = 0;
		breastX = 0;
		custom3X = 1; 
		custom3Y = 1; 
		custom3Z = 1;
		custom4X = 1;
		custom4Y = 1;
		custom4Z = 1;


	}
    /// <summary>
    /// Asks for confirmation and then writes the scene model to a prefab asset directly under
    /// Assets; choosing Cancel writes nothing.
    /// </summary>
    public void SavePreset()
    {
        UnityEngine.Object newPrefab;

        if (presetName != null && presetName != "")
        {
            if (EditorUtility.DisplayDialog(" Save Prefab", "Save " + presetName + " to your Assets folder?", "OK",
                    "Cancel"))
            {
                // An empty prefab asset is created at the path and then filled from the scene
                // model; ConnectToPrefab links the scene instance to the new asset.
                newPrefab = PrefabUtility.CreateEmptyPrefab("Assets/" + presetName + ".prefab");
                PrefabUtility.ReplacePrefab(model, newPrefab, ReplacePrefabOptions.ConnectToPrefab);
            }
            
        }
        else
        {
            // With no preset name, the file is named after the model, so a model called Hero
            // becomes Assets/Hero_Edited.prefab.
            if (EditorUtility.DisplayDialog(" Save Prefab", "Save " + model.name + "_Edited.prefab to your Assets folder?", "OK",
                   "Cancel"))
            {
                newPrefab = PrefabUtility.CreateEmptyPrefab("Assets/" + model.name + "_Edited.prefab");
                PrefabUtility.ReplacePrefab(model, newPrefab, ReplacePrefabOptions.ConnectToPrefab);
            }
        }





    }
}
