// Stands in for 2D Toolkit's tk2dButton: no hit-testing of its own; the host presses it with Press(),
// which (when the button is enabled and active) raises ButtonDownEvent, ButtonPressedEvent, ButtonUpEvent.
using System;
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public Camera viewCamera;

    public event ButtonHandlerDelegate ButtonDownEvent;
    public event ButtonHandlerDelegate ButtonPressedEvent;
    public event ButtonHandlerDelegate ButtonUpEvent;

    // Host: a press and release on the button. A handler's exception is logged, as a script's is.
    public void Press()
    {
        if (!isActiveAndEnabled) return;
        try
        {
            if (ButtonDownEvent != null) ButtonDownEvent(this);
            if (ButtonPressedEvent != null) ButtonPressedEvent(this);
            if (ButtonUpEvent != null) ButtonUpEvent(this);
        }
        catch (Exception e) { Debug.LogException(e); }
    }
}
