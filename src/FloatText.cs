/// <summary>
/// Message settings with defaults of 3 seconds shown and a 2 second fade-out, which Show passes to
/// FloatTextManager to broadcast.
/// </summary>
public class FloatText
{
    public FloatText(string text)
    {
        this.text = text;
        this.duration = 3f;
        this.doFadeOut = true;
        this.fadeOutDuration = 2f;
    }

    public string text { get; set; }

    public float duration { get; set; }

    public bool doFadeOut { get; set; }

    public float fadeOutDuration { get; set; }

    public void Show()
    {
        FloatTextManager.Show(this);
    }
}
