/*
 * Runs a star-rating dialog. Four or five stars lead to a store prompt, while fewer open a
 * feedback form that is sent as an HTTP GET query. The rated flag and the chosen star persist in
 * PlayerPrefs, so the dialog and buttons stay hidden in later sessions. A static instance and the
 * OpenOnCreate flag let ShowRateDialog work before the dialog object has woken.
 */
using UnityEngine;
using System.Collections;

public class RateUs : MonoBehaviour
{
    public static RateUs instance;
    private static string Email = "reviews@mail.example";
    public string Name = "Game Name";

    public string iTunesAppID;
    public string AndroidBundleID;
    public string AmazonBundleID;

    public bool IsAmazon = false;
    static private bool OpenOnCreate = false;

    /// <summary>
    /// Fixed at two slots, so a RateButton whose ButtonNumber is outside 0..1 throws in its Start.
    /// </summary>
    public static Transform[] buttons = new Transform[2];

    private Transform StarsBG;
    private Transform MailBG;

    private void Awake()
    {
        instance = this;

        // Both children are required. The star panel shows first, and the feedback panel appears
        // only after a low rating.
        StarsBG = transform.FindChild("StarsBG");
        MailBG = transform.FindChild("MailBG");

        StarsBG.gameObject.SetActive(true);
        MailBG.gameObject.SetActive(false);

        // A show request made before this object woke is honored once by staying active. Otherwise
        // the dialog starts hidden.
        if (OpenOnCreate)
        {
            OpenOnCreate = false;

        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Start()
    {
        // Already rated: hide even if a show request was pending.
        if (IsRated())
        {
            OpenOnCreate = false;

            gameObject.SetActive(false);
        }
    }

    void Update()
    {

    }

    public void StarOnePressed()
    {
        StarPressed(1);
    }
    public void StarTwoPressed()
    {
        StarPressed(2);
    }
    public void StarThreePressed()
    {
        StarPressed(3);
    }
    public void StarFourPressed()
    {
        StarPressed(4);
    }
    public void StarFivePressed()
    {
        StarPressed(5);
    }

    void StarPressed(int star)
    {
        StarsBG.gameObject.SetActive(false);

        // Four or five stars go to the store prompt, and one to three go to the feedback form.
        if (star == 5 || star == 4)
        {
            OpenDialog();
        }
        else
        {
            MailBG.gameObject.SetActive(true);
        }

        // Saved so that Submit can put the count in the subject.
        SetUserClickedStar(star);
    }

    public void Close()
    {
        CloseRateDialog();
    }

    public void Show()
    {
        ShowRateDialog();
    }

    public static void ShowRateDialog()
    {
        if (IsRated())
        {
            return;
        }
        // With no instance yet, remember the request so that Awake keeps the dialog open.
        if (instance != null)
        {
            instance.gameObject.SetActive(true);
        }
        else
        {
            OpenOnCreate = true;
        }
    }

    public static void CloseRateDialog()
    {
        // Needs an awake instance, because unlike ShowRateDialog it has no pending fallback.
        instance.gameObject.SetActive(false);
    }

    public void Submit()
    {
        string Content = MailBG.FindChild("TextBox").GetComponent<UIInput>().label.text;

        int star = UserClickedStar();
        string StarText = " Stars";

        // For example, 1 gives "1 Star" and 3 gives "3 Stars"; an unsaved star reads as 0 and
        // gives "0 Star".
        if (star <= 1)
        {
            StarText = " Star";
        }

        StarText = star + StarText;

        // Escaped so that spaces and ampersands in the values keep the query string intact.
        Name = WWW.EscapeURL(Name);
        StarText = WWW.EscapeURL(StarText);
        Content = WWW.EscapeURL(Content);

        string url = "http://reviews.example/php/send-mail-review.php?" + "Email=" + Email + "&Name=" + Name + "&Subject=" + StarText + "&Message=" + Content;
        WWW www = new WWW(url);
        StartCoroutine(WaitForRequest(www));

        // Marks the game rated without waiting for the request, and hides the rate buttons.
        SetIsRated(true);

        Close();
    }

    static public bool IsRated()
    {
        // Unset reads as 0, which means not rated.
        return PlayerPrefs.GetInt("Rate_Us_Done", 0) == 1;
    }



    static public void SetIsRated(bool Rated = true)
    {
        // Button visibility follows the flag: rated hides the registered buttons and unrated shows
        // them. Both go through the static instance.
        int check = 1;
        if (Rated == false)
        {
            check = 0;
            instance.EnableRateButtons(true);
        }
        else
        {
            instance.EnableRateButtons(false);
        }

        PlayerPrefs.SetInt("Rate_Us_Done", check);
    }


    static public int UserClickedStar()
    {
        // 0 until a star has been pressed.
        return PlayerPrefs.GetInt("User_Clicked_Star_On_Rate", 0);
    }


    static public void SetUserClickedStar(int value)
    {
        PlayerPrefs.SetInt("User_Clicked_Star_On_Rate", value);
    }


    void OpenItunesRate()
    {
        if(GetIOSVersion() >= 7)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/" + iTunesAppID);
        }
        else
        {
            Application.OpenURL("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + iTunesAppID);
        }
    }


    void OpenAndroidRate()
    {
        // IsAmazon chooses the Amazon store link over Google Play.
        if (IsAmazon == false)
        {
            Application.OpenURL("http://play.google.com/store/apps/details?id=" + AndroidBundleID + "&reviewId=0");
        }
        else
        {
            Application.OpenURL("amzn://apps/android?p=" + AmazonBundleID);
        }
    }


    float GetIOSVersion()
    {
        float LocalVersion = -1;
        string version = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
        // Only the first character after the prefix is parsed, and TryParse leaves 0 when it is
        // not a number.
        float.TryParse(version.Substring(0, 1), out LocalVersion);
        return LocalVersion;
    }


    IEnumerator WaitForRequest(WWW www)
    {
        // Suspends until the request finishes.
        yield return www;

        // check for errors
        if (www.error == null)
        {
        }
    }

    void OpenDialog()
    {
        DialogManager.Instance.SetLabel("Yes", "No thanks", "CLOSE");
        DialogManager.Instance.ShowSelectDialog("Rate us", "Please support us by rating the game in the store ?", delegate(bool result)
        {
            // Yes opens the store page through OpenAndroidRate, and either answer closes the
            // dialog.
            if (result)
            {
                // YES
                OpenAndroidRate();
                Close();
            }
            else
            {
                // NO
                Close();
            }
        });

        // Marked rated as soon as the prompt appears, before any answer, so both choices keep the
        // dialog from returning.
        SetIsRated(true);
    }

    void EnableRateButtons(bool enable)
    {
        foreach (Transform t in buttons)
        {
            // Empty slots belong to buttons that have not registered.
            if (t != null)
            {
                t.gameObject.SetActive(enable);
            }
        }
    }
}
