namespace ModbusTest
{
    partial class MainForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.lblPort = new System.Windows.Forms.Label();
            this.cbPort = new System.Windows.Forms.ComboBox();
            this.lblBaud = new System.Windows.Forms.Label();
            this.txtBaud = new CellMonitor.IntTextBox();
            this.btnOpen = new System.Windows.Forms.Button();
            this.lblDevAddr = new System.Windows.Forms.Label();
            this.txtDevAddr = new CellMonitor.IntTextBox();
            this.lblOverTime = new System.Windows.Forms.Label();
            this.txtOverTime = new CellMonitor.IntTextBox();
            this.lblRegAddr = new System.Windows.Forms.Label();
            this.txtRegAddr = new CommLinker.HexTextBox();
            this.lblRegNum = new System.Windows.Forms.Label();
            this.txtRegNum = new CellMonitor.IntTextBox();
            this.btnRead = new System.Windows.Forms.Button();
            this.btnWrite = new System.Windows.Forms.Button();
            this.lblValues = new System.Windows.Forms.Label();
            this.txtValues = new System.Windows.Forms.TextBox();
            this.lstMessage = new System.Windows.Forms.ListBox();
            this.lstRecord = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lblPort
            // 
            this.lblPort.Location = new System.Drawing.Point(12, 15);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(60, 20);
            this.lblPort.TabIndex = 0;
            this.lblPort.Text = "串口";
            // 
            // cbPort
            // 
            this.cbPort.Location = new System.Drawing.Point(80, 12);
            this.cbPort.Name = "cbPort";
            this.cbPort.Size = new System.Drawing.Size(120, 21);
            this.cbPort.TabIndex = 1;
            // 
            // lblBaud
            // 
            this.lblBaud.Location = new System.Drawing.Point(215, 15);
            this.lblBaud.Name = "lblBaud";
            this.lblBaud.Size = new System.Drawing.Size(60, 20);
            this.lblBaud.TabIndex = 2;
            this.lblBaud.Text = "波特率";
            // 
            // txtBaud
            // 
            this.txtBaud.Location = new System.Drawing.Point(280, 12);
            this.txtBaud.Name = "txtBaud";
            this.txtBaud.Size = new System.Drawing.Size(70, 21);
            this.txtBaud.TabIndex = 3;
            this.txtBaud.Text = "9600";
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(370, 10);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(90, 25);
            this.btnOpen.TabIndex = 4;
            this.btnOpen.Text = "打开串口";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // lblDevAddr
            // 
            this.lblDevAddr.Location = new System.Drawing.Point(12, 45);
            this.lblDevAddr.Name = "lblDevAddr";
            this.lblDevAddr.Size = new System.Drawing.Size(60, 20);
            this.lblDevAddr.TabIndex = 5;
            this.lblDevAddr.Text = "设备地址";
            // 
            // txtDevAddr
            // 
            this.txtDevAddr.Location = new System.Drawing.Point(80, 42);
            this.txtDevAddr.Name = "txtDevAddr";
            this.txtDevAddr.Size = new System.Drawing.Size(50, 21);
            this.txtDevAddr.TabIndex = 6;
            this.txtDevAddr.Text = "1";
            // 
            // lblOverTime
            // 
            this.lblOverTime.Location = new System.Drawing.Point(215, 45);
            this.lblOverTime.Name = "lblOverTime";
            this.lblOverTime.Size = new System.Drawing.Size(60, 20);
            this.lblOverTime.TabIndex = 7;
            this.lblOverTime.Text = "超时(秒)";
            // 
            // txtOverTime
            // 
            this.txtOverTime.Location = new System.Drawing.Point(280, 42);
            this.txtOverTime.Name = "txtOverTime";
            this.txtOverTime.Size = new System.Drawing.Size(50, 21);
            this.txtOverTime.TabIndex = 8;
            this.txtOverTime.Text = "1";
            // 
            // lblRegAddr
            // 
            this.lblRegAddr.Location = new System.Drawing.Point(12, 75);
            this.lblRegAddr.Name = "lblRegAddr";
            this.lblRegAddr.Size = new System.Drawing.Size(60, 20);
            this.lblRegAddr.TabIndex = 9;
            this.lblRegAddr.Text = "起始地址";
            // 
            // txtRegAddr
            // 
            this.txtRegAddr.Location = new System.Drawing.Point(80, 72);
            this.txtRegAddr.Name = "txtRegAddr";
            this.txtRegAddr.Size = new System.Drawing.Size(60, 21);
            this.txtRegAddr.TabIndex = 10;
            this.txtRegAddr.Text = "0";
            // 
            // lblRegNum
            // 
            this.lblRegNum.Location = new System.Drawing.Point(215, 75);
            this.lblRegNum.Name = "lblRegNum";
            this.lblRegNum.Size = new System.Drawing.Size(60, 20);
            this.lblRegNum.TabIndex = 11;
            this.lblRegNum.Text = "寄存器数";
            // 
            // txtRegNum
            // 
            this.txtRegNum.Location = new System.Drawing.Point(280, 72);
            this.txtRegNum.Name = "txtRegNum";
            this.txtRegNum.Size = new System.Drawing.Size(50, 21);
            this.txtRegNum.TabIndex = 12;
            this.txtRegNum.Text = "1";
            // 
            // btnRead
            // 
            this.btnRead.Location = new System.Drawing.Point(370, 70);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new System.Drawing.Size(90, 25);
            this.btnRead.TabIndex = 13;
            this.btnRead.Text = "读寄存器";
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // btnWrite
            // 
            this.btnWrite.Location = new System.Drawing.Point(470, 70);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(90, 25);
            this.btnWrite.TabIndex = 14;
            this.btnWrite.Text = "写寄存器";
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // lblValues
            // 
            this.lblValues.Location = new System.Drawing.Point(12, 105);
            this.lblValues.Name = "lblValues";
            this.lblValues.Size = new System.Drawing.Size(60, 20);
            this.lblValues.TabIndex = 15;
            this.lblValues.Text = "数值(Hex)";
            // 
            // txtValues
            // 
            this.txtValues.Location = new System.Drawing.Point(80, 102);
            this.txtValues.Name = "txtValues";
            this.txtValues.Size = new System.Drawing.Size(540, 21);
            this.txtValues.TabIndex = 16;
            // 
            // lstMessage
            // 
            this.lstMessage.Location = new System.Drawing.Point(12, 135);
            this.lstMessage.Name = "lstMessage";
            this.lstMessage.Size = new System.Drawing.Size(608, 160);
            this.lstMessage.TabIndex = 17;
            // 
            // lstRecord
            // 
            this.lstRecord.Location = new System.Drawing.Point(12, 305);
            this.lstRecord.Name = "lstRecord";
            this.lstRecord.Size = new System.Drawing.Size(608, 160);
            this.lstRecord.TabIndex = 18;
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(632, 477);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.cbPort);
            this.Controls.Add(this.lblBaud);
            this.Controls.Add(this.txtBaud);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.lblDevAddr);
            this.Controls.Add(this.txtDevAddr);
            this.Controls.Add(this.lblOverTime);
            this.Controls.Add(this.txtOverTime);
            this.Controls.Add(this.lblRegAddr);
            this.Controls.Add(this.txtRegAddr);
            this.Controls.Add(this.lblRegNum);
            this.Controls.Add(this.txtRegNum);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.lblValues);
            this.Controls.Add(this.txtValues);
            this.Controls.Add(this.lstMessage);
            this.Controls.Add(this.lstRecord);
            this.Name = "MainForm";
            this.Text = "ModbusTest";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.IO.Ports.SerialPort serialPort1;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.ComboBox cbPort;
        private System.Windows.Forms.Label lblBaud;
        private CellMonitor.IntTextBox txtBaud;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Label lblDevAddr;
        private CellMonitor.IntTextBox txtDevAddr;
        private System.Windows.Forms.Label lblOverTime;
        private CellMonitor.IntTextBox txtOverTime;
        private System.Windows.Forms.Label lblRegAddr;
        private CommLinker.HexTextBox txtRegAddr;
        private System.Windows.Forms.Label lblRegNum;
        private CellMonitor.IntTextBox txtRegNum;
        private System.Windows.Forms.Button btnRead;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Label lblValues;
        private System.Windows.Forms.TextBox txtValues;
        private System.Windows.Forms.ListBox lstMessage;
        private System.Windows.Forms.ListBox lstRecord;
    }
}
