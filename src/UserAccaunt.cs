/*
 * Account panel of the menu. Awake subscribes handlers to UniversalSocial events and starts
 * authentication, and each handler updates the UI and often starts the next request, so loading
 * runs as a chain of callbacks. After sign-in it loads purchases, saved data, achievements, the
 * championship and free money; the championship chain loads the board, then bonuses, and in a
 * final round claims the bonus. Static fillLable reads localUA, so it needs an instance that has
 * already woken.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using nuitrack;

public class UserAccaunt : MonoBehaviour {

    private static UserAccaunt localUA;

    public ScoreBoardsControl BEST_USERS;
    public ScoreBoardsControl NEWS;

    public SpecialScoreBoard ChampionatsScoreBoard;

    public Image Avatar;
    public Text NickName;
    public Text _m_score;

    [Header("Bonus")]
    public Label_UI UseFree;
    public GameObject FullFree;
    public GameObject Wait;
    public GameObject Button;
    public Text moneyVal;
    
    public ScoreBoard MainScoreBoard;
    public GameObject ChampionStart;
    public GameObject ChampionFinish;
    public RectTransform MotherNews;
    public float DYNews = 42;

    private bool isFinal = false;

    /// <summary>
    /// Number of news panels made so far, used to stack the next one.
    /// </summary>
    int q = 0;

    void Awake()
    {
        localUA = this;
        fillLable();

        UniversalSocial.ReadingData          += ComplateReadData;
        UniversalSocial.SuccessAuthenticate  += Complate;
        UniversalSocial.LoadedFreeMonye      += SocialManager_LoadedFreeMonye;
        UniversalSocial.UsedFreeMoney        += SocialManager_UsedFreeMoney;
        UniversalSocial.LoadedBonusChampionship += SocialManager_LoadedBonusChampionship;
        UniversalSocial.ChampionatFinal         += SocialManager_ChampionatFinal;
        UniversalSocial.Championat              += SocialManager_Championat;
        UniversalSocial.LoadedChampionship      += SocialManager_LoadedChampionship;

        UniversalSocial.UseChampionatBonus    += SocialManager_UseChampionatBonus;

        // Subscribing before starting means a result raised during this call still reaches
        // Complate.
        UniversalSocial.Start_Authenticate();
    }

    // Обработка при прогрузке списка лидиров
    private void SocialManager_LoadedChampionship(UserCompact[] data, bool succes)
    {
        // On success passes results to the board and requests the championship bonus, answered in
        // SocialManager_LoadedBonusChampionship.
        if (succes)
        {
            BEST_USERS.ShowDouble();
            ChampionatsScoreBoard.LoadedUsersScore(data, succes);
            UniversalSocial.LoadChampionatBonus();
        }
    }

    void OnDestroy()
    {
        // Detaches every handler attached in Awake so the static events stop calling into this
        // destroyed object.
        UniversalSocial.ReadingData -= ComplateReadData;
        UniversalSocial.SuccessAuthenticate -= Complate;
        UniversalSocial.LoadedFreeMonye -= SocialManager_LoadedFreeMonye;
        UniversalSocial.UsedFreeMoney -= SocialManager_UsedFreeMoney;
        UniversalSocial.LoadedBonusChampionship -= SocialManager_LoadedBonusChampionship;
        UniversalSocial.ChampionatFinal -= SocialManager_ChampionatFinal;
        UniversalSocial.Championat -= SocialManager_Championat;
        UniversalSocial.LoadedChampionship -= SocialManager_LoadedChampionship;
        UniversalSocial.UseChampionatBonus -= SocialManager_UseChampionatBonus;
    }

    public void GetFreeMonets()
    {
        // Waiting state until SocialManager_UsedFreeMoney hides it and decides whether the button
        // returns.
        Wait.SetActive(true);
        Button.SetActive(false);
        UniversalSocial.Start_PostUseFreeMonets();
    }

    public void SocialManager_LoadedFreeMonye(bool canUse, int price)
    {
        if(canUse)
        {
            FullFree.SetActive(true);
            moneyVal.text = Universal.Translate("Free") + " " + price + " " + Universal.Translate("Coints");
        }

    }

    // обработка при попытке использовать бонусные деньги
    public void SocialManager_UsedFreeMoney(bool canUse, int Price)
    {
        // Success credits Price, refreshes both money labels and hides the free-money block;
        // failure plays fail feedback and shows the button again.
        if(canUse)
        {
            Wait.SetActive(false);
            Button.SetActive(false);
            FullFree.SetActive(false);
            UniversalData.AddMoney(Price);
            fillLable();
            StoreManager.UpdateTotalText();
        }else
        {
            UseFree.Fail_Click();
            Wait.SetActive(false);
            Button.SetActive(true);
        }
    }

    public void Complate(bool Succes)
    {
        // The scoreboard and nickname load whatever the outcome; the rest runs only on success.
        MainScoreBoard.ScoreBoardLoadData();
        this.NickName.text = CurrentUser.UserName;
        if (Succes)
        {
            Destroy(this.NickName.GetComponent<LocalizationScript>());
            UniversalSocial.StartLoad_IAP_List();

            UniversalSocial.Start_ReadData();

            UniversalSocial.Start_LoadAchievements();
            UniversalSocial.Start_LoadChampionat();
            UniversalSocial.Start_LoadFreeMoney();

            // Downloads the avatar only if none is cached and the URL is non-empty; otherwise
            // assigns the cached sprite, which may be null.
            if ( CurrentUser.GetTextureAvatar == null && CurrentUser.ImageUrl != null && CurrentUser.ImageUrl != string.Empty )
			{
                StartCoroutine(LoadImage());
            }
            else
            {
                this.Avatar.sprite = CurrentUser.GetTextureAvatar;
            }
        }
    }

   

    IEnumerator LoadImage()
    {
        WWW www = new WWW(CurrentUser.ImageUrl);
        yield return www;
        // Any response headers count as a reply; errors building the sprite are logged, and the
        // request is disposed either way.
        if (www.responseHeaders.Count > 0)
        {
            try
            {
                CurrentUser.SetTextureAvatar(www.texture);
				Avatar.sprite = CurrentUser.GetTextureAvatar;
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
        www.Dispose();
    }

    public void ComplateReadData(bool Succes)
    {
        if(Succes)
            fillLable();
    }

    public static void fillLable()
    {
        localUA._m_score.text = UniversalData.TotalMoney.ToString();
    }

    public void SocialManager_Championat(bool succes)
    {
        if(succes)
        {
            // A running championship loads its board and adds the start news; otherwise a final is
            // requested, answered in SocialManager_ChampionatFinal.
            UniversalSocial.Start_LoadChampionshipBoard(ChampionatsScoreBoard.LoadItems);
            CreatePlaneNews(ChampionStart);
        }
        else
        {
            UniversalSocial.Start_LoadChampionatFinal();
        }
    }

    public void SocialManager_ChampionatFinal(bool succes)
    {
        if(succes)
        {
            // Makes the later bonus reply mark the board final and claim the bonus.
            isFinal = true;
            UniversalSocial.Start_LoadChampionshipBoard(ChampionatsScoreBoard.LoadItems);
            CreatePlaneNews(ChampionFinish);
        }
    }

    public void SocialManager_LoadedBonusChampionship(int[] bonus)
    {
        ChampionatsScoreBoard.ShowBonusChampionship(bonus);
        ChampionatsScoreBoard.LastFinal = bonus.Length;
        if(isFinal)
        {
            ChampionatsScoreBoard.IsFinal = true;
            UniversalSocial.Load_UseChampionBonus();
        }
    }

    public void SocialManager_UseChampionatBonus(bool succes)
    {
        if(succes)
        {
            ChampionatsScoreBoard.IUseBonuse();
            fillLable();
        }
    }

    //--------------------------------------------------------------------

    private void CreatePlaneNews(GameObject plane)
    {
        // Panels stack downward: panel q, counted from 0, sits at y = -DYNews*q, so with DYNews 42
        // the third is at -84.
        RectTransform rect = Instantiate(plane, MotherNews).GetComponent<RectTransform>();

        rect.anchoredPosition = new Vector2(0, (-DYNews*q));
        q++;
        rect.localScale = Vector3.one;
        rect.sizeDelta = new Vector2(0, DYNews);
        rect.localRotation = Quaternion.identity;

        NEWS.ShowDouble();
    }

}
