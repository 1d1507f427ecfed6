namespace DrateVex
{
    /// <summary>
    /// Values of the over-pick setting (BaseUiConfiguration.AllowOverPick, Receive_OverPickMode,
    /// Jobs_OverPickMode).
    /// </summary>
    static class OverPickMode
    {
        internal const int NotAllowed = 0;
        internal const int Prompt = 1;
        internal const int Allow = 2;
    }
}
