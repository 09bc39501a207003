public interface IPageController
{
    void ShowUI();
    void HideUI();
}
