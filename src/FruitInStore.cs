/*
 * One side of the weapon store, left or right by isRight: one model of Fruits is shown, and Change
 * updates the price, owned and selected marks for it and reports the index to StoreManager. Use
 * equips an owned weapon or tries to buy an unowned one. The same index selects from Fruits and
 * WeaponsAsset.Collection, so both follow WeaponType order.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class FruitInStore
{

	public bool isRight;
    public Text NameFruit;
	public Text InfoFruit;

	public Label_UI _fr_Label;

	public Text _fr_info;
	
	public GameObject[] Fruits;

	public Image _fr_moneyImage;
	public Image _fr_selectImage;

	private int currentFruit;
	private bool HaveSkin;
	private bool UseSkin;

	public Color SelectColor;

	public void OnEnable()
    {
		// Hides the previously shown model before returning to this side's equipped weapon.
		Fruits[currentFruit].SetActive(false);
        currentFruit = (int)(isRight ? UniversalData.RightWeapon : UniversalData.LeftWeapon);
		Fruits[ currentFruit ].SetActive(true);
        Change();
    }

	public void Change()
	{
		// Owned: the frame shows in SelectColor if equipped, white if not; not owned: frame
		// hidden, price shown.
		if ( UniversalData.HaveWeapon(currentFruit) )
		{
			HaveSkin = true;
			_fr_moneyImage.enabled = false;
			_fr_info.text = string.Empty;
            
			int indexWeapon = (int)(isRight ? UniversalData.RightWeapon : UniversalData.LeftWeapon);
			if ( indexWeapon == currentFruit )
			{
				_fr_selectImage.gameObject.SetActive(true);
				_fr_selectImage.color = SelectColor;

				UseSkin = true;
            }
			else
			{
				_fr_selectImage.gameObject.SetActive(true);
				_fr_selectImage.color = Color.white;
                
				UseSkin = false;
			}
		}
		else
		{
			HaveSkin = false;
			_fr_selectImage.gameObject.SetActive(false);
			_fr_info.text = WeaponsAsset.Collection[ currentFruit ].price.ToString();
			_fr_moneyImage.enabled = true;
		}
        StoreManager.SetData(currentFruit, isRight);
    }



	public void UpdateDescription()
	{
        StoreManager.SetData(currentFruit, isRight);
		NameFruit.text = Universal.Translate(WeaponsAsset.Collection[currentFruit].Lable);
		InfoFruit.text = Universal.Translate(WeaponsAsset.Collection[currentFruit].Description);
	}

    /// <summary>
    /// Wraps around: past the last model goes back to 0, and PrevItem goes from 0 to the last.
    /// </summary>
    public void NextItem()
    {
		Fruits[currentFruit].SetActive(false);
        currentFruit++;
        if (currentFruit >= Fruits.Length)
        {
			currentFruit = 0;
        }

		Fruits[currentFruit].SetActive(true);

        Change();
    }

    public void PrevItem()
    {
		Fruits[currentFruit].SetActive(false);
        currentFruit--;
        if (currentFruit < 0)
        {
			currentFruit = Fruits.Length - 1;
        }

		Fruits[currentFruit].SetActive(true);

        Change();
    }
    

    public void Use()
    {
        
		// Owned and equipped does nothing; an unowned weapon is bought only with a non-negative
		// price and a successful BuyWeapon, otherwise the fail feedback plays.
		if ( HaveSkin )
		{
			if ( !UseSkin )
			{
                if(isRight)
                    UniversalData.RightWeapon = (WeaponType)currentFruit;
                else
    				UniversalData.LeftWeapon = (WeaponType)currentFruit;
                
                StoreManager.ReChange(isRight);
            }
		}
		else if ( WeaponsAsset.Collection[ currentFruit ].price >= 0 && UniversalData.BuyWeapon(currentFruit) )
		{
			_fr_Label.Success_Click();

            if(isRight)
                UniversalData.RightWeapon = (WeaponType)currentFruit;
            else
                UniversalData.LeftWeapon = (WeaponType)currentFruit;
            
			StoreManager.UpdateTotalText();
            StoreManager.ReChange(isRight);
		}
		else
		{
			_fr_Label.Fail_Click();
		}

    }

}
