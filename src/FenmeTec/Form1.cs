/*
 * Shows a licence tab and a settings tab. On load it applies the saved language and host mode,
 * takes the time from the network when a connection is up, and requests a token. It then reads the
 * licence JSON and shows its validity for that UTC date. If the resulting label does not begin
 * with the localized "剩余" text, a 60-second countdown form is opened that closes this form when it
 * ends. Changing the language re-runs UpdateUI, and toggling host mode writes the new value back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using APSclient;
using Newtonsoft.Json;

namespace FenmeTec
{
public class Form1 : Form
{
    public enum LicenseStatus
    {
        I4
    }

    private CustomTabControl tabControl;

    private TabPage licencePage;

    private TabPage settingsPage;

    private Label licenceLabel;

    private RoundComboBox languageComboBox;

    private CheckBox hostModeCheckBox;

    // The UTC date ("yyyy-MM-dd") the licence is checked against; null while no licence is found.
    private string today;

    public Form1()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        this.tabControl = new FenmeTec.CustomTabControl();
        this.licencePage = new System.Windows.Forms.TabPage();
        this.settingsPage = new System.Windows.Forms.TabPage();
        this.licenceLabel = new System.Windows.Forms.Label();
        this.languageComboBox = new FenmeTec.RoundComboBox();
        this.hostModeCheckBox = new System.Windows.Forms.CheckBox();
        this.tabControl.SuspendLayout();
        this.licencePage.SuspendLayout();
        this.settingsPage.SuspendLayout();
        this.SuspendLayout();
        // 
        // tabControl
        // 
        this.tabControl.Controls.Add(this.licencePage);
        this.tabControl.Controls.Add(this.settingsPage);
        this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tabControl.ItemSize = new System.Drawing.Size(100, 30);
        this.tabControl.Name = "tabControl";
        this.tabControl.SelectedIndex = 0;
        this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
        this.tabControl.TabIndex = 0;
        // 
        // licencePage
        // 
        this.licencePage.Controls.Add(this.licenceLabel);
        this.licencePage.Name = "licencePage";
        this.licencePage.Text = "许可";
        // 
        // licenceLabel
        // 
        this.licenceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.licenceLabel.Font = new System.Drawing.Font("宋体", 14F);
        this.licenceLabel.Name = "licenceLabel";
        this.licenceLabel.Text = "未找到许可";
        this.licenceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // settingsPage
        // 
        this.settingsPage.Controls.Add(this.languageComboBox);
        this.settingsPage.Controls.Add(this.hostModeCheckBox);
        this.settingsPage.Name = "settingsPage";
        this.settingsPage.Text = "设置";
        // 
        // languageComboBox
        // 
        this.languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.languageComboBox.Items.AddRange(new object[] { "中文", "English", "日本語", "한국어" });
        this.languageComboBox.Location = new System.Drawing.Point(20, 40);
        this.languageComboBox.Name = "languageComboBox";
        this.languageComboBox.Size = new System.Drawing.Size(160, 24);
        this.languageComboBox.TabIndex = 0;
        this.languageComboBox.SelectedIndexChanged += new System.EventHandler(this.languageComboBox_SelectedIndexChanged);
        // 
        // hostModeCheckBox
        // 
        this.hostModeCheckBox.AutoSize = true;
        this.hostModeCheckBox.Location = new System.Drawing.Point(20, 80);
        this.hostModeCheckBox.Name = "hostModeCheckBox";
        this.hostModeCheckBox.TabIndex = 1;
        this.hostModeCheckBox.Text = "主机模式";
        this.hostModeCheckBox.CheckedChanged += new System.EventHandler(this.hostModeCheckBox_CheckedChanged);
        // 
        // Form1
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.ClientSize = new System.Drawing.Size(420, 240);
        this.Controls.Add(this.tabControl);
        this.Name = "Form1";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Load += new System.EventHandler(this.Form1_Load);
        this.tabControl.ResumeLayout(false);
        this.licencePage.ResumeLayout(false);
        this.settingsPage.ResumeLayout(false);
        this.settingsPage.PerformLayout();
        this.ResumeLayout(false);
    }

    private void Form1_Load(object sender, EventArgs e)
    {
        languageComboBox.SelectedIndex = Localization.index;
        hostModeCheckBox.Checked = MultiDeviceInfo.ReadMode();
        HttpsClient httpsClient = new HttpsClient();
        // The constructor on the previous line refreshes HttpsClient.unixtime, as the registry
        // test shows, so this read has to come after it.
        long now = HttpsClient.unixtime;
        if (HttpsClient.IsNetworkAvailable())
        {
            // Each call stands alone: a server out of reach leaves the time or the token as it was.
            try
            {
                long networkTime = HttpsClient.GetCurrentUTCTimeStamp();
                // -1 marks a failed lookup, so the local fallback time is kept.
                if (networkTime != -1)
                {
                    now = networkTime;
                }
            }
            catch (Exception)
            {
            }
            try
            {
                // Type 0 fills HttpsClient.IndexToken. The answer string itself is dropped.
                httpsClient.Post_token(Guid.NewGuid().ToString("N"), 0);
            }
            catch (Exception)
            {
            }
        }
        try
        {
            if (Licence.GetLicenseState())
            {
                Licence.globalJsonString = File.ReadAllText(Licence.FilePath);
                Licence.Flobaldata = JsonConvert.DeserializeObject<Dictionary<string, string>>(Licence.globalJsonString);
                // today is set only when a licence exists, for example 1767225600 gives
                // "2026-01-01".
                today = DateTimeOffset.FromUnixTimeSeconds(now).UtcDateTime.ToString("yyyy-MM-dd");
            }
            UpdateUI();
        }
        finally
        {
            // Protection ends unless the licence answered with days left, also when reading it threw.
            if (!licenceLabel.Text.StartsWith(Localization.GetString("剩余")))
            {
                MyCountdownForm countdown = new MyCountdownForm(60);
                // CountdownFinished takes the form's Close method, so the countdown ending shuts
                // the main window.
                countdown.CountdownFinished += Close;
                countdown.Show();
                countdown.StartCountdown();
            }
        }
    }

    private void UpdateUI()
    {
        Text = "APSclient " + VersionInfo.GetVersion();
        licencePage.Text = Localization.GetString("许可");
        settingsPage.Text = Localization.GetString("设置");
        hostModeCheckBox.Text = Localization.GetString("主机模式");
        // A null today means no licence was read. Otherwise the validity text depends on where
        // today falls between the licence's notbefore and notafter values.
        licenceLabel.Text = (today == null) ? Localization.GetString("未找到许可")
            : Licence.CheckLicenseValidity(today, Licence.GetLicenseKey("notbefore"), Licence.GetLicenseKey("notafter"));
    }

    private void languageComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        Localization.SetLanguage(languageComboBox.SelectedIndex);
        UpdateUI();
    }

    private void hostModeCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        MultiDeviceInfo.WriteMode(hostModeCheckBox.Checked);
    }
}
}
