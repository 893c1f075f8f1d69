/*
 * Runs a paid loot-box opening. Each generate method asks UniversalData to charge a fixed price;
 * if the charge succeeds it spawns a prize model under Subject and fires the "OpenBox" animator
 * trigger, and if it fails it plays the money label's fail feedback instead. The shown balance is
 * refreshed when the object is enabled and when FireWork_Fire runs, and DestroyCurent removes the
 * last spawned prize.
 */
using UnityEngine;
using UnityEngine.UI;

using CompleteProject;

[System.Serializable]
public class MoneyPack
{
    public GameObject model;
    public int addMoney;
}

public class LootBox : MonoBehaviour
{
    public Animator ani;
    public Transform Subject;
    public ParticleSystem FireWork;
    public Label_UI labelMoney;
    public Text myMoney;

    /// <summary>
    /// Holds only the most recent prize; each new spawn overwrites this reference.
    /// </summary>
    private GameObject curentObj;

    [Header("Weapon")]
    public Vector3 RotateAvatar;
    public Text AvatarPriceInfo;
    public int AvatarPrice = 25;

    [Header("Money")]
    public Text MoneyPriceInfo;
    public MoneyPack[] moneyPack;
    public int MoneyPrice = 75;

    public void FireWork_Fire()
    {
        FireWork.Play();
        UpdateMoney();
    }

    public void DestroyCurent()
    {
        GameObject.Destroy(curentObj);
    }

    public void GenerateAvatar()
    {
        // The weapon index is drawn before the purchase and handed to BuyRandomWeapons together
        // with the price; 2 is the lowest index that can be drawn.
        int _num = WeaponsAsset.Range(2, WeaponsAsset.Collection.Length);
        if (UniversalData.BuyRandomWeapons(AvatarPrice, _num))
        {
            INC_CurrentObj(WeaponsAsset.Collection[_num].Model, RotateAvatar);
            ani.SetTrigger("OpenBox");
        } else
        {
            labelMoney.Fail_Click();
        }
    }

    public void GenerateMoney()
    {
        int _num = Random.Range(0, moneyPack.Length - 1);
        if (UniversalData.MoneyPackBuy(MoneyPrice))
        {
            INC_CurrentObj(moneyPack[_num].model, Vector3.zero);
            // The pack's amount is added only after MoneyPackBuy has reported a successful charge.
            UniversalData.AddMoney(moneyPack[_num].addMoney);
            ani.SetTrigger("OpenBox");
        }
        else
        {
            labelMoney.Fail_Click();
        }
    }

    private void INC_CurrentObj(GameObject obj, Vector3 currentRotate)
    {
        // After parenting, the local transform is reset so the prize sits at Subject's origin with
        // unit scale and the given rotation; money packs use zero rotation.
        curentObj = GameObject.Instantiate(obj);
        curentObj.transform.parent = Subject;
        curentObj.transform.localPosition = Vector3.zero;
        curentObj.transform.localScale = Vector3.one;
        curentObj.transform.localRotation = Quaternion.Euler(currentRotate);
    }

    private void OnEnable()
    {
        UpdateMoney();
    }

    private void Start()
    {
        // The prices are written once at Start, so changing them later does not update these
        // texts.
        AvatarPriceInfo.text = AvatarPrice.ToString();
        MoneyPriceInfo.text = MoneyPrice.ToString();
    }

    private void UpdateMoney()
    {
        myMoney.text = UniversalData.TotalMoney.ToString();
    }
}
