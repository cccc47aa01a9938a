/*
 * Builds Modbus RTU request frames, exchanges them over a serial port and hands the reply back as
 * a PDU object, for function codes 3 and 16. ReadReg and WriteReg call MakeFrame, which puts
 * station address, PDU bytes and CRC-16 into the shared buf and sets m_Length; ExchangeFrame then
 * sends those bytes and reads the reply into the same buf. Because request and reply share buf and
 * m_Length, MakeFrame must come right before ExchangeFrame and only one exchange can run at a
 * time. The nested CPDU classes hold each PDU with the function code at buf[0] and 16-bit fields
 * high byte first.
 */
using System;
using System.IO.Ports;
using System.IO;

namespace ModbusTest
{
    class ModbusClass
    {
        /// <summary>
        /// The port is supplied by the caller and never opened here; ExchangeFrame returns 0 while
        /// it is closed.
        /// </summary>
        SerialPort serialPort1;
        int Address;
        /// <summary>
        /// Reply timeout in seconds; ExchangeFrame multiplies it by 1000 to compare with TickCount
        /// milliseconds, so 2 allows about 2000 ms.
        /// </summary>
        int OverTime;
        MainForm m_Form;

        /// <summary>
        /// Holds the outgoing frame after MakeFrame and is overwritten from index 0 by the reply;
        /// its 512 bytes cap how much of a reply is read.
        /// </summary>
        byte[] buf = new byte[512];
        /// <summary>
        /// Count of valid bytes in buf: the request length after MakeFrame, the received reply
        /// length after ExchangeFrame.
        /// </summary>
        int m_Length = 0;



        #region 构造、析构 函数

        public ModbusClass(MainForm frm, SerialPort port, int address, int overtime)
        {
            serialPort1 = port;
            m_Form = frm;
            Address = address;
            OverTime = overtime;
        }
        ~ModbusClass()
        {
        }
        #endregion

        #region 转换函数

        /// <summary>
        /// Splits a 16-bit value, e.g. 0x1234 gives 0x12 here and 0x34 from LOBYTE.
        /// </summary>
        private static byte HIBYTE(ushort n)//高位
        {
            return (byte)(n / 256);
        }
        private static byte LOBYTE(ushort n)//低位
        {
            return (byte)(n % 256);
        }
        #endregion


        /// <summary>
        /// 显示识别信息
        /// </summary>
        /// <param name="info"></param>
        public void TRACE(string info)
        {
            m_Form.ViewMessage(info);
        }

        /// <summary>
        /// 功能码16 
        /// </summary>
        /// <param name="pReq"></param>
        /// <param name="pAns"></param>
        /// <returns></returns>
        public bool WriteReg(CREQ_WriteReg pReq, ref CANS_WriteReg pAns)
        {
            TRACE("write reg");

            MakeFrame(pReq);
            int length = ExchangeFrame();
            // Five bytes is the shortest reply kept: address, function code, one data byte and two
            // CRC bytes, the size of an exception reply.
            if (length < 5)
                return false;
            // A Modbus exception reply carries the function code with its high bit set (0x90 for
            // 16), so it fails this test and the call returns false.
            if (buf[0] == Address && buf[1] == ModbusClass.OP_WriteReg)
            {
                // Copies from buf[1] on, dropping the address so that pAns.buf[0] is the function
                // code as in every CPDU; 256 bytes are copied whatever the reply length, so the
                // CRC and older bytes come along.
                for (int i = 0; i < 256; i++)
                {
                    pAns.buf[i] = buf[i + 1];
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 功能码3
        /// </summary>
        /// <param name="pReq"></param>
        /// <param name="pAns"></param>
        /// <returns></returns>
        public bool ReadReg(CREQ_ReadReg pReq, ref CANS_ReadReg pAns)
        {
            TRACE("read reg");

            MakeFrame(pReq);
            int length = ExchangeFrame();
            if (length < 5)
                return false;
            if (buf[0] == Address && buf[1] == ModbusClass.OP_ReadReg)
            {
                for (int i = 0; i < 256; i++)
                {
                    pAns.buf[i] = buf[i + 1];
                }
                return true;
            }
            else
                return false;
        }


        #region 数据发送和监控函数
        
        /// <summary>
        /// 显示通讯记录
        /// </summary>
        private void ViewRecord(byte[] data, int num, bool bSend)
        {
            string comRecord = "";
            if (bSend)
                comRecord = DateTime.Now.ToLongTimeString() + " send:";
            else
                comRecord = DateTime.Now.ToLongTimeString() + " recv:";

            // Each byte becomes a space and two upper-case hex digits, e.g. 10 and 255 give " 0A
            // FF".
            for (int i = 0; i < num; i++)
            {
                comRecord += " " + data[i].ToString("X2");
            }
            m_Form.ViewRecord(comRecord);
        }
        /// <summary>
        /// 记录通讯记录
        /// </summary>
        private void WriteRecord(byte[] data, int num, bool bSend)
        {
            ViewRecord(data, num, bSend);
            try
            {
                // Appends to a fixed log file; any error, such as no write access, is only shown
                // through TRACE and the exchange goes on.
                using (StreamWriter swLog = File.AppendText("c:\\ModbusTest.txt"))
                {
                    if (bSend)
                        swLog.Write("\r\n{0,-8} send:", DateTime.Now.ToLongTimeString());
                    else
                        swLog.Write("\r\n{0,-8} recv:", DateTime.Now.ToLongTimeString());
                    for (int i = 0; i < num; i++)
                    {
                        swLog.Write("{0,03:X2}", data[i]);
                    }
                    swLog.Flush();
                    swLog.Close();
                }
            }
            catch (Exception ex)
            {
                TRACE(ex.Message);
            }
        }

        /// <summary>
        /// 记录已组帧的发送数据
        /// </summary>
        private void SendFrame()
        {
            WriteRecord(buf, m_Length, true);

        }
        /// <summary>
        /// 校验接受到的数据
        /// </summary>
        private bool CheckFrame(int len)
        {
            return false;
        }
        /// <summary>
        /// 数据发送，接收
        /// </summary>
        /// <returns>接收帧长度，超时返回0</returns>
        private int ExchangeFrame()
        {
            try
            {
                if (serialPort1.IsOpen)
                {
                    TRACE("send ...");
                    // The request length is cleared before sending, so a failed send returns 0
                    // and not the request as a reply.
                    int sendLength = m_Length;
                    m_Length = 0;
                    // Bytes left from a late reply or noise would be read as the start of this
                    // reply.
                    serialPort1.DiscardInBuffer();
                    // 写数据到串行端口
                    serialPort1.Write(buf, 0, sendLength);
                    //记录通讯记录
                    WriteRecord(buf, sendLength, true);

                    TRACE("recvive ...");
                    //读数据
                    int t1 = System.Environment.TickCount;
                    // Polls until OverTime seconds pass, the buffer fills or the expected reply
                    // length is reached.
                    while ((System.Environment.TickCount - t1) <= (OverTime * 1000))
                    {
                        int iLen = serialPort1.BytesToRead;
                        // Never reads more than the space left in buf, so m_Length cannot pass
                        // 512.
                        if (iLen > buf.Length - m_Length)
                            iLen = buf.Length - m_Length;
                        if (iLen > 0)
                        {
                            iLen = serialPort1.Read(buf, m_Length, iLen);
                            m_Length = m_Length + iLen;
                        }
                        if (m_Length >= buf.Length)
                            break;
                        System.Threading.Thread.Sleep(50);
                        // Once three bytes are in, the function code picks the expected length: a
                        // read reply is 5 plus the byte count in buf[2], e.g. 2 registers give
                        // count 4 and 9 bytes; a write reply is 8 bytes; any other code is treated
                        // as a 5-byte exception reply.
                        if (m_Length >= 3)
                        {
                            if (buf[1] == ModbusClass.OP_ReadReg)
                            {//读返
                                if (m_Length >= (5 + buf[2]))
                                    break;
                            }
                            else if (buf[1] == ModbusClass.OP_WriteReg)
                            {//写返
                                if (m_Length >= 8)
                                    break;
                            }
                            else
                            {//出错返回
                                if (m_Length >= 5)
                                    break;
                            }
                        }
                    }

                    // A partial reply that timed out is still logged and returned with its length;
                    // ReadReg and WriteReg reject it only below 5 bytes.
                    if (m_Length > 0)
                    {
                        TRACE("接收到" + m_Length + "字节");
                        //记录通讯记录
                        WriteRecord(buf, m_Length, false);

                        // A reply whose bytes 2 to 4 are all 0xAA pops up a message box; its
                        // length is still returned.
                        if ((buf[2] == 0xAA) && (buf[3] == 0xAA) && (buf[4] == 0xAA))
                        {
                            System.Windows.Forms.MessageBox.Show("先打开总定值");
                        }

                    }
                    else
                    {
                        TRACE("设备无应答！");
                    }

                }
                else
                {
                    TRACE("串口没有打开！");
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // A timeout or port error from Write or Read ends up here, and the bytes counted
                // so far, possibly 0, are returned.
                TRACE(ex.Message);
            }
            return m_Length;
        }
        #endregion

        #region CRC校验函数
        /// <summary>
        /// Feeds one byte into a CRC-16 with the reflected polynomial 0xA001, bit by bit from the
        /// low end: each shift that pushes out a 1 XORs the polynomial in.
        /// </summary>
        static ushort calccrc(byte crcbuf, ushort crc)
        {
            byte i;
            byte chkvalue = 0;
            crc = (ushort)(crc ^ crcbuf);
            for (i = 0; i < 8; i++)
            {
                chkvalue = (byte)(crc & 1);
                crc = (ushort)(crc >> 1);
                crc = (ushort)(crc & 0x7fff);
                if (chkvalue == 1)
                {
                    crc = (ushort)(crc ^ 0xa001);
                }
                crc = (ushort)(crc & 0xFFFF);
            }
            return crc;
        }
        /// <summary>
        /// Modbus CRC-16 over the first len bytes, starting from 0xFFFF; MakeFrame sends the result
        /// low byte first.
        /// </summary>
        static ushort CRC_16(byte[] buf, int len)
        {
            int i;
            ushort crc = 0xffff;

            for (i = 0; i < len; i++)
            {
                crc = calccrc(buf[i], crc);
            }
            return crc;
        }
        #endregion

        /// <summary>
        /// 根据PDU帧，组装成完成的Modubus帧
        /// </summary>
        /// <param name="pdu"></param>
        private void MakeFrame(CPDU pdu)
        {
            // The frame is the address, GetLength() PDU bytes, then the CRC over those len+1
            // bytes; e.g. a read request PDU of 5 bytes gives an 8-byte frame with the CRC at
            // buf[6] and buf[7].
            byte len = (byte)pdu.GetLength();

            buf[0] = (byte)Address;
            for (int i = 0; i < len; i++)
                buf[i + 1] = pdu.buf[i];
            ushort crc = CRC_16(buf, len + 1);
            buf[len + 1] = ModbusClass.LOBYTE(crc);
            buf[len + 2] = ModbusClass.HIBYTE(crc);

            m_Length = len + 3;
        }


        /// <summary>
        /// Modbus操作功能码
        /// </summary>
        public const byte OP_ReadReg = 0x03;
        /// <summary>
        /// ExchangeFrame also uses these codes to work out the expected reply length.
        /// </summary>
        public const byte OP_WriteReg = 0x10;

        /// <summary>
        /// PDU基类
        /// </summary>
        public class CPDU
        {
            public byte[] buf = new byte[512];
            #region 公共成员函数
            public CPDU()
            {
            }
            public void SetCode(byte code)
            {
                buf[0] = code;
            }
            public byte GetCode()
            {
                return buf[0];
            }
            /// <summary>
            /// Number of PDU bytes MakeFrame copies into the frame; the base counts only the
            /// function code.
            /// </summary>
            public virtual int GetLength()
            {
                return 1;
            }
            #endregion
        }
        /// <summary>
        /// 读取指定数量保持寄存器值（bit）
        /// </summary>
        public class CREQ_ReadReg : CPDU
        {
            public CREQ_ReadReg()
            {
                SetCode(ModbusClass.OP_ReadReg);
            }

            /// <summary>
            /// Start address in buf[1..2] and register count in buf[3..4], each high byte first,
            /// e.g. SetAddr(0x0064) stores 0x00 then 0x64.
            /// </summary>
            public ushort GetAddr()
            {
                return (ushort)(buf[2] + buf[1] * 256);
            }
            public void SetAddr(ushort addr)
            {
                buf[1] = ModbusClass.HIBYTE(addr);
                buf[2] = ModbusClass.LOBYTE(addr);
            }
            public ushort GetRegNum()
            {
                return (ushort)(buf[4] + buf[3] * 256);
            }
            public void SetRegNum(ushort num)
            {
                buf[3] = ModbusClass.HIBYTE(num);
                buf[4] = ModbusClass.LOBYTE(num);
            }

            public override int GetLength()
            {
                return (5);
            }
        }

        /// <summary>
        /// 读取指定数量保持寄存器应答（bit）
        /// </summary>
        public class CANS_ReadReg : CPDU
        {
            /// <summary>
            /// After the copy in ReadReg, buf[1] is the byte count from the reply.
            /// </summary>
            public int GetSize()
            {
                return buf[1];
            }
            public ushort GetRegValByte(int index,int flag)
            {
                return buf[index + 3];
            }
            /// <summary>
            /// Register index sits at buf[2+2*index] (high) and buf[3+2*index] (low), e.g. index 1
            /// gives buf[4]*256+buf[5].
            /// </summary>
            public ushort GetRegVal(int index)
            {
                return (ushort)(buf[index * 2 + 3] + buf[index * 2 + 2] * 256);
            }

            public ushort GetRegVal(int index,int flag)
            {
                return (ushort)(buf[index *2+ 3] + buf[index*2 + 2] * 256);
            }
            /// <summary>
            /// Combines four bytes from buf[2+4*index], high first, into one int, e.g. index 0 uses
            /// buf[2] to buf[5]; a first byte of 0x80 or more gives a negative value.
            /// </summary>
            public int GetRegVal_4(int index, int flag)
            {
                return buf[index * 4+5] + buf[index * 4+4] * 256+buf[index * 4+3] * 256*256+buf[index * 4+2] * 256*256*256;
            }
            
            /// <summary>
            /// Returns the same 16-bit register value as GetRegVal, as a double with no scaling.
            /// </summary>
            public double GetRegFloatVal(int index)
            {
                return (buf[index * 2 + 3] + buf[index * 2 + 2] * 256);
            }

            public override int GetLength()
            {
                // Function code, count byte and the data bytes, e.g. a count of 4 gives 6.
                return (GetSize() + 2);
            }
        }


        /// <summary>
        /// 出错应答
        /// </summary>
        public class CERR : CPDU
        {
            public byte GetErrCode()
            {
                return buf[1];
            }
        }

        /// <summary>
        /// 写多个寄存器请求
        /// </summary>
        public class CREQ_WriteReg : CPDU
        {
            public CREQ_WriteReg()
            {
                SetCode(ModbusClass.OP_WriteReg);
            }

            public ushort GetAddr()
            {
                return (ushort)(buf[2] + buf[1] * 256);
            }
            public void SetAddr(ushort addr)
            {
                buf[1] = ModbusClass.HIBYTE(addr);
                buf[2] = ModbusClass.LOBYTE(addr);
            }
            public ushort GetRegNum()
            {
                return (ushort)(buf[4] + buf[3] * 256);
            }
            public void SetRegNum(ushort num)
            {
                buf[3] = ModbusClass.HIBYTE(num);
                buf[4] = ModbusClass.LOBYTE(num);
                // Also sets the byte count that follows, two per register, cast to a byte, e.g. 3
                // registers give 6.
                buf[5] = (byte)(num*2);
            }

            /// <summary>
            /// Register index goes high byte first at buf[6+2*index], after code, address, count
            /// and byte count.
            /// </summary>
            public void SetReg(int index, ushort val)
            {
                buf[6 + index * 2] = ModbusClass.HIBYTE(val);
                buf[7 + index * 2] = ModbusClass.LOBYTE(val);
            }

            public override int GetLength()
            {
                // Depends on the count from SetRegNum, so that must be called before WriteReg;
                // e.g. 2 registers give 10 bytes.
                return (6 + 2 * GetRegNum());
            }
        }

        /// <summary>
        /// 返回信息（写多个寄存器）
        /// </summary>
        public class CANS_WriteReg : CPDU
        {
            public ushort GetAddr()
            {
                return (ushort)(buf[2] + buf[1] * 256);
            }
            public void SetAddr(ushort addr)
            {
                buf[1] = ModbusClass.HIBYTE(addr);
                buf[2] = ModbusClass.LOBYTE(addr);
            }
            public ushort GetRegNum()
            {
                return (ushort)(buf[4] + buf[3] * 256);
            }
            public void SetRegNum(ushort num)
            {
                buf[3] = ModbusClass.HIBYTE(num);
                buf[4] = ModbusClass.LOBYTE(num);
            }

            public override int GetLength()
            {
                return (5);
            }
        }
    }
}
