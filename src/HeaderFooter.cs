/*
 * Persists the coin balance in PlayerPrefs, mirrors it in a header label, exposes static setters
 * for the objective and reward labels, and opens the settings or coin panels from buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeaderFooter : MonoBehaviour
{

    public Text coinsText;
    public GameObject settings,coinDialog;
    private int totalCoins;
    public Text objectiveText,successRewardText;
    public static HeaderFooter Instance;

    public int TotalCoins
    {
        get
        {
            return totalCoins;
        }
        set
        {
            // Each assignment saves "Coins" to PlayerPrefs at once and refreshes the label.
            totalCoins = value;
            PlayerPrefs.SetInt("Coins", value);
            PlayerPrefs.Save();
            coinsText.text = TotalCoins.ToString();
        }
    }

    void OnEnable()
    {
        // The first enabled copy becomes the shared target of the static setters.
        if (Instance == null)
        {
            Instance = this;
        }

        // With nothing saved, the balance starts at 750.
        TotalCoins = PlayerPrefs.GetInt("Coins", 750);
    }

    public static void SetObjectiveText(string str)
    {
        Instance.objectiveText.text = str;
    }

    public static void SetRewardText(int reward)
    {
        Instance.successRewardText.text = reward.ToString();
    }


    #region Buttons
    public void SettingsButtonClicked()
    {
        SoundManager.PlayFX(SoundManager.FX.ButtonClick);
        settings.SetActive(true);
    }

    public void MoreCashButtonClicked()
    {
        SoundManager.PlayFX(SoundManager.FX.ButtonClick);
        coinDialog.SetActive(true);
    }
    #endregion
}
