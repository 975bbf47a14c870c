using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

// The ISP protocol spoken with the board's bootloader.
// Host to device, one frame per command: the prefix, a command byte and its payload.
//   'D' detect, no payload.
//   'H' header: a flags byte (bit 0 isBinEncryped, bit 1 needDownloadKey), then the image length
//       and the image sum (the plain int sum of its bytes), 4 bytes little-endian each.
//   'P' packet: a 2-byte little-endian length and up to 256 bytes of the image.
//   'E' end.
// Device to host, one ASCII line per frame ending "\r\n": "OK" or "OK <text>" accepts,
// "ERR <reason>" refuses. The image is sent as it is: an encrypted one is the device's to decrypt.
namespace BraroTec
{
    /// <summary>
    /// Runs one upgrade on a worker thread, which raises OnStatusChange exactly once, at its end.
    /// </summary>
    public class ISP : IDisposable
    {
        const int packetSize = 256;
        const int detectInterval = 100;
        const int answerTimeout = 2000;

        IspConfig config;
        Events events;
        SerialPort serialPort;
        StringBuilder received = new StringBuilder();

        public ISP(IspConfig config, Events events)
        {
            this.config = config;
            this.events = events;
        }

        public void Start()
        {
            Thread thread = new Thread(() => events.OnStatusChange(Upgrade()));
            thread.IsBackground = true;
            thread.Start();
        }

        // Called on the UI thread from inside OnStatusChange while the worker waits in Invoke, so
        // it only closes the port and does not wait for the worker.
        public void Dispose()
        {
            if (serialPort != null)
            {
                serialPort.Close();
            }
        }

        Status Upgrade()
        {
            try
            {
                serialPort = new SerialPort(config.portName, config.baudRate);
                serialPort.ReadTimeout = detectInterval;
                serialPort.WriteTimeout = answerTimeout;
                serialPort.Open();
            }
            catch (Exception)
            {
                return Status.PORT_FAILED;
            }

            // No time limit: the user resets the board into its bootloader.
            string answer = null;
            try
            {
                while (answer == null)
                {
                    Send('D', new byte[0]);
                    answer = ReadLine(detectInterval);
                }
                // Answers to the detect frames that waited while the board woke up are dropped.
                while (ReadLine(detectInterval) != null)
                {
                }
            }
            catch (Exception e) when (e is IOException || e is TimeoutException)
            {
                // A pulled cable gives IOException on Windows; Mono times the write out once the
                // far end has closed.
                return Status.PORT_CLOSED_AT_DETECTING;
            }

            try
            {
                byte[] bin = config.BIN;
                int sum = 0;
                foreach (byte b in bin)
                {
                    sum += b;
                }
                byte flags = (byte)((config.isBinEncryped ? 1 : 0) | (config.needDownloadKey ? 2 : 0));
                byte[] header = new byte[] { flags }.Add(BitConverter.GetBytes(bin.Length), 4).Add(BitConverter.GetBytes(sum), 4);
                if (!Accepted(answer) || !Command('H', header))
                {
                    return Status.ISP_FAILED;
                }

                for (int sent = 0; sent < bin.Length; )
                {
                    int length = Math.Min(packetSize, bin.Length - sent);
                    byte[] data = new byte[length];
                    Array.Copy(bin, sent, data, 0, length);
                    if (!Command('P', BitConverter.GetBytes((ushort)length).Add(data, length)))
                    {
                        return Status.ISP_FAILED;
                    }
                    sent += length;
                    events.OnProgressChange(sent * 100 / bin.Length);
                }

                return Command('E', new byte[0]) ? Status.ISP_SUCCESS : Status.ISP_FAILED;
            }
            catch (Exception e) when (e is IOException || e is TimeoutException)
            {
                return Status.ISP_FAILED;
            }
        }

        void Send(char command, byte[] payload)
        {
            byte[] frame = config.prefix.Add(new byte[] { (byte)command }, 1).Add(payload, payload.Length);
            serialPort.Write(frame, 0, frame.Length);
        }

        // Sends one frame and waits for its line; false for "ERR" or no answer.
        bool Command(char command, byte[] payload)
        {
            Send(command, payload);
            return Accepted(ReadLine(answerTimeout));
        }

        // The text after the line's first word, the device's info or reason, goes to OnInfoChange.
        bool Accepted(string line)
        {
            if (line == null)
            {
                return false;
            }
            int space = line.IndexOf(' ');
            if (space != -1)
            {
                events.OnInfoChange(line.Substring(space + 1) + "\r\n");
            }
            return line == "OK" || line.StartsWith("OK ");
        }

        // Gathers what the port gives until a whole line stands in received; null after timeout
        // milliseconds without one.
        string ReadLine(int timeout)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            byte[] buffer = new byte[256];
            int pos;
            while ((pos = received.IndexOf("\r\n")) == -1)
            {
                if (DateTime.Now > end)
                {
                    return null;
                }
                try
                {
                    int count = serialPort.Read(buffer, 0, buffer.Length);
                    received.Append(Encoding.ASCII.GetString(buffer, 0, count));
                }
                catch (TimeoutException)
                {
                }
            }
            string line = received.Substring(0, pos);
            received.Remove(0, pos + 2);
            return line;
        }
    }
}
