public enum SuspectSelectMode
{
    Default
}
