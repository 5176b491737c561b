/// <summary>
/// A tutorial that runs only in the dojo.
/// </summary>
public class DojoTutorialValidator : TutorialValidator
{
    public override bool IsValidated()
    {
        return MapManager.isInDojo;
    }
}
