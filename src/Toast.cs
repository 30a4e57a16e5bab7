/*
 * Shows a short toast message. The static Initialization moves the toast's holder under an
 * optional parent, sets the text and position, then restarts a tween sequence. The sequence
 * activates the toast, swings it in while fading up, holds it for half a second, swings it out
 * while fading, then hides it and detaches it. Start must run first, because Initialization and
 * the tweens go through the static Self_Obj and Toast_Transform and each tween step is called by
 * method name.
 */
using UnityEngine;
using System;
public class Toast : MonoBehaviour {
    //--------------------------------------------------------------------------
    public static GameObject            Self_Obj;
    /// <summary>
    /// Static copy of toast_Transform. Its parent is the holder that Initialization repositions and
    /// reparents.
    /// </summary>
    public static Transform             Toast_Transform;
    //--------------------------------------------------------------------------
    public GameObject                   toast_Obj;
    public Transform                    toast_Transform;
    public Transform[]                  resolution_Transforms;
    
    public tk2dSprite                   toast_Sprite;
    public TextMesh                     toast_TextMesh;
    //--------------------------------------------------------------------------
    public static void Initialization(Transform parent, Vector3 position, string message) {
        if (parent != null) {
            // Moves the toast's holder, the parent of Toast_Transform, under the given parent so
            // the position below is local to it; SetToastObject("false") detaches it again.
            Toast_Transform.parent.parent = parent;
        }

        // The message goes into the child named "Text", which must carry a TextMesh.
        TextMesh toastTextMesh = Toast_Transform.FindChild("Text").GetComponent<TextMesh>();
        // Turns a literal backslash followed by n into a real newline.
        message = message.Replace("\\n", "\n");
        toastTextMesh.text = message;

        Toast_Transform.parent.localPosition            = position;

        Transition_In();
    }
    //--------------------------------------------------------------------------
    void Start() {
        SetStaticVariable();
        ResolutionCheck();
    }
    //.......................................................................
    // Set Static Variable
    //.......................................................................
    void SetStaticVariable() {
        Self_Obj = gameObject;

        Toast_Transform = toast_Transform;
    }
    //.......................................................................
    // Transition
    //.......................................................................
    static void Transition_In() {
        // Stopping running actions first lets a new toast restart from the beginning instead of
        // running alongside an earlier toast's tweens.
        CocosAction.StopAllActions(Self_Obj);
        InAnimation();
    }
    //.......................................................................
    static void InAnimation() {

        // Each phase lasts 0.25 s. On the way in, y goes 0.5 to 0, x-rotation 90 to 0 and alpha 0
        // to 1. After a 0.5 s hold, y goes 0 to -0.5, rotation 0 to -90 and alpha 1 to 0, about
        // one second in all.
        CocosAction.RunAction(Self_Obj, CCSequence.Create(
            CCCallFunc.Create(Self_Obj, "SetToastObject", "true"),
            CCSpawn.Create(
                CCActionTween.Create(0.25f, Self_Obj, "PositionAnimation", Toast_Transform, 0.5, 0),
                CCActionTween.Create(0.25f, Self_Obj, "RotationAnimation", Toast_Transform, 90, 0),
                CCActionTween.Create(0.25f, Self_Obj, "TransparencyAnimation", Toast_Transform, 0, 1)
                ),
            CCDelayTime.Create(0.5f),
            CCSpawn.Create(
                CCActionTween.Create(0.25f, Self_Obj, "PositionAnimation", Toast_Transform, 0, -0.5),
                CCActionTween.Create(0.25f, Self_Obj, "RotationAnimation", Toast_Transform, 0, -90),
                CCActionTween.Create(0.25f, Self_Obj, "TransparencyAnimation", Toast_Transform, 1, 0)
                ),
            CCCallFunc.Create(Self_Obj, "SetToastObject", "false")
            ));
    }
    //.......................................................................
    // Check Resolution
    //.......................................................................
    void ResolutionCheck() {
        for (int i = 0; i < resolution_Transforms.Length; i++) {
            Utilities.SceneResolution(resolution_Transforms[i], true);
        }
    }
    //--------------------------------------------------------------------------
    // Set Object Value
    //--------------------------------------------------------------------------
    void SetToastObject(string value) {
        bool visible = Utilities.LoadBool(value, false);

        toast_Obj.SetActive(visible);

        if (!visible) {
            // On hide the holder is detached, so it no longer stays under the parent passed to
            // Initialization.
            toast_Transform.parent.parent = null;
        }

    }
    //--------------------------------------------------------------------------
    // Animation
    //--------------------------------------------------------------------------
    void PositionAnimation(object[] paras) {
        float currentValue = Utilities.LoadFloat(paras[0], 0);
        Transform target_Transform = (Transform)paras[1];

        // Only y is tweened; x stays 0 and z stays 1.
        target_Transform.localPosition = new Vector3(0, currentValue, 1);
    }
    void RotationAnimation(object[] paras) {
        float currentValue = Utilities.LoadFloat(paras[0], 0);
        Transform target_Transform = (Transform)paras[1];

        target_Transform.localRotation = Quaternion.Euler(new Vector3(currentValue, 0, 0));
    }
    //.......................................................................
    void TransparencyAnimation(object[] paras) {
        float currentValue = Utilities.LoadFloat(paras[0], 0);

        // Only alpha changes; the sprite and text are both kept white.
        toast_Sprite.color = new Color(1, 1, 1, currentValue);
        toast_TextMesh.color = new Color(1, 1, 1, currentValue);
    }
}
