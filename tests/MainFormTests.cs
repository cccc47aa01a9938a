/*
 * Drives MainForm through field edits and button clicks, finds controls by their designer names,
 * and checks what the form writes to its message and record lists. Each test gets its own form,
 * shown in the constructor and disposed afterwards, so both lists start empty and the port starts
 * closed. The cases cover a closed port, opening and closing, round-tripping values, bad input,
 * frame logging, a vanished line, a silent unit and an exception reply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace ModbusTest.Tests
{
    /// <summary>
    /// Drives MainForm as a user does, against the device stand-in (unit 1) that run.sh starts at
    /// /tmp/ttyModbusTest.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        const string DevicePort = "/tmp/ttyModbusTest";
        readonly MainForm form = new MainForm();

        public MainFormTests()
        {
            // PerformClick does nothing unless the button can be selected, which requires a
            // visible form.
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        T Get<T>(string name) where T : Control
        {
            // Find searches nested controls too; indexing [0] throws if no control has that name.
            return (T)form.Controls.Find(name, true)[0];
        }

        void Click(string button)
        {
            Get<Button>(button).PerformClick();
        }

        List<string> Lines(string list)
        {
            // Both lists hold only strings added by ViewMessage and ViewRecord, so the cast
            // succeeds.
            return Get<ListBox>(list).Items.Cast<string>().ToList();
        }

        List<string> Messages
        {
            get { return Lines("lstMessage"); }
        }

        void Open(string port)
        {
            // Setting Text directly bypasses the port list, so any device path can be tried.
            Get<ComboBox>("cbPort").Text = port;
            Click("btnOpen");
        }

        void Read(string regAddr, string regNum)
        {
            Get<TextBox>("txtRegAddr").Text = regAddr;
            Get<TextBox>("txtRegNum").Text = regNum;
            Click("btnRead");
        }

        [Fact]
        public void Read_PortClosed_SaysSoAndFails()
        {
            Read("0", "1");
            Assert.Contains("串口没有打开！", Messages);
            Assert.Equal("读寄存器失败！", Messages.Last());
        }

        [Fact]
        public void OpenButton_OpensAndClosesThePort()
        {
            Open("/tmp/noSuchPort");
            Assert.Equal("打开串口", Get<Button>("btnOpen").Text);
            // A failed open adds exactly one message, the exception text.
            Assert.Single(Messages);

            Open(DevicePort);
            Assert.Equal("关闭串口", Get<Button>("btnOpen").Text);
            Click("btnOpen");
            Assert.Equal("打开串口", Get<Button>("btnOpen").Text);
        }

        [Fact]
        public void WriteThenRead_ShowsTheValuesAndTheEcho()
        {
            Open(DevicePort);
            // The address field is hex, so "10" is register 0x10, matching the 0x0010 in the
            // expected echo.
            Get<TextBox>("txtRegAddr").Text = "10";
            Get<TextBox>("txtValues").Text = "1234 ABCD 7";
            Click("btnWrite");
            Assert.Equal("写寄存器成功：起始地址 0x0010，数量 3", Messages.Last());

            Get<TextBox>("txtValues").Text = "";
            Read("10", "3");
            // The typed "7" comes back padded to four digits.
            Assert.Equal("1234 ABCD 0007", Get<TextBox>("txtValues").Text);
        }

        [Fact]
        public void Write_ValueNotHex_SendsNothing()
        {
            Open(DevicePort);
            Get<TextBox>("txtValues").Text = "12 3G";
            Click("btnWrite");
            Assert.DoesNotContain("write reg", Messages);
            // An empty record list shows that no frame went out.
            Assert.Empty(Lines("lstRecord"));
        }

        [Fact]
        public void Read_RecordsTheFramesInTheListAndTheLogFile()
        {
            Open(DevicePort);
            Read("10", "3");
            List<string> records = Lines("lstRecord");
            Assert.Equal(2, records.Count);
            // The request is unit 1, function 3, start 0x0010, count 3, then two check bytes; the
            // reply's 06 is the byte count for three two-byte registers.
            Assert.EndsWith(" send: 01 03 00 10 00 03 04 0E", records[0]);
            Assert.Contains(" recv: 01 03 06 ", records[1]);

            string[] log = File.ReadAllLines("c:\\ModbusTest.txt");
            Assert.EndsWith(" send: 01 03 00 10 00 03 04 0E", log[log.Length - 2]);
            // Only the text from " recv:" onward is compared, so whatever precedes it in each line
            // need not match.
            Assert.EndsWith(records[1].Substring(records[1].IndexOf(" recv:")), log[log.Length - 1]);
        }

        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern int close(int fd);

        [Fact]
        public void Write_LineGoneAfterOpen_Fails()
        {
            // A serial line of its own, whose far end is closed once the port is open.
            int line = posix_openpt(2);
            unlockpt(line);
            Open(Marshal.PtrToStringAnsi(ptsname(line)));
            // Closing the master leaves the port open but with no far end, so the write below
            // fails.
            close(line);
            Get<TextBox>("txtValues").Text = "1";
            Click("btnWrite");
            Assert.Equal("写寄存器失败！", Messages.Last());
        }

        [Fact]
        public void Read_OtherDeviceAddress_NoAnswerWithinTheTimeout()
        {
            Open(DevicePort);
            Get<TextBox>("txtDevAddr").Text = "2";
            Stopwatch watch = Stopwatch.StartNew();
            Read("0", "1");
            // The lower bound matches the default one-second timeout field, since unit 2 never
            // answers.
            Assert.InRange(watch.ElapsedMilliseconds, 1000, 2500);
            Assert.Contains("设备无应答！", Messages);
            Assert.Equal("读寄存器失败！", Messages.Last());
        }

        [Fact]
        public void Read_ExceptionReply_Fails()
        {
            Open(DevicePort);
            // A count of 0 draws a Modbus exception reply, which is five bytes: unit, function,
            // code and two check bytes.
            Read("0", "0");
            Assert.Contains("接收到5字节", Messages);
            Assert.Equal("读寄存器失败！", Messages.Last());
        }
    }
}
