/*
 * Shows a window without a control box that counts down once per second and refreshes its label
 * through localized strings. When the count reaches zero, it stops the timer, hides, raises
 * CountdownFinished and closes. The caller creates it with a starting number of seconds,
 * subscribes to the event and then calls StartCountdown, because the constructor only prepares the
 * timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace APSclient
{
public delegate void CountdownFinishedEventHandler();

public class MyCountdownForm : Form
{
    private System.ComponentModel.Container components = null;

    private int remainingTime;

    private System.Windows.Forms.Timer timer;

    private Label countdownLabel;

    private Label messageLabel;

    public event CountdownFinishedEventHandler CountdownFinished;

    public MyCountdownForm(int initialTime)
    {
        InitializeComponent();
        timer = new System.Windows.Forms.Timer();
        timer.Interval = 1000;
        timer.Tick += OnTimerTick;
        remainingTime = initialTime;
        UpdateCountdownLabel();
    }

    public void StartCountdown()
    {
        timer.Start();
    }

    private void UpdateCountdownLabel()
    {
        // The text is the localized prefix, then the number, then the localized unit. This runs in
        // the constructor and again on Load.
        countdownLabel.Text = Localization.GetString("倒计时:") + remainingTime + Localization.GetString("秒");
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
        remainingTime--;
        UpdateCountdownLabel();
        // With an initialTime of 3, the ticks show 2, 1 and 0, and the third tick finishes the
        // countdown. A start of 0 or less finishes on the first tick because the test is <= 0.
        if (remainingTime <= 0)
        {
            timer.Stop();
            // Hiding before the event is raised means the window is already gone while handlers
            // run, and Close comes after them.
            Hide();
            OnCountdownFinished();
            Close();
        }
    }

    private void OnCountdownFinished()
    {
        this.CountdownFinished?.Invoke();
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyCountdownForm));
        this.countdownLabel = new System.Windows.Forms.Label();
        this.messageLabel = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // countdownLabel
        // 
        this.countdownLabel.Font = new System.Drawing.Font("宋体", 22F, System.Drawing.FontStyle.Bold);
        this.countdownLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
        this.countdownLabel.Location = new System.Drawing.Point(17, 124);
        this.countdownLabel.Name = "countdownLabel";
        this.countdownLabel.Size = new System.Drawing.Size(275, 41);
        this.countdownLabel.TabIndex = 0;
        this.countdownLabel.Text = "倒计时:60秒";
        this.countdownLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // messageLabel
        // 
        this.messageLabel.Font = new System.Drawing.Font("宋体", 20F);
        this.messageLabel.ForeColor = System.Drawing.Color.White;
        this.messageLabel.Location = new System.Drawing.Point(12, 9);
        this.messageLabel.Name = "messageLabel";
        this.messageLabel.Size = new System.Drawing.Size(280, 103);
        this.messageLabel.TabIndex = 0;
        this.messageLabel.Text = "即将关闭保护,请自行关闭相关软件";
        this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // MyCountdownForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(41)))), ((int)(((byte)(55)))));
        this.ClientSize = new System.Drawing.Size(304, 174);
        this.ControlBox = false;
        this.Controls.Add(this.messageLabel);
        this.Controls.Add(this.countdownLabel);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "MyCountdownForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Load += new System.EventHandler(this.MyCountdownForm_Load);
        this.ResumeLayout(false);
    }

    private void MyCountdownForm_Load(object sender, EventArgs e)
    {
        // Call UpdateUI when the form loads to apply current language strings
        UpdateUI();
    }

    private void UpdateUI()
    {
        UpdateCountdownLabel();
        messageLabel.Text = Localization.GetString("即将关闭保护,请自行关闭相关软件");
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
}
