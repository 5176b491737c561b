/*
 * Turns left and right on-screen button presses into one static axis value, and shows or hides the
 * joystick on ending-screen and game-completion events.
 */
using UnityEngine;

public class UIJoystick : UIBase {
    /// <summary>
    /// Static, so GetAxis reads them without an instance and every joystick shares them.
    /// </summary>
    static bool leftPressed = false;
    static bool rightPressed = false;

    void Awake()
    {
        UIEnding.readyClickedEvent += Show;
        UIEnding.restartedEvent += Show;
        OnlineGameController.gameCompletedEvent += Hide;
    }

    private void OnDestroy()
    {
        UIEnding.readyClickedEvent -= Show;
        UIEnding.restartedEvent -= Show;
        OnlineGameController.gameCompletedEvent -= Hide;
    }

    public void OnLeftPressed()
    {
        leftPressed = true;
    }

    public void OnLeftReleased()
    {
        leftPressed = false;
    }

    public void OnRightPressed()
    {
        rightPressed = true;
    }

    public void OnRightReleased()
    {
        rightPressed = false;
    }

    static public float GetAxis()
    {
        // Both held cancel out to 0; otherwise left alone gives -1 and right alone gives 1.
        if (leftPressed && rightPressed)
            return 0;
        if (leftPressed)
            return -1;
        if (rightPressed)
            return 1;
        return 0;
    }

}
