/// <summary>
/// Cell with CellUI's selection and data handling, adding no members.
/// </summary>
public class DossierCellUI : CellUI
{
}
