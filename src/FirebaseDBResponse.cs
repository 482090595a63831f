/// <summary>
/// The result of a read: whether a value was found, and its raw JSON.
/// </summary>
public class FirebaseDBResponse
{
    public bool isSuccess;
    public string rawData;
}
