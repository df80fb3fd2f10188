namespace RemoteCalendar
{
    #region Synchronization Direction
    /* 
     * Delare an enum data type to represent how the data is synchronized, including bi-direction,
     * local-to-remote and remote-to-local.
     */
    public enum SyncDirection
    {
        BiDirection = 0,
        Local2Remote = 1,
        Remote2Local = 2
    };
    #endregion
}
