/*
 * Checks the Tools helpers against local fixtures: forms for centring, temporary files for sums,
 * reading, images and extensions, a loopback HttpListener for fetching, downloading and uploading,
 * config text for editing and saving, and device.sh's board for serial discovery. The serial test
 * shares IspTests.Plug, Unplug and the PNP_ENTITIES variable with other tests.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tools
{
    public class ToolsTests
    {
        [Fact]
        public void MoveWindowToCenterCentresTheChildOnItsFather()
        {
            Form father = new Form { Location = new Point(100, 50), Size = new Size(400, 300) };
            Form child = new Form { Size = new Size(200, 100) };
            // The child lands at its father's location plus half the size difference: x = 100 +
            // (400 - 200) / 2 = 200, y = 50 + (300 - 100) / 2 = 150.
            Tools.MoveWindowToCenter(child, father);
            Assert.Equal(new Point(200, 150), child.Location);
        }

        [Fact]
        public void FileHelperSumsReadsAndNamesFiles()
        {
            // 0xFF + 0x02 is 255 + 2 = 257, so the check passes for 257 and fails for 1.
            Assert.True(Tools.FileHelper.CheckFileSum(new byte[] { 0xFF, 0x02 }, 257));
            Assert.False(Tools.FileHelper.CheckFileSum(new byte[] { 0xFF, 0x02 }, 1));
            string fileName = Path.GetTempFileName();
            File.WriteAllText(fileName, "<listen port>=<5476>;");
            Assert.Equal("<listen port>=<5476>;", Tools.FileHelper.GetContentFromFile(fileName));
            // A real PNG loads with its size; the same file rewritten as text, and a missing file,
            // give null.
            new Bitmap(7, 5).Save(fileName, ImageFormat.Png);
            Assert.Equal(new Size(7, 5), Tools.FileHelper.LoadImageFromFile(fileName).Size);
            File.WriteAllText(fileName, "not an image");
            Assert.Null(Tools.FileHelper.LoadImageFromFile(fileName));
            string missing = fileName + ".missing";
            Assert.Null(Tools.FileHelper.GetContentFromFile(missing));
            Assert.Null(Tools.FileHelper.LoadImageFromFile(missing));
            // The type is the text after the last dot, so a.tar.gz gives gz; a name with no dot
            // gives null.
            Assert.Equal("gz", Tools.FileHelper.GetFileTypeName("a.tar.gz"));
            Assert.Null(Tools.FileHelper.GetFileTypeName("firmware"));
        }

        [Fact]
        public void WebHelperGetsDownloadsAndUploads()
        {
            // Port 0 picks a free loopback port; stopping the probe leaves nothing listening
            // there, so this first fetch fails and gives an empty string.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            Assert.Equal("", Tools.WebHelper.GetWebSource(url + "page"));

            HttpListener server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            byte[] uploaded = null;
            ManualResetEvent received = new ManualResetEvent(false);
            // The thread serves requests until server.Stop in the finally makes GetContext throw,
            // which the catch takes as its end.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = server.GetContext();
                        MemoryStream body = new MemoryStream();
                        context.Request.InputStream.CopyTo(body);
                        string reply = "";
                        // A POST records its body and signals received; /missing answers 404; any
                        // other path is echoed back, so each check can tell which URL reached the
                        // server.
                        if (context.Request.HttpMethod == "POST")
                        {
                            uploaded = body.ToArray();
                            received.Set();
                        }
                        else if (context.Request.Url.AbsolutePath == "/missing")
                        {
                            context.Response.StatusCode = 404;
                        }
                        else
                        {
                            reply = "served " + context.Request.Url.AbsolutePath;
                        }
                        byte[] bytes = Encoding.UTF8.GetBytes(reply);
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The server was stopped.
                }
            }) { IsBackground = true }.Start();
            try
            {
                Assert.Equal("served /page", Tools.WebHelper.GetWebSource(url + "page"));
                string fileName = Path.GetTempFileName();
                Assert.True(Tools.WebHelper.DownloadFile(url + "firmware.bin", fileName));
                Assert.Equal("served /firmware.bin", File.ReadAllText(fileName));
                Assert.False(Tools.WebHelper.DownloadFile(url + "missing", fileName));

                // A failed upload must not end the process. The test host outlives an unhandled
                // exception on another thread, so the upload runs in a plain Mono process.
                string script = fileName + ".cs";
                // The script's final sleep keeps the process alive while the upload of the missing
                // file fails; exit code 0 shows that failure did not end it.
                File.WriteAllText(script, "Tools.Tools.WebHelper.UploadFileAsyc(\"" + url + "upload\", \"" + fileName + ".missing\", 0);\nSystem.Threading.Thread.Sleep(1000);\n");
                Process upload = Process.Start(new ProcessStartInfo("csharp", "-r:" + typeof(Tools).Assembly.Location + " " + script) { UseShellExecute = false });
                upload.WaitForExit();
                Assert.Equal(0, upload.ExitCode);
                File.WriteAllText(fileName, "uploaded log");
                // Right after the call nothing has arrived, so with 500 as its last argument the
                // upload lands later, within ten seconds.
                Tools.WebHelper.UploadFileAsyc(url + "upload", fileName, 500);
                Assert.False(received.WaitOne(0));
                Assert.True(received.WaitOne(10000));
                Assert.Contains("uploaded log", Encoding.UTF8.GetString(uploaded));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ConfigParsesEditsAndSavesItsText()
        {
            // The text holds two listen port entries and a name whose value lacks angle brackets:
            // the first listen port wins, and name counts as absent, read as an empty string.
            Tools.Config config = new Tools.Config("<listen port>=<5476>;\r\n<loop test>=<false>;\r\n<name>=value;\r\n<listen port>=<1>;\r\n");
            Assert.Equal("5476", config.GetConfig("listen port"));
            Assert.Equal("false", config.GetConfig("loop test"));
            Assert.False(config.Contains("name"));
            Assert.Equal("", config.GetConfig("name"));

            // AddOrModify replaces loop test and adds baud rate; after Delete no listen port entry
            // is left, though the text held two.
            config.AddOrModify("loop test", "true");
            config.AddOrModify("baud rate", "250000");
            config.Delete("listen port");
            Assert.False(config.Contains("listen port"));
            Assert.True(config.Contains("baud rate"));
            string fileName = Path.GetTempFileName();
            // Save writes exactly GetAllConfig's text, and parsing it again gives back the edited
            // values.
            config.Save(fileName);
            Assert.Equal(config.GetAllConfig(), File.ReadAllText(fileName));
            Tools.Config loaded = new Tools.Config(File.ReadAllText(fileName));
            Assert.Equal("true", loaded.GetConfig("loop test"));
            Assert.Equal("250000", loaded.GetConfig("baud rate"));
        }

        [Fact]
        public void GetSerialListFindsThePluggedCH340PortOnly()
        {
            // The list holds only COM1, which is not a CH340 port; device.sh adds the board's
            // entity for COM5 while it runs.
            string list = Path.GetTempFileName();
            File.WriteAllText(list, "Communications Port (COM1)\n");
            Environment.SetEnvironmentVariable("PNP_ENTITIES", list);
            ComboBox comboBox = new ComboBox();
            Process device = IspTests.Plug("COM5", "bash", IspTests.stubs + "/device.sh COM5 " + Path.GetTempFileName());
            try
            {
                // Only the CH340 entity is found; the combo box gets the port name from its
                // parentheses and selects it.
                Assert.Equal(new[] { "USB-SERIAL CH340 (COM5)" }, Tools.GetSerialList());
                Tools.GetSerialList(comboBox);
                Assert.Equal(new object[] { "COM5" }, comboBox.Items.Cast<object>());
                Assert.Equal(0, comboBox.SelectedIndex);
            }
            finally
            {
                IspTests.Unplug(device);
            }
            // Once unplugged the board is not found, the combo box is emptied and nothing is
            // selected.
            Assert.Empty(Tools.GetSerialList());
            Tools.GetSerialList(comboBox);
            Assert.Empty(comboBox.Items);
            Assert.Equal(-1, comboBox.SelectedIndex);
            // Clearing the variable sends later searches back to the default list file.
            Environment.SetEnvironmentVariable("PNP_ENTITIES", null);
        }
    }
}
