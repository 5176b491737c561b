/*
 * Parses CSV rows under Resources into CharacterData and ClothingData through each row's FeedData.
 * Each database loads its table on the first access to rows and keeps it. The random pickers
 * filter the rows first and then choose with UnityEngine.Random.
 */
using System.Collections.Generic;
using UnityEngine;

public enum ClothingType
{
    Head, Mouth, Wheel, Back
}

public class CharacterData : Data
{
    public int id;
    public int type;
    public string name;

    public override bool FeedData(string[] data)
    {
        // Exactly three columns, id, type and name, or the row is refused.
        if (data.Length != 3)
        {
            return false;
        }
        // int.TryParse accepts surrounding spaces, and a name that is empty after trimming refuses
        // the row.
        name = data[2].Trim();
        return int.TryParse(data[0], out id) && int.TryParse(data[1], out type) && name != "";
    }
}

public class ClothingData : Data
{
    public int id;
    public ClothingType slot;
    public int characterType;

    public override bool FeedData(string[] data)
    {
        // Enum.TryParse also accepts a number such as "7", which gives a value outside the enum.
        // IsDefined refuses such values, so only Head, Mouth, Wheel or Back pass.
        return data.Length == 3 && int.TryParse(data[0], out id)
            && System.Enum.TryParse(data[1].Trim(), out slot) && System.Enum.IsDefined(typeof(ClothingType), slot)
            && int.TryParse(data[2], out characterType);
    }
}

public static class DataReader
{
    /// <summary>
    /// Rows of a CSV under Resources, after its header line. A row whose FeedData refuses it is
    /// skipped with a warning.
    /// </summary>
    public static List<T> Read<T>(string path) where T : Data, new()
    {
        List<T> rows = new List<T>();
        // Splitting on '\n' leaves a '\r' at the end of CRLF lines, and the Trim calls below
        // remove it.
        string[] lines = Resources.Load<TextAsset>(path).text.Split('\n');
        // Starts at index 1 to skip the header. The warning's i + 1 counts the header as row 1.
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim() == "")
            {
                continue;
            }
            T row = new T();
            if (row.FeedData(lines[i].Trim().Split(',')))
            {
                rows.Add(row);
            }
            else
            {
                Debug.LogWarningFormat("{0}: row {1} skipped: {2}", path, i + 1, lines[i].Trim());
            }
        }
        return rows;
    }
}

public static class CharacterDatabase
{
    static List<CharacterData> _rows;

    public static List<CharacterData> rows
    {
        // Loads on the first read and keeps the list after that.
        get { return _rows ?? (_rows = DataReader.Read<CharacterData>("Characters")); }
    }

    public static CharacterData GetData(int id)
    {
        return rows.Find(data => data.id == id);
    }

    public static CharacterData GetRandomAIData(List<int> exceptIds)
    {
        List<CharacterData> candidates = rows.FindAll(data => !exceptIds.Contains(data.id));
        // Random.Range with ints excludes its maximum, so every candidate can be picked. At least
        // one candidate must remain, because index 0 of an empty list throws.
        return candidates[Random.Range(0, candidates.Count)];
    }
}

public static class ClothingDatabase
{
    static List<ClothingData> _rows;

    public static List<ClothingData> rows
    {
        get { return _rows ?? (_rows = DataReader.Read<ClothingData>("Clothing")); }
    }

    public static ClothingData GetRandomData(ClothingType slot, int characterType)
    {
        List<ClothingData> candidates = rows.FindAll(data => data.slot == slot && data.characterType == characterType);
        return candidates[Random.Range(0, candidates.Count)];
    }
}
