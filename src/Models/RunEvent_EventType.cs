namespace Calnoren.Process.DataBase.Models
{
    /// <summary>
    /// Kinds of run event; the int value is what RUNEVENT.EVENT_TYPE stores.
    /// </summary>
    public enum RunEvent_EventType
    {
        Start = 1,
        Stop = 2,
        Pause = 3,
    }
}
