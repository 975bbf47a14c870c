using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tools
{
    [Collection("Device stand-in")]
    public class ToolsTests
    {
        [Fact]
        public void GetSerialListFindsThePluggedCH340PortOnly()
        {
            string list = Path.GetTempFileName();
            File.WriteAllText(list, "Communications Port (COM1)\n");
            Environment.SetEnvironmentVariable("PNP_ENTITIES", list);
            ComboBox comboBox = new ComboBox();
            Process device = IspTests.Plug("COM5", "bash", IspTests.stubs + "/device.sh COM5 " + Path.GetTempFileName());
            try
            {
                Assert.Equal(new[] { "USB-SERIAL CH340 (COM5)" }, Tools.GetSerialList());
                Tools.GetSerialList(comboBox);
                Assert.Equal(new object[] { "COM5" }, comboBox.Items.Cast<object>());
                Assert.Equal(0, comboBox.SelectedIndex);
            }
            finally
            {
                IspTests.Unplug(device);
            }
            Assert.Empty(Tools.GetSerialList());
            Tools.GetSerialList(comboBox);
            Assert.Empty(comboBox.Items);
            Assert.Equal(-1, comboBox.SelectedIndex);
            Environment.SetEnvironmentVariable("PNP_ENTITIES", null);
        }
    }
}
