using System;
using UnityEngine;

public class TutorialOnDrag : TutorialHighlight
{
    private Vector3 _dragStartPos;
    public float dragDirectionAngle = 135f;
    public float dragDistance = 100f;

    public override void SetTutorialPanel()
    {
        base.SetTutorialPanel();
        this.tutorialPanel.SetHandAnimation("HandDrag");
    }

    /// <summary>
    /// Completes on release if the drag covered at least dragDistance pixels and its angle from
    /// screen-right is within 45 degrees of dragDirectionAngle. That angle is unsigned, so 135
    /// accepts both up-left and down-left.
    /// </summary>
    protected override void DoUpdate()
    {
        if (Input.GetMouseButtonDown(0))
            this._dragStartPos = Input.mousePosition;
        if (!Input.GetMouseButtonUp(0))
            return;
        float num1 = Vector3.Distance(Input.mousePosition, this._dragStartPos);
        float num2 = Mathf.Abs(Vector3.Angle(Vector3.right, Vector3.Normalize(Input.mousePosition - this._dragStartPos)) - this.dragDirectionAngle);
        if ((double) num1 < (double) this.dragDistance || (double) num2 >= 45.0)
            return;
        this.DoComplete();
    }
}
