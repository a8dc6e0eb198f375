// Stand-in for BottomRightMessage.exe (another program, not part of GSyncCalendar): shows the text of
// BottomRightMessage.txt (Shift_JIS, written beside it by GSyncCalendar's timer1) at the bottom right
// of the screen; a click closes it.
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BottomRightMessage
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            string dir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            string text = File.ReadAllText(Path.Combine(dir, "BottomRightMessage.txt"), Encoding.GetEncoding("Shift_JIS"));
            Form form = new Form();
            form.Text = "GSyncCalendar";
            form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            form.StartPosition = FormStartPosition.Manual;
            form.TopMost = true;
            form.BackColor = Color.LightYellow;
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.Padding = new Padding(8);
            form.Controls.Add(label);
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            label.Click += (s, e) => form.Close();
            form.Click += (s, e) => form.Close();
            form.Load += (s, e) =>
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                form.Location = new Point(area.Right - form.Width, area.Bottom - form.Height);
            };
            Application.Run(form);
        }
    }
}
