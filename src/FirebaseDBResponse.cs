/// <summary>
/// The result of a read: whether a value was found, and its raw JSON; whether the read itself failed
/// (so nothing is known of the stored value).
/// </summary>
public class FirebaseDBResponse
{
    public bool isSuccess;
    public bool isFailed;
    public string rawData;
}
