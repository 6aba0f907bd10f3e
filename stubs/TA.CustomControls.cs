// Stand-in for the TA.CustomControls library: the label and command button the designer code sets.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TA.CustomControls
{
    public class AALabel : Label
    {
        public bool DoNotChangeFont { get; set; }
    }

    public class AACommandButton : Button
    {
        public enum MouseSymbol { Default, Hand }

        public event EventHandler OnButtonClick;

        public string ButtonText
        {
            get { return Text; }
            set { Text = value; }
        }

        public Image ButtonBackGroundImage { get; set; }
        public Image ButtonDisableImage { get; set; }
        public Font ButtonTextFont { get; set; }
        public MouseSymbol MousePointer { get; set; }
        public string ToolTip { get; set; }
        public bool IsDefault { get; set; }

        public bool ButtonEnabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            OnButtonClick?.Invoke(this, e);
        }
    }
}
