namespace BraroTec
{
    /// <summary>
    /// The final outcome of an ISP upgrade; each is raised once, at its end.
    /// </summary>
    public enum Status
    {
        PORT_FAILED,
        PORT_CLOSED_AT_DETECTING,
        ISP_FAILED,
        ISP_SUCCESS
    }
}
