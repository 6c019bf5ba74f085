/*
 * Lazily built singleton that holds the current language code and turns translation keys into
 * display text. On first access it reads the language saved in MyPlayerPrefs, or the system
 * language, which it then saves, and normalizes it through setLang, whose accepted languages
 * depend on Config's bundle id. getTranslation rewrites some keys per bundle and looks them up in
 * the Google2u localization table under that code. It then substitutes user id, store address and
 * character-name placeholders. ChangeLanguage persists a new choice, applies it and reloads the
 * Main scene behind a fade.
 */
using UnityEngine;

public class i18n{
    /// <summary>
    /// Created by the first GetInstance call and shared afterwards.
    /// </summary>
    private static i18n Instance;
    public static i18n GetInstance()
    {
        if (Instance == null)
        {
            Instance = new i18n();
            Debug.Log("Default lang " + Application.systemLanguage.ToString());
            Debug.Log("Saved lang " + Instance.GetSavedLangue());
            // GetSavedLangue runs twice on first access; the first call already saves the system
            // language when nothing was stored, so both calls return the same string. setLang
            // reads Config, so Config must be available before the first GetInstance.
            Instance.setLang(Instance.GetSavedLangue());
        }
        return Instance;
    }
    public void ChangeLanguage(string lg)
    {
        // Restores and fades the screen, then persists and applies the language before starting an
        // asynchronous load of the Main scene, so the choice is stored and langue is updated
        // before the reload.
        FadeOut.GetInstance().RestoreFader();
        Fader.Instance.FadeIn(0.5f);
        saveLangue(lg);
        setLang(lg);
        Application.LoadLevelAsync("Main");
    }
    /// <summary>
    /// Stores the raw argument, not the normalized code: saving "German" stores "German", which
    /// setLang maps to "DE" on the next start.
    /// </summary>
    private void saveLangue(string lg)
    {
        MyPlayerPrefs.SetString("langue",lg);
    }
    private string GetDefaultLangue()
    {
        return Application.systemLanguage.ToString();
    }
    /// <summary>
    /// Returns the stored string if non-empty; otherwise takes the system language name, such as
    /// "French", and saves it so later launches reuse it.
    /// </summary>
    private string GetSavedLangue()
    {
        string lg = MyPlayerPrefs.GetString("langue", "");
        if(lg!=""){
            return lg;
        }
        if (lg == "")
        {
            lg = GetDefaultLangue();
        }
            saveLangue(lg);
        return lg;
    }

    /// <summary>
    /// Two-letter code that getTranslation passes to GetStringData; it stays "EN" until setLang
    /// assigns it.
    /// </summary>
    private string langue = "EN";
    public string urlGetLanguageAvailable = "gateway.php?action=language";
    /// <summary>
    /// Taken once from the table's Instance in the private constructor.
    /// </summary>
    private Google2u.Localization db;

    private i18n()
    {
        db = Google2u.Localization.Instance;
    }
    public string GetLangue()
    {
        return langue;
    }
    public void setLang(string s)
    {
        // Each bundle branch accepts either a two-letter code or the English name that
        // SystemLanguage.ToString produces; any other input gets Config.LangFallBack in most
        // branches. If no branch matches the bundle, langue keeps its previous value.
        if (Config.GetInstance().Bundle == "net.isitlove.cartercorp.matt")
        {
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "PT" || s == "Portuguese")
                langue = "PT";
            else
                langue = Config.LangFallBack;
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.cartercorp.gabriel")
        {
            // The only branch that accepts Polish: "Polish" gives "PL" here but
            // Config.LangFallBack in the other branches.
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "PT" || s == "Portuguese")
                langue = "PT";
            else if (s == "PL" || s == "Polish")
                langue = "PL";
            else
                langue = Config.LangFallBack;
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.cartercorp.ryan")
        {
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "PT" || s == "Portuguese")
                langue = "PT";
            else
                langue = Config.LangFallBack;
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.mysteryspell.drogo")
        {
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "PT" || s == "Portuguese")
                langue = "PT";
            else
                langue = Config.LangFallBack;
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.cartercorp.colin")
        {
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "PT" || s == "Portuguese")
                langue = "PT";
            else
                langue = Config.LangFallBack;
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.mysteryspell.peter")
        {
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "PT" || s == "Portuguese")
                langue = "PT";
            else
                langue = Config.LangFallBack;
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.mysteryspell.nicolae")
        {
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "PT" || s == "Portuguese")
                langue = "PT";
            else
                langue = Config.LangFallBack;
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.mysteryspell.sebastian")
        {
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "PT" || s == "Portuguese")
                langue = "PT";
            else
                langue = Config.LangFallBack;
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.cartercorp.adam")
        {
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "PT" || s == "Portuguese")
                langue = "PT";
            else
                langue = Config.LangFallBack;
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.blueswan")
        {
            // This branch maps Portuguese to "EN" instead of "PT".
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "PT" || s == "Portuguese")
                langue = "EN";
            else
                langue = Config.LangFallBack;
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.fallenroad")
        {
            // Portuguese and every unlisted input become "EN" here, not Config.LangFallBack.
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "PT" || s == "Portuguese")
                langue = "EN";
            else
                langue = "EN";
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.cartercorp.daryl")
        {
            if (s == "FR" || s == "French")
                langue = "FR";
            else if (s == "EN" || s == "English")
                langue = "EN";
            else if (s == "ES" || s == "Spanish")
                langue = "ES";
            else if (s == "IT" || s == "Italian")
                langue = "IT";
            else if (s == "DE" || s == "German")
                langue = "DE";
            else if (s == "PT" || s == "Portuguese")
                langue = "PT";
            else
                langue = Config.LangFallBack;
        }
        else if (Config.GetInstance().Bundle == "net.isitlove.cartercorp.mark")
        {
            // This bundle always gets "FR", whatever s is.
            langue = "FR";
        }

        // Logged on every call, including when no bundle branch matched.
        Debug.LogWarning("LANG " + langue);
    }
    /// <summary>
    /// To call a translation by its key
    /// </summary>
    public string getTranslation(string k)
    {
        // Starts null; each path below assigns it before the replacements run.
        string ret = null;
        // For this bundle the minigame keys get a bundle suffix and the secret-story keys get
        // "_B", so "MINIGAME_EXPLI" is looked up as "MINIGAME_EXPLI_BLUESWAN". The rewritten k is
        // what the name-replacement checks below compare against, so the final else branch does
        // not match these keys.
        if (Config.GetInstance().Bundle == "net.isitlove.blueswan")
        {
            if (k == "MINIGAME_EXPLI" || k == "MINIGAME_STEP_WIN" || k == "MINIGAME_STEP_LOSE")
            {
                k = k + "_BLUESWAN";
            }

            if(k == "LA_SCENE_SECRETE" || k == "HISTOIRE_LONGUE_PAS_ASSEZ_INFLUENCE" || k == "HISTOIRE_LONGUE_GO_HISTOIRE_SECRETE" || k == "HISTOIRE_LONGUE_CONFIRM_NORMALE_EXPLI" || k == "HISTOIRE_LONGUE_ASSEZ_INFLUENCE" || k == "HISTOIRE_LONGUE_EXPLI_1")
                k = k + "_B";
        }
        // Same rewriting for this bundle, with a different minigame suffix and "_F" for the
        // secret-story keys.
        if (Config.GetInstance().Bundle == "net.isitlove.fallenroad")
        {
            if (k == "MINIGAME_EXPLI" || k == "MINIGAME_STEP_WIN" || k == "MINIGAME_STEP_LOSE")
            {
                k = k + "_FALLENROAD";
            }

            if (k == "LA_SCENE_SECRETE" || k == "HISTOIRE_LONGUE_PAS_ASSEZ_INFLUENCE" || k == "HISTOIRE_LONGUE_GO_HISTOIRE_SECRETE" || k == "HISTOIRE_LONGUE_CONFIRM_NORMALE_EXPLI" || k == "HISTOIRE_LONGUE_ASSEZ_INFLUENCE" || k == "HISTOIRE_LONGUE_EXPLI_1")
                k = k + "_F";
        }

			
        // Keys starting with "$" skip lookup and are returned as they are. An empty k makes
        // Substring(0,1) throw ArgumentOutOfRangeException.
        if(k.Substring(0,1)!="$")
        {
            Google2u.LocalizationRow r = db.GetRow(k);
            if(r==null)
            {
                // A key with no row comes back with an asterisk, so "TITLE" becomes "TITLE*".
                ret = k+"*";
            }
            else
            {
                // Reads the column named by the current code, such as "FR".
                ret = r.GetStringData(langue);
            }
        }
        else
        {
            ret = k;
        }
        // "$userid*" is replaced first; otherwise an unknown key containing "$userid" would keep a
        // stray "*" after the shorter replacement.
        ret = ret.Replace("$userid*", UniqueId.GetUniqueIdShort());
        ret = ret.Replace("$userid", UniqueId.GetUniqueIdShort());

        if(Config.GetInstance()!=null)
        {
            // Inserts a store page address whose id parameter is the bundle id.
            ret = ret.Replace("$urlgame", "https://play.google.com/store/apps/details?id="+Config.GetInstance().Bundle);
        }
			
        // Per bundle, the default character name in the minigame texts is swapped for the bundle's
        // own. Some bundles also cover MINIGAME_STEP_LOSE and replace a second name, and any
        // bundle without its own branch uses Config's AppName.
        if (Config.GetInstance().Bundle == "net.isitlove.cartercorp.matt")
        {
            if (k == "MINIGAME_EXPLI" || k == "MINIGAME_STEP_WIN")
            {
                ret = ret.Replace("Gabriel", "Matt");
            }

        }
        else if (Config.GetInstance().Bundle == "net.isitlove.cartercorp.ryan")
        {
            if (k == "MINIGAME_EXPLI" || k == "MINIGAME_STEP_WIN")
            {
                ret = ret.Replace("Gabriel", "Ryan");
            }

        }
        else if (Config.GetInstance().Bundle == "net.isitlove.mysteryspell.drogo")
        {
            if (k == "MINIGAME_EXPLI" || k == "MINIGAME_STEP_WIN" || k == "MINIGAME_STEP_LOSE")
            {
                ret = ret.Replace("Gabriel", "Drogo");
                ret = ret.Replace("Cassidy", "Samantha");
            }

        }
        else if (Config.GetInstance().Bundle == "net.isitlove.cartercorp.colin")
        {
            if (k == "MINIGAME_EXPLI" || k == "MINIGAME_STEP_WIN")
            {
                ret = ret.Replace("Gabriel", "Colin");
            }

        }
        else if (Config.GetInstance().Bundle == "net.isitlove.mysteryspell.peter")
        {
            if (k == "MINIGAME_EXPLI" || k == "MINIGAME_STEP_WIN" || k == "MINIGAME_STEP_LOSE")
            {
                ret = ret.Replace("Gabriel", "Peter");
                ret = ret.Replace("Cassidy", "Samantha");
            }

        }
        else if (Config.GetInstance().Bundle == "net.isitlove.cartercorp.adam")
        {
            if (k == "MINIGAME_EXPLI" || k == "MINIGAME_STEP_WIN")
            {
                ret = ret.Replace("Gabriel", "Adam");
            }

        }
        else if (Config.GetInstance().Bundle == "net.isitlove.mysteryspell.nicolae")
        {
            if (k == "MINIGAME_EXPLI" || k == "MINIGAME_STEP_WIN" || k == "MINIGAME_STEP_LOSE")
            {
                ret = ret.Replace("Gabriel", "Nicolae");
                ret = ret.Replace("Cassidy", "Samantha");
            }

        }
        else if (Config.GetInstance().Bundle == "net.isitlove.mysteryspell.sebastian")
        {
            if (k == "MINIGAME_EXPLI" || k == "MINIGAME_STEP_WIN" || k == "MINIGAME_STEP_LOSE")
            {
                ret = ret.Replace("Gabriel", "Sebastian");
                ret = ret.Replace("Cassidy", "Samantha");
            }
        }
        else
        {
            if (k == "MINIGAME_EXPLI" || k == "MINIGAME_STEP_WIN")
            {
                ret = ret.Replace("Gabriel", Config.GetInstance().AppName);
            }
        }

        return ret;
    }

}
