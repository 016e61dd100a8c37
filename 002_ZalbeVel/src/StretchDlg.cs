/*
 * Keeps at most one borderless distance-input window, tracked in the static Instanz field. Open
 * either creates and shows it or, if it already exists, only switches its unit. Destroy saves the
 * text box into the static Entfernung and closes the window, so StretchDlg_Load restores that text
 * on the next Open.
 */
using System;
using System.Windows.Forms;

namespace ZalbeVel
{
    public partial class StretchDlg : Form
    {
        public StretchDlg(bool imperial)
        {
            InitializeComponent();
            lbDistance.Text = Melmeren.BamSprache.Uebersetzung(1217, "Entfernung");

            SetzeEinheitensysAbhaengigen(this, imperial);
        }

        #region Button-Event-Methoden

        private void OK_button_Click(object sender, EventArgs e)
        {
            Destroy();
        }

        #endregion Button-Event-Methoden

        #region Statische Methoden

        public static void Destroy()
        {
            if (!InstanzIsVorhanden())
            {
                return;
            }

            // The text is read before Close so the value survives until the next Open.
            Entfernung = Instanz.tbEntfernung.Text;

            Instanz.Close();
            // Clearing Instanz lets the next Open build a new window.
            Instanz = null;
        }

        private static void SetzeEinheitensysAbhaengigen(StretchDlg instanz, bool imperial)
        {
            if (Entfernung == null)
            {
                // The default applies only before any value has been stored; for example, the
                // first metric open shows 50.
                Entfernung = (imperial) ? "2" : "50";
            }

            instanz.lbDistanceUnit.Text = (imperial) ? "in" : "mm";

            EinheitIsImperial = imperial;
        }

        private static bool InstanzIsVorhanden()
        {
            return Instanz != null;
        }

        public static void Open(Control owner, System.Drawing.Point ort, bool imperial)
        {
            if (StretchDlg.InstanzIsVorhanden())
            {
                if (imperial != StretchDlg.EinheitIsImperial)
                {
                    // On a live window only the unit label changes; the typed number is not
                    // converted.
                    SetzeEinheitensysAbhaengigen(StretchDlg.Instanz, imperial);
                }

                return;
            }

            StretchDlg.Instanz = new StretchDlg(imperial);
            StretchDlg.Instanz.Show(owner);
            // Show raises Load, which places the window at Ort; this line then moves it to ort.
            StretchDlg.Instanz.Location = ort;
        }

        private void StretchDlg_Load(object sender, EventArgs e)
        {
            Location = Ort;

            tbEntfernung.Text = Entfernung;
            tbEntfernung.Select();
            tbEntfernung.Focus();
        }

        #endregion Statische Methoden
    }
}
