/*
 * Checks the two numeric input boxes by feeding them characters as typed input, then reading Text
 * and TextValue, for both the filtering of typed characters and the conversion between value and
 * text.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using CellMonitor;
using CommLinker;
using Xunit;

namespace ModbusTest.Tests
{
    public class TextBoxTests
    {
        // Sends each character to the box as a WM_CHAR message, as typing does. "\u0131" (ı) is a
        // letter whose low byte is the digit 1.
        static void Type(TextBox box, string text)
        {
            // WndProc is protected, so reflection is needed to deliver messages directly.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (char c in text)
                wndProc.Invoke(box, new object[] { Message.Create(box.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) });
        }

        [Fact]
        public void IntTextBox_KeepsDecimalDigitsOnly()
        {
            using (IntTextBox box = new IntTextBox())
            {
                Assert.Equal(0, box.TextValue);
                Type(box, "1a\u01312");
                // Both "a" and "ı" are dropped, so the filter looks at the whole character, not
                // its low byte.
                Assert.Equal("12", box.Text);
                box.TextValue = -5;
                Assert.Equal(-5, box.TextValue);
            }
        }

        [Fact]
        public void HexTextBox_KeepsHexDigitsOnly()
        {
            using (HexTextBox box = new HexTextBox())
            {
                Type(box, "1fG\u0131");
                Assert.Equal("1f", box.Text);
                box.TextValue = 255;
                // The setter writes hex in upper case.
                Assert.Equal("FF", box.Text);
                Assert.Equal(255u, box.TextValue);
            }
        }
    }
}
