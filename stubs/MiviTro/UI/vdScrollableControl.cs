// Stands in for the outside CAD component MiviTro: the drawing control with scroll bars, which holds a base
// drawing control filling it.
using System.Windows.Forms;
using MiviTro.Professional.Control;

namespace MiviTro.Professional.vdScrollableControl
{
    public class vdScrollableControl : UserControl
    {
        public vdScrollableControl()
        {
            BaseControl.Dock = DockStyle.Fill;
            Controls.Add(BaseControl);
        }

        /// <summary>The drawing control inside, with the shown document.</summary>
        public MiviTroBaseControl BaseControl { get; } = new MiviTroBaseControl();
    }
}
