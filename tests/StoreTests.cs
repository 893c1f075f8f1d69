/*
 * Drives the weapon store and the loot box by invoking the buttons' events directly, after Open
 * shows the panel on a fresh menu. UniversalData.AddMoney supplies funds, and the tests read the
 * labels and the chosen weapon back.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The weapon store and the loot box, through the Menu scene's buttons.</summary>
    public class StoreTests : World
    {
        [Fact]
        public void TheStoreDescribesTheHandBeingChosenAndBuysTheFruitForIt()
        {
            Open(Menu(), "Store");
            StoreManager store = GameObject.FindObjectOfType<StoreManager>();
            UnityEngine.UI.Text name = store.RightCollection.NameFruit;
            Assert.Equal("Apple", name.text);
            // Over two seconds the damage line fills to about 0.5 for Apple and to at least 0.99
            // for Pineapple.
            Run(2);
            Assert.InRange(store.DamageLine.fillAmount, 0.49f, 0.51f);

            Find<WP_Item>("LeftChooser").ClickLeft.Invoke();
            Assert.Equal("Pineapple", name.text);
            Assert.Equal("90", store.LeftCollection._fr_info.text);
            Run(2);
            Assert.InRange(store.DamageLine.fillAmount, 0.99f, 1f);

            // With the label at 90 the first buy leaves weapon 0; after adding 85 it switches the
            // left hand to weapon 4 and leaves 0, so the starting funds were 5.
            Find<ButtonVR>("UseLeft").ClickEvents.Invoke();
            Assert.Equal((WeaponType)0, UniversalData.LeftWeapon);
            UniversalData.AddMoney(85);
            Find<ButtonVR>("UseLeft").ClickEvents.Invoke();
            Assert.Equal((WeaponType)4, UniversalData.LeftWeapon);
            Assert.Equal("0", store.FullScore.text);
            Assert.Equal(store.LeftCollection.SelectColor, store.LeftCollection._fr_selectImage.color);
        }

        [Fact]
        public void TheLootBoxShowsOnlyTheLastPrizeAndBackClearsIt()
        {
            Block_UI_object panel = Open(Menu(), "Loot");
            LootBox loot = GameObject.FindObjectOfType<LootBox>();
            UniversalData.AddMoney(95);
            // After BuyCoins the money label matches TotalMoney, and BuyWeapon leaves exactly one
            // prize under Subject, a bullet clone.
            Find<ButtonVR>("BuyCoins").ClickEvents.Invoke();
            Run(0.1f);
            Assert.Equal(UniversalData.TotalMoney.ToString(), loot.myMoney.text);
            Find<ButtonVR>("BuyWeapon").ClickEvents.Invoke();
            Run(0.1f);
            Assert.Equal(1, loot.Subject.childCount);
            Assert.EndsWith("Bullet(Clone)", loot.Subject.GetChild(0).name);

            // Back clears the prize within the next frame.
            panel.transform.Find("Back").GetComponent<ButtonVR>().ClickEvents.Invoke();
            StandIn.Frame();
            Assert.Equal(0, loot.Subject.childCount);
        }
    }
}
