/*
 * Drag tutorial step that shows the HandDrag hand and completes on a release far enough from the
 * press point, roughly in dragDirectionAngle's direction.
 */
using UnityEngine;

public class TutorialOnDrag : TutorialHighlight
{
    private Vector3 _dragStartPos;
    public float dragDirectionAngle = 135f;
    public float dragDistance = 100f;

    public override void SetTutorialPanel()
    {
        base.SetTutorialPanel();
        tutorialPanel.SetHandAnimation("HandDrag");
    }

    protected override void DoUpdate()
    {
        if (Input.GetMouseButtonDown(0))
            _dragStartPos = Input.mousePosition;
        if (!Input.GetMouseButtonUp(0))
            return;
        float dragLength = Vector3.Distance(Input.mousePosition, _dragStartPos);
        // Vector3.Angle is unsigned, so up-left and down-left both measure 135. For example, a
        // drag of (-100, 100) is about 141 long with offset 0, so it completes.
        float angleOffset = Mathf.Abs(Vector3.Angle(Vector3.right, Vector3.Normalize(Input.mousePosition - _dragStartPos)) - dragDirectionAngle);
        // Both the length and the direction must pass; with defaults that means at least 100
        // pixels and an angle above 90.
        if (dragLength < dragDistance || angleOffset >= 45f)
            return;
        DoComplete();
    }
}
