/// <summary>
/// Click-to-complete step from TutorialOnClick, shown with the HandHold hand animation instead.
/// </summary>
public class TutorialOnHold : TutorialOnClick
{
    public override void SetTutorialPanel()
    {
        base.SetTutorialPanel();
        tutorialPanel.SetHandAnimation("HandHold");
    }
}
