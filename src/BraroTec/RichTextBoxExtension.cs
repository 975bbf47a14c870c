using System.Windows.Forms;
using System.Drawing;

namespace BraroTec
{
    /// <summary>
    /// RichTextBox helpers and shared Courier New fonts for log output.
    /// </summary>
    public static class RichTextBoxExtension
    {
        public static void AppendTextColorful(this RichTextBox rtBox, string text,Color color,Font font)
        {
            // Moving the caret to the end first makes the colour and font apply only to the newly
            // appended text.
            rtBox.SelectionStart = rtBox.TextLength;
            rtBox.SelectionLength = 0;

            rtBox.SelectionColor = color;
            rtBox.SelectionFont = font;
            rtBox.AppendText(text + "\r\n");
        }

        public static Font fontOfRichTextBoxRegular = new Font("Courier New", 9.0F, FontStyle.Regular);
        public static Font fontOfRichTextBoxBig = new Font("Courier New", 12.0F, FontStyle.Regular);

    }
}
