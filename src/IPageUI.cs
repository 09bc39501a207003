public interface IPageUI
{
}
