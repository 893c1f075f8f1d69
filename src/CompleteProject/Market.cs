/*
 * Shows the three in-app purchase offers and reports how each purchase ended. Start subscribes to
 * UniversalSocial's list-loaded and purchase-complete events. The label strings live in static
 * fields, so once one instance has built them, a later instance fills the labels at once instead
 * of asking for the list again. IAP_Loaded builds one string per product index 0–2, and FillPrice
 * hides the loader and copies those strings onto the labels; a language change reruns the same
 * path so the text is translated again. BuyComplate credits money on success, sets the message and
 * icon color, and raises Show so Update fades the message panel in.
 */
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;

namespace CompleteProject
{
    public class Market : MonoBehaviour
    {
        [Header("Messager")]
        public string ErrorStr = "Error. Code: ";
        public string CancelStr = "You canceled your purchase";
        public string SuccesStr = "Purchase complete!";

        public GameObject Loader;
        public Label_UI Title;
        public Color greenCol;
        public Color redCol;

        public Image ICON;
        public CanvasGroup cgMessager;
        public Text Message;
        /// <summary>
        /// Target for the fade in Update: true fades the message panel toward opacity 1, false
        /// toward 0.
        /// </summary>
        bool Show = false;

        public Text product_0_level;
        public Text product_1_level;
        public Text product_2_level;

        /// <summary>
        /// Static, so the built strings outlive this component being destroyed and re-created;
        /// Start checks full_product_0 to decide whether the list must be loaded again.
        /// </summary>
        private static string full_product_0;
        private static string full_product_1;
        private static string full_product_2;

        void Awake()
        {
            LanguageManager.Instance.OnChangeLanguage += UpdateText;
        }

        void Start()
        {
            UniversalSocial.Loaded_IAP += new UniversalSocial.IAPDelegate(IAP_Loaded);
            UniversalSocial.ComplateBuy += new UniversalSocial.IAP_PayDelegate(BuyComplate);
            // Null or empty means no strings have been built in this run yet, so the list is
            // requested and FillPrice runs later from IAP_Loaded.
            if (full_product_0 == null || full_product_0 == string.Empty)
            {
                UniversalSocial.StartLoad_IAP_List();
            }
            else
            {
                FillPrice();
            }
        }

        void OnEnable()
        {
            // Each time the market opens, the message panel starts fully hidden, with no fade-out.
            cgMessager.alpha = 0;
            Show = false;
            UniversalAnalytics.MarketVisit();
        }

        void OnDestroy()
        {
            UniversalSocial.Loaded_IAP -= new UniversalSocial.IAPDelegate(IAP_Loaded);
            UniversalSocial.ComplateBuy -= new UniversalSocial.IAP_PayDelegate(BuyComplate);
            LanguageManager.Instance.OnChangeLanguage -= UpdateText;
        }

        void UpdateText(LanguageManager LM)
        {
            // Passing true reruns the whole build, so the Translate calls pick up the newly loaded
            // language.
            IAP_Loaded(true);
        }

        void Update()
        {
            // Eases alpha toward its target with t = deltaTime * 2; at 60 fps each frame closes
            // about 3.3% of the remaining gap, so the value approaches the target without reaching
            // it exactly.
            cgMessager.alpha = Mathf.Lerp(cgMessager.alpha, Show ? 1 : 0, Time.deltaTime * 2f);
        }

        public void IAP_Loaded(bool succes)
        {
            // On failure the labels and the loader are left as they were.
            if (!succes) return;

            ProductCompact pc = UniversalSocial.GetProduct(0);
            full_product_0 = getFill(pc);
            pc = UniversalSocial.GetProduct(1);
            full_product_1 = getFill(pc);
            pc = UniversalSocial.GetProduct(2);
            full_product_2 = getFill(pc);
            FillPrice();
        }

        string getFill(ProductCompact pc)
        {
            // The result is the translated "BuyM" text, the points amount, the translated "ForM"
            // text, a space, then the price.
            return Universal.Translate("BuyM") + pc.addPoints.ToString() + Universal.Translate("ForM") + " " + pc.fPrice.ToString();
        }

        public void FillPrice()
        {
            Loader.SetActive(false);
            product_0_level.text = full_product_0;
            product_1_level.text = full_product_1;
            product_2_level.text = full_product_2;
        }

        public void BuyComplate(bool succes, int money, int errorCode)
        {
            if (succes)
            {
                Title.Success_Click();
                UniversalData.AddMoney(money);
                UserAccaunt.fillLable();
                StoreManager.UpdateTotalText();
                ICON.color = greenCol;
                Message.text = Universal.Translate(SuccesStr);
            }
            else
            {
                ICON.color = redCol;
                // Error code 1 is treated as the user cancelling; any other failure shows the
                // error text followed by the numeric code.
                if(errorCode == 1)
                {
                    Message.text = Universal.Translate(CancelStr);
                } else
                {
                    Message.text = Universal.Translate(ErrorStr) + errorCode.ToString();
                }
                Title.Fail_Click();
            }
            // Both outcomes fade the message in.
            Show = true;
        }

        public void Buy_Product(int index)
        {
            // Starts fading out any earlier message before the new purchase begins.
            Show = false;
            UniversalSocial.StartBuyProduct(index);
        }

        public void Exit()
        {
            Show = false;
            // Unlike Buy_Product, Exit also zeroes alpha so the panel disappears at once rather
            // than fading.
            cgMessager.alpha = 0;
        }
    }
}
