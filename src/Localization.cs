/*
 * Looks up display strings in the APSclient.Strings resources and falls back to the key itself. It
 * also maps language choices 0 to 3 (zh-CN, en-US, ja-JP, ko-KR) to and from cultures. GetLanguage
 * suggests a choice from the current culture. SetLanguage applies a choice to the UI culture that
 * GetString then uses.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

public class Localization
{
    private static ResourceManager resourceManager;

    /// <summary>
    /// Stays -1 until SetLanguage runs. After that it holds the raw choice, even when an unknown
    /// value fell back to en-US.
    /// </summary>
    public static int index = -1;

    static Localization()
    {
        resourceManager = new ResourceManager("APSclient.Strings", Assembly.GetExecutingAssembly());
    }

    public static int GetLanguage()
    {
        CultureInfo currentCulture = CultureInfo.CurrentCulture;
        string name;
        if ((name = currentCulture.Name) != null)
        {
            // The length and second-character switches only narrow the candidates, and each branch
            // still compares the full name. Every other culture, such as en-GB, gives 1.
            switch (name.Length)
            {
            case 5:
                switch (name[1])
                {
                case 'h':
                    if (name == "zh-CN")
                    {
                        return 0;
                    }
                    break;
                case 'n':
                    if (name == "en-US")
                    {
                        return 1;
                    }
                    break;
                case 'a':
                    if (name == "ja-JP")
                    {
                        return 2;
                    }
                    break;
                case 'o':
                    if (name == "ko-KR")
                    {
                        return 3;
                    }
                    break;
                }
                break;
            }
        }
        return 1;
    }

    public static void SetLanguage(int languageChoice)
    {
        switch (languageChoice)
        {
        case 0:
            CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
            break;
        case 1:
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            break;
        case 2:
            CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
            break;
        case 3:
            CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
            break;
        default:
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            break;
        }
        index = languageChoice;
    }

    public static string GetString(string resourceName)
    {
        // With no culture argument, the current UI culture set by SetLanguage decides which
        // language is returned.
        string value = resourceManager.GetString(resourceName);
        if (!string.IsNullOrEmpty(value))
        {
            return value;
        }
        return resourceName;
    }
}
