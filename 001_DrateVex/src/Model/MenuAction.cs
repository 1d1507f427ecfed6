namespace DrateVex.Model
{
    /// <summary>
    /// 操作菜单动作
    /// 用于控制菜单的功能
    /// 对于不同的菜单，这些值可能有不同的含义
    /// </summary>
    public enum MenuAction
    {
        /// <summary>
        /// The meaning of each value depends on the menu that uses it; None also serves as the back
        /// entry.
        /// </summary>
        None,
        Resupply,
        Quit,
        Submit,
        Discard,
        ReturnToStart,
        ResetOrderPickings,
        ResetLinePickings,
        ExitPicking,
        RecordPicking,
        ExitPickingWithPartialPickings,
        SearchByItem,
        Filters
    }
}
