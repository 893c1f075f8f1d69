/*
 * Runs the weapon shop screen with a left and a right collection. On enable it registers itself as
 * the static instance, refreshes the money text, snaps both scrollbars to the equipped weapon
 * indices, calls Change on both collections, and highlights the right side. Navigation and Use
 * forward to the chosen collection, then reselect that side. Static SetData takes a weapon ID and
 * sets targets for the three stat bars and that side's scroll position, which Update eases toward;
 * the money text also refreshes on the ReadingData event and through static UpdateTotalText.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreManager : MonoBehaviour
{
    static StoreManager instance;
    public Text FullScore;
    public WeaponsAsset weaponsAsset;
    
    public FruitInStore LeftCollection;
    public FruitInStore RightCollection;

    public Image SpeedLine;
    public Image DamageLine;
    public Image ReloadLine;

    public ToolTip LeftSelect;
    public ToolTip RightSelect;

    public Scrollbar LeftScroll;
    public Scrollbar RightScroll;

    private float leftScrollValue;
    private float rightScrollValue;
    public float SpeedScroll = 4f;

    /// <summary>
    /// Fill targets for the speed, damage and reload bars, eased toward in Update.
    /// </summary>
    private float[] valsSDR = new float[3];
    public float Smth = 4f;

    void OnEnable()
    {
        // The instance is set on enable and not cleared on disable, so static calls reach the
        // store enabled last.
        instance = this;
        UpdateStore(true);
        LeftCollection.OnEnable();
        RightCollection.OnEnable();
        leftScrollValue = CaculateScrollVal((int)UniversalData.LeftWeapon);
        rightScrollValue = CaculateScrollVal((int)UniversalData.RightWeapon);
        // The scrollbars jump to the equipped position on open instead of easing from their old
        // values.
        LeftScroll.value = leftScrollValue;
        RightScroll.value = rightScrollValue;
        ReChange(true);
        ReChange(false);
        Reselect(true);
    }

    void Start()
    {
        UniversalSocial.ReadingData += UpdateStore;
    }

    void Update()
    {
        SpeedLine.fillAmount = Mathf.Lerp(SpeedLine.fillAmount, valsSDR[0], Time.deltaTime * Smth);
        DamageLine.fillAmount = Mathf.Lerp(DamageLine.fillAmount, valsSDR[1], Time.deltaTime * Smth);
        ReloadLine.fillAmount = Mathf.Lerp(ReloadLine.fillAmount, valsSDR[2], Time.deltaTime * Smth);
        LeftScroll.value = Mathf.Lerp(LeftScroll.value, leftScrollValue, Time.deltaTime * SpeedScroll);
        RightScroll.value = Mathf.Lerp(RightScroll.value, rightScrollValue, Time.deltaTime * SpeedScroll);
    }

    void OnDestroy()
    {
        UniversalSocial.ReadingData -= UpdateStore;
    }

    public void NextItem(bool isRight)
    {
        if (isRight)
        {
            RightCollection.NextItem();
        } else
        {
            LeftCollection.NextItem();
        }
        Reselect(isRight);
    }

    public void PrevItem(bool isRight)
    {
        if (isRight)
        {
            RightCollection.PrevItem();
        }
        else
        {
            LeftCollection.PrevItem();
        }
        Reselect(isRight);
    }

    public void Use(bool isRight)
    {
        if (isRight)
        {
            RightCollection.Use();
        }
        else
        {
            LeftCollection.Use();
        }
        Reselect(isRight);
    }

    public static void UpdateTotalText()
    {
        // Does nothing until a store has been enabled.
        if (instance == null) return;
        instance.UpdateStore(true);
    }

    /// <summary>
    /// The flag is not read; the parameter lets the method subscribe to ReadingData.
    /// </summary>
    public void UpdateStore(bool Succes)
    {
        FullScore.text = UniversalData.TotalMoney.ToString();
        UserAccaunt.fillLable();
    }

    public static void ReChange(bool isRight)
    {
        if (isRight)
        {
            instance.RightCollection.Change();
        } else
        {
            instance.LeftCollection.Change();
        }
    }

    public static void SetData(int ID, bool isRight)
    {
        WeaponItem wi = WeaponsAsset.Collection[ID];
        instance.valsSDR[0] = wi.kVelocity / WeaponsAsset.MaxSpeed;
        instance.valsSDR[1] = wi.Damage / WeaponsAsset.MaxDamage;
        // Inverted so a shorter reload fills more of the bar.
        instance.valsSDR[2] = 1f - (wi.ReloadTime / WeaponsAsset.MaxReload);
        if (isRight)
        {
            instance.rightScrollValue = CaculateScrollVal(ID);
        }
        else
        {
            instance.leftScrollValue = CaculateScrollVal(ID);
        }
    }

    public void Reselect(bool isRight)
    {
        if (isRight)
        {
            // Highlights one side's tooltip, clears the other, and refreshes that side's
            // description.
            LeftSelect.onLeave();
            RightSelect.onHover();
            RightCollection.UpdateDescription();
        } else
        {
            RightSelect.onLeave();
            LeftSelect.onHover();
            LeftCollection.UpdateDescription();
        }
    }

    private static float CaculateScrollVal(int numberWeapon)
    {
        // Maps an index onto 0..1 for a scrollbar; with 11 weapons, ID 5 gives 5 / 10 = 0.5, the
        // first gives 0 and the last gives 1.
        return numberWeapon / (float)(WeaponsAsset.Collection.Length - 1);
    }
}
