/*
 * Checks the WinForms and helper extensions: a label drawn as a progress bar, coloured text
 * appended to a RichTextBox, StringBuilder search and slicing, and byte array joining.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using BraroTec;
using Xunit;

public class ExtensionTests
{
    [Fact]
    public void SetProgressFillsTheLabelInProportion()
    {
        Label label = new Label { Size = new Size(334, 37) };
        label.LabelAsProgressInit();
        label.SetProgress(50);
        Bitmap image = (Bitmap)label.Image;
        // Half of 334 pixels is 167 filled columns, 0 to 166, so column 166 is green and column
        // 167 shows the back colour; Tag keeps the percentage.
        Assert.Equal(Color.FromArgb(0x06, 0xB0, 0x25).ToArgb(), image.GetPixel(166, 1).ToArgb());
        Assert.Equal(label.BackColor.ToArgb(), image.GetPixel(167, 1).ToArgb());
        Assert.Equal(50, label.Tag);
    }

    [Fact]
    public void AppendTextColorfulAddsALineInItsColourAndFont()
    {
        RichTextBox rtBox = new RichTextBox { Text = "log" };
        rtBox.AppendTextColorful("warning", Color.Red, RichTextBoxExtension.fontOfRichTextBoxBig);
        Assert.Equal("logwarning\r\n", rtBox.Text);
        rtBox.Select(3, 7);
        Assert.Equal(Color.Red, rtBox.SelectionColor);
        Assert.Equal(12.0F, rtBox.SelectionFont.Size);
    }

    [Fact]
    public void StringBuilderIndexOfAndSubstring()
    {
        StringBuilder sb = new StringBuilder("xO OK\r\n");
        // The "O " at index 1 is not a match, so the first OK starts at 3.
        Assert.Equal(3, sb.IndexOf("OK"));
        Assert.Equal(5, sb.IndexOf("\r\n"));
        Assert.Equal(-1, sb.IndexOf("ERR"));
        Assert.Equal("OK", sb.Substring(3, 2));
    }

    [Fact]
    public void AddAppendsTheFirstBytesOfTheOtherArray()
    {
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, new byte[] { 1, 2 }.Add(new byte[] { 3, 4, 5 }, 2));
    }
}
