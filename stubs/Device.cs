// A stand-in for the robot board's bootloader, which is a device and is not here. It answers the
// ISP protocol written at the top of src/BraroTec/ISP.cs: frames come on standard input, lines go
// out on standard output, and each frame is logged to standard error. socat puts it behind a
// pseudo-terminal (stubs/device.sh).
// Usage: mono Device.exe <flash file> [flash size, 65536 by default]
using System;
using System.IO;
using System.Text;

class Device
{
    static readonly byte[] prefix = { 0xff, 0xaa, 0xaa, 0xaa };
    static Stream input = Console.OpenStandardInput();
    static Stream output = Console.OpenStandardOutput();

    static void Main(string[] args)
    {
        int flashSize = args.Length > 1 ? int.Parse(args[1]) : 65536;
        MemoryStream image = new MemoryStream();
        int length = 0;
        int sum = 0;
        while (true)
        {
            // Bytes before a whole prefix are skipped.
            for (int matched = 0; matched < prefix.Length; )
            {
                byte b = Read(1)[0];
                matched = b == prefix[matched] ? matched + 1 : (b == prefix[0] ? 1 : 0);
            }
            char command = (char)Read(1)[0];
            switch (command)
            {
                case 'D':
                    Log("D detect");
                    Answer("OK Robot board bootloader, flash " + flashSize + " bytes");
                    break;
                case 'H':
                    byte[] header = Read(9);
                    length = BitConverter.ToInt32(header, 1);
                    sum = BitConverter.ToInt32(header, 5);
                    image.SetLength(0);
                    Log("H flags " + header[0] + ", length " + length + ", sum " + sum);
                    Answer(length > flashSize ? "ERR The image of " + length + " bytes does not fit the flash of " + flashSize + " bytes." : "OK");
                    break;
                case 'P':
                    byte[] data = Read(BitConverter.ToUInt16(Read(2), 0));
                    image.Write(data, 0, data.Length);
                    Log("P " + data.Length + " bytes");
                    Answer("OK");
                    break;
                case 'E':
                    byte[] bin = image.ToArray();
                    int s = 0;
                    foreach (byte b in bin)
                    {
                        s += b;
                    }
                    Log("E " + bin.Length + " bytes, sum " + s);
                    if (bin.Length != length || s != sum)
                    {
                        Answer("ERR The image's length or sum does not match its header.");
                        break;
                    }
                    File.WriteAllBytes(args[0], bin);
                    Answer("OK");
                    break;
                default:
                    Log(command + " unknown");
                    Answer("ERR Unknown command.");
                    break;
            }
        }
    }

    // Ends the device when its input closes.
    static byte[] Read(int count)
    {
        byte[] buffer = new byte[count];
        for (int done = 0; done < count; )
        {
            int n = input.Read(buffer, done, count - done);
            if (n == 0)
            {
                Environment.Exit(0);
            }
            done += n;
        }
        return buffer;
    }

    static void Answer(string line)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(line + "\r\n");
        output.Write(bytes, 0, bytes.Length);
        output.Flush();
    }

    static void Log(string frame)
    {
        Console.Error.WriteLine("device: " + frame);
    }
}
