namespace DrateVex.Model
{
    /// <summary>
    /// Quick transfer picks one item from a source location chosen beforehand, so the screen
    /// shows that location and offers no location change.
    /// </summary>
    public class QuickTransferUiConfiguration : TransferPickUiConfiguration
    {
    }
}
