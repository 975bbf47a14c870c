/*
 * Draws a label as a progress bar. The last drawn percentage is kept in the label's Tag, and the
 * bar is drawn into a bitmap set as the label's Image. It is redrawn only when the percentage
 * changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraroTec
{
    public static class LabelExtension
    {
        private readonly static Font font = new Font("Arial", 10.0F, FontStyle.Regular);
        private readonly static SolidBrush greenBrush = new SolidBrush(Color.FromArgb(0x06, 0xB0, 0x25));

        //class must be static.
        public static void LabelAsProgressInit(this Label label)
        {
            label.Tag = 0;
            label.BorderStyle = BorderStyle.FixedSingle;
        }

        public static void SetProgress(this Label label, int progress)
        {
            if (label.Tag == null)
            {
                label.Tag = 0;
            }

            if (label.InvokeRequired)
            {
                Action action = delegate { label.SetProgress(progress); };
                label.Invoke(action);
            }
            else
            {
                // A null Tag starts at 0, so a first call with 0 draws nothing.
                if ((int)label.Tag != progress)
                {
                    if (label.Image == null) 
                    {
                        // The bitmap is sized to the label when first drawn, and later size
                        // changes do not resize it.
                        label.Image = new Bitmap(label.Width, label.Height);
                    }
                    Graphics graphics = Graphics.FromImage(label.Image);
                    graphics.Clear(label.BackColor);
                    // Bar width scales with percent, so a 334-pixel label at 50 fills 167 pixels.
                    graphics.FillRectangle(greenBrush, new Rectangle(0, 0, label.Width * progress / 100, label.Height));
                    graphics.DrawString(progress.ToString() + "%", font, Brushes.Black, new Point(label.Width / 2 - 10, label.Height / 2 - 8));
                    graphics.Dispose();
                    label.Tag = progress;
                    label.Refresh();
                }
            }
        }
    }
}
