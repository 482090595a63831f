/// <summary>
/// Raised by a unit when it sees a target or starts attacking one.
/// </summary>
public delegate void DetectUnitHandle(UnitControl unit);
