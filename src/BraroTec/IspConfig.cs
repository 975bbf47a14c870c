namespace BraroTec
{
    /// <summary>
    /// What one ISP upgrade sends and where: the image, the frame prefix and the serial port.
    /// </summary>
    public class IspConfig
    {
        public byte[] BIN;
        public byte[] prefix;
        public string portName;
        public int baudRate;
        public bool needDownloadKey;
        public bool isBinEncryped;
    }
}
