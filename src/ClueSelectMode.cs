/// <summary>
/// What selecting a clue in the inventory is for.
/// </summary>
public enum ClueSelectMode
{
    Default,
    FindVariance,
    AskAboutClue,
    Charge
}
