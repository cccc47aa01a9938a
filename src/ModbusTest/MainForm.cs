/*
 * Connects the window's controls to serial-port and register operations. The Open button toggles
 * serialPort1 using the chosen port and baud rate. The Read and Write buttons each build a request
 * from the address, count and value fields and pass it to a new ModbusClass, built from the
 * current device address and timeout, then show the result. ViewMessage and ViewRecord are public,
 * and the form is handed to ModbusClass, so that class can add lines to the two list boxes.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace ModbusTest
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
            // Port names are read once here, but the combo box still accepts a typed name.
            cbPort.Items.AddRange(SerialPort.GetPortNames());
        }

        /// <summary>
        /// 显示识别信息
        /// </summary>
        public void ViewMessage(string info)
        {
            lstMessage.Items.Add(info);
            // Setting TopIndex to the last index keeps the newest line in view.
            lstMessage.TopIndex = lstMessage.Items.Count - 1;
        }

        /// <summary>
        /// 显示通讯记录
        /// </summary>
        public void ViewRecord(string record)
        {
            lstRecord.Items.Add(record);
            lstRecord.TopIndex = lstRecord.Items.Count - 1;
        }

        /// <summary>
        /// A fresh instance per click means edits to the device address or timeout apply to the
        /// next request without reopening the port.
        /// </summary>
        private ModbusClass NewModbus()
        {
            return new ModbusClass(this, serialPort1, txtDevAddr.TextValue, txtOverTime.TextValue);
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                if (serialPort1.IsOpen)
                {
                    serialPort1.Close();
                }
                else
                {
                    serialPort1.PortName = cbPort.Text;
                    serialPort1.BaudRate = txtBaud.TextValue;
                    serialPort1.Open();
                }
            }
            catch (Exception ex)
            {
                ViewMessage(ex.Message);
            }
            // The label follows the real port state after the attempt, so a failed open leaves it
            // unchanged with the error listed.
            btnOpen.Text = serialPort1.IsOpen ? "关闭串口" : "打开串口";
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            ModbusClass.CREQ_ReadReg req = new ModbusClass.CREQ_ReadReg();
            ModbusClass.CANS_ReadReg ans = new ModbusClass.CANS_ReadReg();
            req.SetAddr((ushort)txtRegAddr.TextValue);
            req.SetRegNum((ushort)txtRegNum.TextValue);
            if (NewModbus().ReadReg(req, ref ans))
            {
                string[] values = new string[ans.GetSize() / 2];
                for (int i = 0; i < values.Length; i++)
                    values[i] = ans.GetRegVal(i).ToString("X4");
                txtValues.Text = string.Join(" ", values);
            }
            else
                ViewMessage("读寄存器失败！");
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            // RemoveEmptyEntries lets repeated spaces through; an empty field yields zero values
            // and a register count of 0.
            string[] values = txtValues.Text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            ModbusClass.CREQ_WriteReg req = new ModbusClass.CREQ_WriteReg();
            ModbusClass.CANS_WriteReg ans = new ModbusClass.CANS_WriteReg();
            req.SetAddr((ushort)txtRegAddr.TextValue);
            // The register count comes from how many values were typed, not from txtRegNum.
            req.SetRegNum((ushort)values.Length);
            try
            {
                // Convert.ToUInt16 in base 16 rejects "3G" with a FormatException and "10000" with
                // an OverflowException, and the return below then skips sending.
                for (int i = 0; i < values.Length; i++)
                    req.SetReg(i, Convert.ToUInt16(values[i], 16));
            }
            catch (Exception ex)
            {
                // 数值不是十六进制或超出16位，不发送
                ViewMessage(ex.Message);
                return;
            }
            if (NewModbus().WriteReg(req, ref ans))
                ViewMessage(string.Format("写寄存器成功：起始地址 0x{0:X4}，数量 {1}", ans.GetAddr(), ans.GetRegNum()));
            else
                ViewMessage("写寄存器失败！");
        }
    }
}
