/// <summary>
/// Base for objects filled from one row of string fields.
/// </summary>
public abstract class Data {
    // Return false if data parsed into invalid values
    public abstract bool FeedData(string[] data);
}
