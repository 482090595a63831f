/// <summary>
/// One opened-chest entry: object type, id, amount and new-card flag.
/// </summary>
public class OpenChestData {
  public ObjectType objectType;
  public int id;
  public int amount;
  public bool isNewCard;
}
