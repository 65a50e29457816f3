/*
 * xUnit tests for the main form, localization lookups, licence dates and keys, the countdown form,
 * the host-mode setting, the stored time and the custom-drawn controls. Each test sets the static
 * language, licence path or registry values it relies on before acting.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using APSclient;
using FenmeTec;
using Microsoft.Win32;
using Xunit;

// Language, licence path and registry are shared by the whole program, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ClientTests
{
    /// <summary>
    /// Searches nested controls by name, and Single throws unless exactly one control matches.
    /// </summary>
    private static Control Find(Form form, string name)
    {
        return form.Controls.Find(name, true).Single();
    }

    [Fact]
    public void StartShowsExpiredLicenceAndCountdown()
    {
        string path = Path.GetTempFileName();
        // Both dates lie in 2020, so any current date lies past notafter and the licence reads as
        // expired.
        File.WriteAllText(path, "{\"notbefore\":\"2020-01-01\",\"notafter\":\"2020-12-31\"}");
        Localization.SetLanguage(1);
        Licence.FilePath = path;
        // Closes countdown forms left by earlier tests, so the check at 289 only sees the one
        // opened by this form.
        foreach (Form open in Application.OpenForms.OfType<MyCountdownForm>().ToList())
        {
            open.Close();
        }
        using (var form = new Form1())
        {
            // Show raises Load, which runs the whole startup path in Form1_Load.
            form.Show();
            Assert.Equal("APSclient " + VersionInfo.GetVersion(), form.Text);
            // "Licence expired" does not begin with the remaining-days text, so Form1_Load opens
            // the countdown.
            Assert.Equal("Licence expired", Find(form, "licenceLabel").Text);
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is MyCountdownForm && f.Visible);
        }
    }

    [Fact]
    public void NoLicenceFoundAndLanguageChosenInComboBox()
    {
        // A fresh GUID name in the temp folder matches no file, so no licence is read and today
        // stays null.
        Licence.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Localization.SetLanguage(0);
        using (var form = new Form1())
        {
            form.Show();
            Assert.Equal("未找到许可", Find(form, "licenceLabel").Text);
            ((ComboBox)Find(form, "languageComboBox")).SelectedIndex = 1;
            // Picking index 1 raises SelectedIndexChanged, which switches to English and re-runs
            // UpdateUI.
            Assert.Equal("No licence found", Find(form, "licenceLabel").Text);
        }
    }

    [Fact]
    public void LanguageLookupAndCultureMapping()
    {
        Localization.SetLanguage(2);
        Assert.Equal("ライセンスの期限が切れています", Localization.GetString("许可已过期"));
        // A key with no translation comes back unchanged.
        Assert.Equal("no such key", Localization.GetString("no such key"));
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
            // The culture-to-index mapping follows the combo box order: ko-KR gives 3 and en-GB
            // gives 1.
            Assert.Equal(3, Localization.GetLanguage());
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            Assert.Equal(1, Localization.GetLanguage());
        }
        finally
        {
            // Restores the culture so later tests keep their formatting.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void LicenceValidityByDate()
    {
        Localization.SetLanguage(1);
        Assert.Equal("Licence period not yet started", Licence.CheckLicenseValidity("2025-12-31", "2026-01-01", "2026-12-31"));
        Assert.Equal("Licence expired", Licence.CheckLicenseValidity("2027-01-01", "2026-01-01", "2026-12-31"));
        // A date equal to notafter still counts as valid, with 0 days left.
        Assert.Equal("Remaining: 0 days", Licence.CheckLicenseValidity("2026-12-31", "2026-01-01", "2026-12-31"));
    }

    [Fact]
    public void LicenceKeysAndState()
    {
        Licence.Flobaldata = new System.Collections.Generic.Dictionary<string, string>
        {
            { "notbefore", "2026-01-01T00:00Z[UTC]" },
            { "key_part", "a b" },
        };
        // The date-time value is turned into Unix seconds: 2026-01-01T00:00Z gives 1767225600.
        Assert.Equal("1767225600", Licence.GetLicenseKey("notbefore"));
        // An absent key gives an empty string rather than null.
        Assert.Equal("", Licence.GetLicenseKey("notafter"));
        // Here the parts of key_part ("a b") and of the argument ("1 2") alternate, giving "a1b2".
        Assert.Equal("a1b2", Licence.CombineKeys("1 2"));
        Licence.FilePath = "";
        // An empty path means no licence is found.
        Assert.False(Licence.GetLicenseState());
    }

    [Fact]
    public void CountdownFinishesOnceHiddenThenCloses()
    {
        // A one-second countdown keeps the test short.
        var form = new MyCountdownForm(1);
        int raised = 0;
        bool visibleWhenRaised = true;
        bool closed = false;
        form.CountdownFinished += () => { raised++; visibleWhenRaised = form.Visible; };
        form.FormClosed += (s, e) => closed = true;
        form.Show();
        form.StartCountdown();
        // Pumps messages for 2.5 seconds so the countdown's timer ticks can run on this thread.
        for (DateTime end = DateTime.Now.AddSeconds(2.5); DateTime.Now < end; Thread.Sleep(10))
        {
            Application.DoEvents();
        }
        Assert.Equal(1, raised);
        // The form is already hidden when CountdownFinished fires, and the close comes after that.
        Assert.False(visibleWhenRaised);
        Assert.True(closed);
    }

    [Fact]
    public void HostModeIsSaved()
    {
        MultiDeviceInfo.WriteMode(true);
        // The mode is read back after each write, so both values must round-trip.
        Assert.True(MultiDeviceInfo.ReadMode());
        MultiDeviceInfo.WriteMode(false);
        Assert.False(MultiDeviceInfo.ReadMode());
    }

    [Fact]
    public void StoredTimeIsTrustedOnlyInsideItsWindow()
    {
        // A time 100000 seconds ahead of the clock is stored and expected to be accepted.
        long later = HttpsClient.GetCurrentTimestampInSeconds() + 100000;
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\aps"))
        {
            try
            {
                key.SetValue("Time", later, RegistryValueKind.QWord);
                new HttpsClient();
                Assert.Equal(later, HttpsClient.unixtime);
                key.SetValue("Time", 4094380801L, RegistryValueKind.QWord);
                new HttpsClient();
                // The lower bound is ten seconds before the clock reading taken at the start.
                // Landing in this range shows the rejected stored value was replaced by a time
                // near the clock.
                Assert.InRange(HttpsClient.unixtime, later - 100010, later - 1);
            }
            finally
            {
                // Removes the value so later tests and runs start with no stored time.
                key.DeleteValue("Time");
            }
        }
    }

    [Fact]
    public void ControlsDrawBorderTabsAndRoundFill()
    {
        var tabs = new CustomTabControl { Size = new Size(300, 200), BorderColor = Color.Red };
        tabs.TabPages.Add("a");
        var bitmap = new Bitmap(300, 200);
        tabs.DrawToBitmap(bitmap, new Rectangle(0, 0, 300, 200));
        // The left edge midway down is drawn in BorderColor.
        Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(0, 100).ToArgb());
        // A point inside the 30-pixel tab strip is painted light gray while tabs show.
        Assert.Equal(Color.LightGray.ToArgb(), bitmap.GetPixel(50, 15).ToArgb());
        tabs.ShowTabs = false;
        tabs.DrawToBitmap(bitmap, new Rectangle(0, 0, 300, 200));
        // With ShowTabs off the strip is no longer painted there.
        Assert.NotEqual(Color.LightGray.ToArgb(), bitmap.GetPixel(50, 15).ToArgb());

        var combo = new RoundComboBox { Size = new Size(100, 30), ControlBackColor = Color.Blue };
        bitmap = new Bitmap(combo.Width, combo.Height);
        combo.DrawToBitmap(bitmap, new Rectangle(0, 0, combo.Width, combo.Height));
        Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(combo.Width / 2, combo.Height / 2).ToArgb());
        // The corner lies outside the rounded fill, so it keeps a different colour from the
        // centre.
        Assert.NotEqual(Color.Blue.ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
    }
}
