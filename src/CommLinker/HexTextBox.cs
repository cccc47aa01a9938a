/*
 * A TextBox limited to hexadecimal digits, with TextValue reading and writing the text as an
 * unsigned 32-bit number in base 16. WndProc filters each typed character and checks a pasted
 * clipboard string as a whole, passing the paste on only if every character is a hex digit.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace CommLinker
{
    public partial class HexTextBox : TextBox
    {
        private const int WM_CONTEXTMENU = 0x007B;
        private const int WM_CHAR = 0x0102;
        private const int WM_CUT = 0x0300;
        private const int WM_COPY = 0x0301;
        private const int WM_PASTE = 0x0302;
        private const int WM_CLEAR = 0x0303;
        private const int WM_UNDO = 0x0304;    

        public HexTextBox()
        {
            InitializeComponent();
        }

        [Description("获取或设置整数值")]
        public uint TextValue
        {
            get
            {
                // The leading "0" makes an empty box read as 0 and leaves any other value
                // unchanged, e.g. "1f" becomes "01f", which is 31; upper and lower case digits are
                // both accepted.
                return Convert.ToUInt32("0"+this.Text,16);
            }
            set
            {
                // Written in upper case without a prefix, e.g. 255 shows as "FF".
                this.Text = value.ToString("X");
            }
        }
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_CHAR:
                    int s = (int)m.WParam;
                    // Allows '0'-'9' (48-57), 'A'-'F' (65-70), 'a'-'f' (97-102) and backspace (8);
                    // any other character is dropped.
                    if ((s >= 48 && s <= 57) || (s >= 65 && s <= 70) || (s >= 97 && s <= 102) || s == 8)//isnum
                    {
                        base.WndProc(ref m);
                    }
                    break;
                case WM_PASTE:
                    IDataObject iData = Clipboard.GetDataObject();
                    bool bNum = true;
                    if (iData.GetDataPresent(DataFormats.Text))//check data format
                    {
                        string text = (string)iData.GetData(DataFormats.Text);//data
                        char[] chr = text.ToCharArray();
                        for (int i = 0; i < chr.Length; i++)
                        {
                            // A character fails only when it lies outside all three digit ranges;
                            // one failure drops the whole paste, while clipboard content without
                            // text is passed on.
                            if ((chr[i] < '0' || chr[i] > '9') && (chr[i] < 'A' || chr[i] > 'F') && (chr[i] < 'a' || chr[i] > 'f'))
                            {
                                bNum = false;
                                break;
                            }
                        }
                    }
                    if (bNum)//Paste
                        base.WndProc(ref m);
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }
}
