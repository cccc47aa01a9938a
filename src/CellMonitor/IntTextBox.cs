/*
 * A TextBox that only lets decimal digits in, by filtering typed characters and pastes at the
 * window-message level, and exposes its content as an int through TextValue. Typed characters are
 * checked one at a time in WndProc, while a paste is checked as one whole clipboard string that
 * either passes unchanged or is dropped.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace CellMonitor
{
    public partial class IntTextBox : TextBox
    {
        private const int WM_CONTEXTMENU = 0x007B;
        private const int WM_CHAR = 0x0102;
        private const int WM_CUT = 0x0300;
        private const int WM_COPY = 0x0301;
        private const int WM_PASTE = 0x0302;
        private const int WM_CLEAR = 0x0303;
        private const int WM_UNDO = 0x0304;    

        public IntTextBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An empty box reads as 0, e.g. "" parses as "0". More digits than int.MaxValue can hold
        /// make int.Parse throw OverflowException.
        /// </summary>
        [Description("获取或设置整数值")]
        public int TextValue
        {
            get
            {
                return int.Parse(this.Text == "" ? "0" : this.Text);
            }
            set
            {
                // Negative values are written with a minus sign, which the getter parses back,
                // though that sign cannot be typed into the box.
                this.Text = value.ToString();
            }
        }
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_CHAR:
                    int s = (int)m.WParam;
                    // Only '0' to '9' (codes 48 to 57) and backspace (8) reach the base control;
                    // any other character, such as '-' or '.', is swallowed.
                    if ((s >= 48 && s <= 57) || s == 8)//isnum
                    {
                        base.WndProc(ref m);
                    }
                    break;
                case WM_PASTE:
                    IDataObject iData = Clipboard.GetDataObject();
                    bool bNum = true;
                    // If the clipboard holds no text, bNum stays true and the paste is handed to
                    // the base control; an empty string passes the same way.
                    if (iData.GetDataPresent(DataFormats.Text))//check data format
                    {
                        string text = (string)iData.GetData(DataFormats.Text);//data
                        char[] chr = text.ToCharArray();
                        for (int i = 0; i < chr.Length; i++)
                        {
                            // One non-digit, e.g. the 'a' in "12a", rejects the whole paste rather
                            // than filtering it out.
                            if (chr[i] < '0' || chr[i] > '9')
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
