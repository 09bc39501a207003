/// <summary>
/// Cast to the inventory page index, so the order matters: 0 is clues, 1 is dossier.
/// </summary>
public enum PageName
{
    Clues,
    Dossier
}
