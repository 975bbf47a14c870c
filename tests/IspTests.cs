using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BraroTec;
using Xunit;

// The tests share the device list, the environment and Mono's WinForms, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class IspTests
{
    internal static readonly string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));

    // Starts the command that puts a pseudo-terminal at port and waits for its link.
    internal static Process Plug(string port, string command, string arguments)
    {
        Process process = Process.Start(command, arguments);
        for (int i = 0; i < 100 && !File.Exists(port); i++)
        {
            Thread.Sleep(50);
        }
        return process;
    }

    // Ends a process with SIGTERM, so that socat ends its peer too.
    internal static void Unplug(Process process)
    {
        Process.Start("kill", process.Id.ToString()).WaitForExit();
        process.WaitForExit();
    }

    // Runs one upgrade with the values FormUpdate sets and waits for its final status.
    static Status Upgrade(string port, byte[] bin, List<int> progress, List<string> info, Action whileRunning = null)
    {
        Status status = Status.ISP_FAILED;
        ManualResetEvent done = new ManualResetEvent(false);
        IspConfig ispConfig = new IspConfig()
        {
            BIN = bin,
            prefix = new byte[] { 0xff, 0xaa, 0xaa, 0xAA },
            portName = port,
            baudRate = 250000,
            needDownloadKey = false,
            isBinEncryped = true
        };
        Events events = new Events()
        {
            OnInfoChange = info.Add,
            OnStatusChange = s => { status = s; done.Set(); },
            OnProgressChange = progress.Add
        };
        ISP isp = new ISP(ispConfig, events);
        isp.Start();
        if (whileRunning != null)
        {
            whileRunning();
        }
        Assert.True(done.WaitOne(30000));
        isp.Dispose();
        return status;
    }

    static string Temp(string name)
    {
        return Path.Combine(Path.GetTempPath(), name + Guid.NewGuid().ToString("N"));
    }

    [Fact]
    public void UpgradeWritesTheImageToTheDeviceFlash()
    {
        string port = Temp("COM");
        string flash = Temp("flash");
        byte[] bin = new byte[1000];
        new Random(1).NextBytes(bin);
        List<int> progress = new List<int>();
        List<string> info = new List<string>();
        Process device = Plug(port, "bash", stubs + "/device.sh " + port + " " + flash);
        try
        {
            Assert.Equal(Status.ISP_SUCCESS, Upgrade(port, bin, progress, info));
        }
        finally
        {
            Unplug(device);
        }
        Assert.Equal(100, progress[progress.Count - 1]);
        Assert.Equal(bin, File.ReadAllBytes(flash));
        Assert.All(info, line => Assert.EndsWith("\r\n", line));
    }

    [Fact]
    public void UpgradeFailures()
    {
        List<int> progress = new List<int>();
        List<string> info = new List<string>();
        Assert.Equal(Status.PORT_FAILED, Upgrade(Temp("COM"), new byte[10], progress, info));

        // Nothing answers the detect frames, then the far end closes.
        string port = Temp("COM");
        Process silent = Plug(port, "socat", "PTY,link=" + port + ",raw,echo=0 EXEC:\"sleep 60\"");
        Assert.Equal(Status.PORT_CLOSED_AT_DETECTING, Upgrade(port, new byte[10], progress, info, () =>
        {
            Thread.Sleep(1000);
            Unplug(silent);
        }));

        // A device whose flash is smaller than the image refuses it.
        port = Temp("COM");
        Process device = Plug(port, "bash", stubs + "/device.sh " + port + " " + Temp("flash") + " 100");
        try
        {
            Assert.Equal(Status.ISP_FAILED, Upgrade(port, new byte[1000], progress, info));
        }
        finally
        {
            Unplug(device);
        }
        Assert.Empty(progress);
        Assert.StartsWith("The image of 1000 bytes does not fit", info[info.Count - 1]);
    }
}
