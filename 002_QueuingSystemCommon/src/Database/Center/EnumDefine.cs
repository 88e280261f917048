namespace QueuingSystem.Common.Database.Center
{
    /// <summary>
    /// 账号状态
    /// </summary>
    public enum UserStatus
    {
        /// <summary>
        /// The numbers are stored as int in CenterUser.status, so they must not be renumbered.
        /// </summary>
        use = 1,
        stop = 0
    }

    /// <summary>
    /// 工作日状态
    /// </summary>
    public enum WorkingStatus
    {
        /// <summary>
        /// nul (0) is the default value of the enum, meaning no working status has been set.
        /// </summary>
        nul = 0,
        workday = 1,
        restday = 2
    }
}
