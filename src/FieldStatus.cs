/// <summary>
/// Ordered: SuspectEntry.ChangeFieldStatus only moves a field forward in this order.
/// </summary>
public enum FieldStatus
{
    Empty,
    Initial,
    FromDialogue,
    FromVariance,
    FromInterrogation
}
