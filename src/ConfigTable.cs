using System.Collections.Generic;

/// <summary>
/// A config table: its rows in file order, and the row of an id (null when there is none).
/// </summary>
public class ConfigTable<T> where T : ConfigRecord
{
    public List<T> records = new List<T>();

    public T GetRecord(int id)
    {
        return records.Find(record => record.id == id);
    }
}
