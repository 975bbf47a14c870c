using System;

namespace BraroTec
{
    /// <summary>
    /// Callbacks an ISP raises from its worker thread.
    /// </summary>
    public class Events
    {
        public Action<string> OnInfoChange;
        public Action<Status> OnStatusChange;
        public Action<int> OnProgressChange;
    }
}
