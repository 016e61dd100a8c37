/*
 * Windows Forms dialog for viewing and editing the license server's admin mail account (alias,
 * password, address) and its internal IP index and port. Showing the form copies the current
 * values from Server.Servernuetzlichen into the text boxes. OK parses them back, passes them to
 * Neusetzen, writes them with Dateischreiben and closes. Cancel closes without saving.
 */
using LizenzserverMgmt;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace CymeZo;

public class ServereinstellungenDlg : Form
{
    private readonly ILizenzserver Server;

    private IContainer components;

    public ToolTip ToolTipMain;

    public MenuStrip MainMenu1;

    public Button cmdCancel;

    public Button btnOK;

    public Panel FrameOKCancel;

    public TextBox bearbeiterMail;

    private GroupBox _Frame_2;

    public TextBox hostIPIndexIntern;

    public TextBox portIntern;

    public Label Label1;

    public Label Label2;

    public GroupBox Frame1;

    public Label label14;

    public TextBox bearbeiterPass;

    public TextBox host;

    public Label label3;

    public Label label4;

    public TextBox alias;

    private string[] visualControls = new string[]
    {
        "components", "ToolTipMain", "mSoftwareversionen", "mBearbeiter", "mSMTP", "MainMenu1", "cmdCancel", "CmdOK", "FrameOKCancel", "e_VersionBAMe10",
        "e_downloadBAMe10", "Label13", "Label12", "Frame6", "e_download_BEEPLATE_Bemessung", "e_version_BEEPLATE_Bemessung", "Label11", "Label7", "Frame5", "e_VersionZALBEVEL",
        "e_downloadZALBEVEL", "Label10", "Label9", "Frame4", "e_downloadBAMe", "e_VersionBAMe", "Label8", "Label6", "Frame2", "_Frame_1",
        "e_bearbeiter", "_Frame_2", "e_password", "e_username", "Label5", "Label4", "Frame3", "Check1", "e_smtp", "Label3",
        "_Frame_3", "e_sockserver", "e_port", "Label1", "Label2", "Frame1", "Frame"
    };

    public GroupBox[] Frame = new GroupBox[4];

    private ServereinstellungenDlg()
    {
    }

    public ServereinstellungenDlg(ILizenzserver server)
    {
        InitializeComponent();
        // Assigning after InitializeComponent is enough, because Server is first read in the Load
        // handler, when the form is shown.
        Server = server;
    }

    private void CmdCancel_Click(object eventSender, EventArgs eventArgs)
    {
        Close();
    }

    private void OK_Click(object eventSender, EventArgs eventArgs)
    {
        // The text is parsed before Neusetzen runs: a non-numeric or out-of-range value (port
        // "70000" exceeds short) or a malformed address throws, so nothing is stored or written.
        Server.Servernuetzlichen.Neusetzen((Melmeren.Index)short.Parse(hostIPIndexIntern.Text.Trim()), short.Parse(portIntern.Text.Trim()), (alias.Text.Trim(), bearbeiterPass.Text.Trim(), new System.Net.Mail.MailAddress(bearbeiterMail.Text.Trim())));
        // Runs after Neusetzen, so the values just set are the ones written.
        Server.Servernuetzlichen.Dateischreiben();
        Close();
    }

    private void SettingsUpdate_Load(object sender, EventArgs e)
    {
        alias.Text = Server.Servernuetzlichen.Admin.UserName;
        bearbeiterMail.Text = Server.Servernuetzlichen.Adminadresse.Address;
        bearbeiterPass.Text = Server.Servernuetzlichen.Admin.Password;
        // The index is shown as a number, and OK casts it back from short to Index.
        hostIPIndexIntern.Text = Server.Servernuetzlichen.IPindex.ToString();
        portIntern.Text = Server.Servernuetzlichen.Port.ToString();
    }

    public static ServereinstellungenDlg CreateInstance()
    {
        ServereinstellungenDlg servereinstellungenDlg = new ServereinstellungenDlg();
        return servereinstellungenDlg;
    }


    /// <summary>
    /// The host box is created disabled and neither handler reads it, so only the IP index and port
    /// from the TCP group are saved.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ServereinstellungenDlg));
        ToolTipMain = new ToolTip(components);
        bearbeiterMail = new TextBox();
        bearbeiterPass = new TextBox();
        alias = new TextBox();
        MainMenu1 = new MenuStrip();
        FrameOKCancel = new Panel();
        cmdCancel = new Button();
        btnOK = new Button();
        _Frame_2 = new GroupBox();
        label4 = new Label();
        label14 = new Label();
        Frame1 = new GroupBox();
        host = new TextBox();
        label3 = new Label();
        hostIPIndexIntern = new TextBox();
        portIntern = new TextBox();
        Label1 = new Label();
        Label2 = new Label();
        FrameOKCancel.SuspendLayout();
        _Frame_2.SuspendLayout();
        Frame1.SuspendLayout();
        SuspendLayout();
        bearbeiterMail.AcceptsReturn = true;
        bearbeiterMail.AllowDrop = true;
        bearbeiterMail.BackColor = SystemColors.Window;
        bearbeiterMail.Cursor = Cursors.IBeam;
        bearbeiterMail.ForeColor = SystemColors.WindowText;
        bearbeiterMail.Location = new Point(8, 32);
        bearbeiterMail.MaxLength = 0;
        bearbeiterMail.Name = "bearbeiterMail";
        bearbeiterMail.RightToLeft = RightToLeft.No;
        bearbeiterMail.Size = new Size(145, 21);
        bearbeiterMail.TabIndex = 14;
        bearbeiterMail.Text = "user@mail.example";
        ToolTipMain.SetToolTip(bearbeiterMail, "Über dieses Konto werden die Emails beim Senden authentifiziert.");
        bearbeiterPass.AcceptsReturn = true;
        bearbeiterPass.AllowDrop = true;
        bearbeiterPass.BackColor = SystemColors.Window;
        bearbeiterPass.Cursor = Cursors.IBeam;
        bearbeiterPass.ForeColor = SystemColors.WindowText;
        bearbeiterPass.Location = new Point(6, 91);
        bearbeiterPass.MaxLength = 0;
        bearbeiterPass.Name = "bearbeiterPass";
        bearbeiterPass.RightToLeft = RightToLeft.No;
        bearbeiterPass.Size = new Size(145, 21);
        bearbeiterPass.TabIndex = 15;
        bearbeiterPass.Text = "PASSWORD";
        ToolTipMain.SetToolTip(bearbeiterPass, "Über dieses Konto werden die Emails beim Senden authentifiziert.");
        alias.AcceptsReturn = true;
        alias.AllowDrop = true;
        alias.BackColor = SystemColors.Window;
        alias.Cursor = Cursors.IBeam;
        alias.ForeColor = SystemColors.WindowText;
        alias.Location = new Point(8, 148);
        alias.MaxLength = 0;
        alias.Name = "alias";
        alias.RightToLeft = RightToLeft.No;
        alias.Size = new Size(145, 21);
        alias.TabIndex = 17;
        alias.Text = "user";
        ToolTipMain.SetToolTip(alias, "Über dieses Konto werden die Emails beim Senden authentifiziert.");
        MainMenu1.Location = new Point(0, 0);
        MainMenu1.Name = "MainMenu1";
        MainMenu1.Size = new Size(786, 24);
        MainMenu1.TabIndex = 18;
        FrameOKCancel.AllowDrop = true;
        FrameOKCancel.BackColor = SystemColors.Control;
        FrameOKCancel.Controls.Add(cmdCancel);
        FrameOKCancel.Controls.Add(btnOK);
        FrameOKCancel.ForeColor = SystemColors.ControlText;
        FrameOKCancel.Location = new Point(571, 711);
        FrameOKCancel.Name = "FrameOKCancel";
        FrameOKCancel.RightToLeft = RightToLeft.No;
        FrameOKCancel.Size = new Size(185, 55);
        FrameOKCancel.TabIndex = 17;
        cmdCancel.AllowDrop = true;
        cmdCancel.BackColor = SystemColors.Control;
        cmdCancel.ForeColor = SystemColors.ControlText;
        cmdCancel.Location = new Point(13, 16);
        cmdCancel.Name = "cmdCancel";
        cmdCancel.RightToLeft = RightToLeft.No;
        cmdCancel.Size = new Size(79, 25);
        cmdCancel.TabIndex = 19;
        cmdCancel.Text = "Cancel";
        cmdCancel.TextImageRelation = TextImageRelation.ImageAboveText;
        cmdCancel.UseVisualStyleBackColor = false;
        cmdCancel.Click += CmdCancel_Click;
        btnOK.AllowDrop = true;
        btnOK.BackColor = SystemColors.Control;
        btnOK.ForeColor = SystemColors.ControlText;
        btnOK.Location = new Point(120, 16);
        btnOK.Name = "CmdOK";
        btnOK.RightToLeft = RightToLeft.No;
        btnOK.Size = new Size(49, 25);
        btnOK.TabIndex = 18;
        btnOK.Text = "OK";
        btnOK.TextImageRelation = TextImageRelation.ImageAboveText;
        btnOK.UseVisualStyleBackColor = false;
        btnOK.Click += OK_Click;
        _Frame_2.AllowDrop = true;
        _Frame_2.BackColor = SystemColors.Control;
        _Frame_2.Controls.Add(label4);
        _Frame_2.Controls.Add(alias);
        _Frame_2.Controls.Add(label14);
        _Frame_2.Controls.Add(bearbeiterPass);
        _Frame_2.Controls.Add(bearbeiterMail);
        _Frame_2.ForeColor = SystemColors.ControlText;
        _Frame_2.Location = new Point(12, 32);
        _Frame_2.Name = "_Frame_2";
        _Frame_2.RightToLeft = RightToLeft.No;
        _Frame_2.Size = new Size(169, 173);
        _Frame_2.TabIndex = 13;
        _Frame_2.TabStop = false;
        _Frame_2.Text = "E-Mail Adresse Bearbeiter";
        label4.AllowDrop = true;
        label4.BackColor = SystemColors.Control;
        label4.ForeColor = SystemColors.ControlText;
        label4.Location = new Point(8, 126);
        label4.Name = "label4";
        label4.RightToLeft = RightToLeft.No;
        label4.Size = new Size(73, 19);
        label4.TabIndex = 18;
        label4.Text = "Alias";
        label14.AllowDrop = true;
        label14.BackColor = SystemColors.Control;
        label14.ForeColor = SystemColors.ControlText;
        label14.Location = new Point(6, 69);
        label14.Name = "label14";
        label14.RightToLeft = RightToLeft.No;
        label14.Size = new Size(73, 19);
        label14.TabIndex = 16;
        label14.Text = "Kennwort";
        Frame1.AllowDrop = true;
        Frame1.BackColor = SystemColors.Control;
        Frame1.Controls.Add(host);
        Frame1.Controls.Add(label3);
        Frame1.Controls.Add(hostIPIndexIntern);
        Frame1.Controls.Add(portIntern);
        Frame1.Controls.Add(Label1);
        Frame1.Controls.Add(Label2);
        Frame1.ForeColor = SystemColors.ControlText;
        Frame1.Location = new Point(12, 214);
        Frame1.Name = "Frame1";
        Frame1.RightToLeft = RightToLeft.No;
        Frame1.Size = new Size(169, 211);
        Frame1.TabIndex = 3;
        Frame1.TabStop = false;
        Frame1.Text = "TCP";
        host.AcceptsReturn = true;
        host.AllowDrop = true;
        host.BackColor = SystemColors.Window;
        host.Cursor = Cursors.IBeam;
        host.Enabled = false;
        host.ForeColor = SystemColors.WindowText;
        host.Location = new Point(8, 91);
        host.MaxLength = 0;
        host.Name = "host";
        host.RightToLeft = RightToLeft.No;
        host.Size = new Size(145, 21);
        host.TabIndex = 6;
        host.Text = "203.0.113.10";
        label3.AllowDrop = true;
        label3.BackColor = SystemColors.Control;
        label3.ForeColor = SystemColors.ControlText;
        label3.Location = new Point(8, 74);
        label3.Name = "label3";
        label3.RightToLeft = RightToLeft.No;
        label3.Size = new Size(119, 18);
        label3.TabIndex = 7;
        label3.Text = "Host von draussen";
        hostIPIndexIntern.AcceptsReturn = true;
        hostIPIndexIntern.AllowDrop = true;
        hostIPIndexIntern.BackColor = SystemColors.Window;
        hostIPIndexIntern.Cursor = Cursors.IBeam;
        hostIPIndexIntern.ForeColor = SystemColors.WindowText;
        hostIPIndexIntern.Location = new Point(8, 40);
        hostIPIndexIntern.MaxLength = 0;
        hostIPIndexIntern.Name = "hostIPIndexIntern";
        hostIPIndexIntern.RightToLeft = RightToLeft.No;
        hostIPIndexIntern.Size = new Size(145, 21);
        hostIPIndexIntern.TabIndex = 1;
        hostIPIndexIntern.Text = "1";
        portIntern.AcceptsReturn = true;
        portIntern.AllowDrop = true;
        portIntern.BackColor = SystemColors.Window;
        portIntern.Cursor = Cursors.IBeam;
        portIntern.ForeColor = SystemColors.WindowText;
        portIntern.Location = new Point(8, 154);
        portIntern.MaxLength = 0;
        portIntern.Name = "portIntern";
        portIntern.RightToLeft = RightToLeft.No;
        portIntern.Size = new Size(148, 21);
        portIntern.TabIndex = 2;
        portIntern.Text = "4714";
        Label1.AllowDrop = true;
        Label1.BackColor = SystemColors.Control;
        Label1.ForeColor = SystemColors.ControlText;
        Label1.Location = new Point(8, 23);
        Label1.Name = "Label1";
        Label1.RightToLeft = RightToLeft.No;
        Label1.Size = new Size(143, 18);
        Label1.TabIndex = 5;
        Label1.Text = "Host Maschine IP Index (intern)";
        Label2.AllowDrop = true;
        Label2.BackColor = SystemColors.Control;
        Label2.ForeColor = SystemColors.ControlText;
        Label2.Location = new Point(8, 130);
        Label2.Name = "Label2";
        Label2.RightToLeft = RightToLeft.No;
        Label2.Size = new Size(84, 21);
        Label2.TabIndex = 4;
        Label2.Text = "Port intern";
        AllowDrop = true;
        base.AutoScaleDimensions = new SizeF(7f, 15f);
        base.AutoScaleMode = AutoScaleMode.Font;
        BackColor = SystemColors.Control;
        base.ClientSize = new Size(786, 778);
        base.Controls.Add(FrameOKCancel);
        base.Controls.Add(_Frame_2);
        base.Controls.Add(Frame1);
        base.Controls.Add(MainMenu1);
        Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
        base.FormBorderStyle = FormBorderStyle.FixedSingle;
        base.Location = new Point(10, 52);
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "SettingsUpdate";
        RightToLeft = RightToLeft.No;
        Text = "Voreinstellungen";
        base.Load += SettingsUpdate_Load;
        FrameOKCancel.ResumeLayout(false);
        _Frame_2.ResumeLayout(false);
        _Frame_2.PerformLayout();
        Frame1.ResumeLayout(false);
        Frame1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    private void ReLoadForm(bool addEvents)
    {
        InitializeFrame();
    }

    private void InitializeFrame()
    {
        // Replaces the whole array, so only slot 2 (_Frame_2) holds a group box and the other
        // slots stay null.
        Frame = new GroupBox[4];
        Frame[2] = _Frame_2;
    }
}
