using System;
using System.Windows.Forms;
using System.Threading;


namespace RemoteCalendar
{
    #region Delegate Functions Define
    /* Define a delegate function which has no return value and no parameter */
    public delegate void NoParameterFun();

    /* Define a delegate function which has no return value and only a string parameter */
    public delegate void StringParameterFun(string msg);
    #endregion

    #region Synchronization result for Thread
    /* Define the possible synchronization result for the thread of synchronized.cs */
    public enum SynResult
    {
        Success = 0,
        AccountError = 1,
        DaraRequestedError = 2
    }
    #endregion

    #region Direction FOR RadioButton
    internal enum Direction
    {
        None,
        Vertical,
        Horizontal
    }
    #endregion
}
