/*
 * Connects Unity Purchasing to the game's gem shop and currency. It registers eight consumable gem
 * products, shows the localized prices and pack amounts, and starts purchases only for a signed-in
 * Google Play Games user. When the store reports a purchase, it credits globalControll.diamonds.
 * The store controller and extension provider are static, so the first instance initializes
 * purchasing and later instances reuse it. OnInitialized caches the Product references, and Update
 * fills any that are still missing, refreshes the labels every frame and finds GlobalControll,
 * Message and InitGooglePlay by tag. A purchase runs BuyConsumable, then BuyProductID, then
 * InitiatePurchase, and the store answers asynchronously through ProcessPurchase or
 * OnPurchaseFailed.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using GooglePlayGames;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

namespace CompleteProject
{
    /// <summary>
    /// Acts as the IStoreListener passed to UnityPurchasing.Initialize, so the store calls back
    /// into this instance for both initialization and purchase results.
    /// </summary>
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// If not set in the inspector, it is found by the "GlobalControll" tag in Start or Update.
        /// ProcessPurchase credits gems to its diamonds field and credits nothing while it is null.
        /// </summary>
        public GlobalControll globalControll;

        /// <summary>
        /// Both clips play together at the main camera's position after ProcessPurchase handles a
        /// purchase while globalControll is present.
        /// </summary>
        public AudioClip gemsClip, goldClip;

        /// <summary>
        /// Base gem counts for packs one to four. ProcessPurchase doubles them for the first
        /// standard purchase and reuses them, in the same order, for the four promo products.
        /// </summary>
        public int gems_1_amount, gems_2_amount, gems_3_amount, gems_4_amount;

        /// <summary>
        /// Price labels, filled from each Product's localized price string. They must be assigned,
        /// because Update writes to them every frame once the matching product is known.
        /// </summary>
        public Text product_1_text, product_2_text, product_3_text, product_4_text;
        /// <summary>
        /// Shows gems_N_amount for the matching pack, rewritten every frame alongside the price.
        /// </summary>
        public Text product_1_amount_text, product_2_amount_text, product_3_amount_text, product_4_amount_text;
        /// <summary>
        /// Only packs two to four have a bonus label; its percentage is computed in Update from the
        /// pack's amount.
        /// </summary>
        public Text product_2_off_text, product_3_off_text, product_4_off_text;

        /// <summary>
        /// Found by the "InitGooglePlay" tag in Update. BuyConsumable does nothing until this,
        /// message and globalControll are all non-null.
        /// </summary>
        private InitGooglePlay initGooglePlay;

        /// <summary>
        /// Either assigned in the inspector or found by the "Message" tag in Update. BuyConsumable
        /// uses it to tell an unsigned user to sign in.
        /// </summary>
        public Message message;
        /// <summary>
        /// Set from the controller's product list in OnInitialized, or in Update if still null. A
        /// field stays null when WithID finds no product for that ID.
        /// </summary>
        public Product gems_1, gems_2, gems_3, gems_4;
        /// <summary>
        /// Looked up from the controller in OnInitialized; none of them is read for display here.
        /// </summary>
        public Product promoGems_1, promoGems_2, promoGems_3, promoGems_4;

        /// <summary>
        /// Looked up only once, in Start, by the "Language" tag. It supplies localized message text
        /// by numeric index in BuyConsumable and ProcessPurchase.
        /// </summary>
        private SelectLanguage languageManager;

        /// <summary>
        /// Static, so it is shared by all instances across scene loads. A later Purchaser's Start
        /// therefore skips initialization once an earlier one has succeeded.
        /// </summary>
        private static IStoreController m_StoreController; // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        /// <summary>
        /// Purchasing starts only while the static controller is still null, so a failed earlier
        /// attempt is retried whenever a new instance starts.
        /// </summary>
        void Start()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }

            // The tag lookup only runs while the field is unset, and the second
            // FindGameObjectWithTag call repeats the search to fetch the component.
            if (!languageManager && GameObject.FindGameObjectWithTag("Language"))
            {
                languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
            }

            if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }

        /// <summary>
        /// Returns at once if both static references are already set. Otherwise it registers every
        /// product ID and hands itself to UnityPurchasing as the listener.
        /// </summary>
        public void InitializePurchasing()
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            builder.AddProduct("com.pelrevo.monsterhunterknight.100gems", ProductType.Consumable);
            // The four standard packs, which correspond in order to gems_1..gems_4 and
            // gems_1_amount..gems_4_amount. These ID strings must match the ones used in Update,
            // OnInitialized and ProcessPurchase.
            builder.AddProduct("com.pelrevo.monsterhunterknight.200gems", ProductType.Consumable);
            builder.AddProduct("com.pelrevo.monsterhunterknight.500gems", ProductType.Consumable);
            builder.AddProduct("com.pelrevo.monsterhunterknight.1000gems", ProductType.Consumable);

            // The promo IDs are matched by position, not by the number in the ID: the first promo
            // credits gems_1_amount, the second gems_2_amount, and so on.
            builder.AddProduct("com.pelrevo.monsterhunterknight.100promogems", ProductType.Consumable);
            builder.AddProduct("com.pelrevo.monsterhunterknight.600promogems", ProductType.Consumable);
            builder.AddProduct("com.pelrevo.monsterhunterknight.1500promogems", ProductType.Consumable);
            builder.AddProduct("com.pelrevo.monsterhunterknight.4000promogems", ProductType.Consumable);

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Polls every frame, because the tagged objects and the store may become available at
        /// different times. Each lookup stops once its field is set.
        /// </summary>
        void Update()
        {
            if (!initGooglePlay && GameObject.FindGameObjectWithTag("InitGooglePlay"))
            {
                initGooglePlay = GameObject.FindGameObjectWithTag("InitGooglePlay").GetComponent<InitGooglePlay>();
            }

            if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }

            if (!message && GameObject.FindGameObjectWithTag("Message"))
            {
                message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
            }

            // Once a product is cached, its labels are refreshed every frame. Until then, this
            // retries WithID whenever a controller exists, which covers an instance that started
            // after another already initialized purchasing.
            if (gems_1 != null)
            {
                product_1_amount_text.text = gems_1_amount.ToString();
                // localizedPriceString comes from the store's metadata, so the label shows the
                // store's own currency formatting.
                product_1_text.text = gems_1.metadata.localizedPriceString.ToString();
            }
            else if (m_StoreController != null)
            {
                gems_1 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.100gems");
            }

            if (gems_2 != null)
            {
                product_2_amount_text.text = gems_2_amount.ToString();
                product_2_text.text = gems_2.metadata.localizedPriceString.ToString();
                // The bonus label is 0.2 times the amount minus 100. For example, with
                // gems_2_amount = 600, 0.2 × 600 − 100 = 20, shown as "+20.0%" by the F1 format.
                product_2_off_text.text = "+" + ((0.2f * gems_2_amount) - 100f).ToString("F1") + "%";
            }
            else if (m_StoreController != null)
            {
                gems_2 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.200gems");
            }

            if (gems_3 != null)
            {
                product_3_amount_text.text = gems_3_amount.ToString();
                product_3_text.text = gems_3.metadata.localizedPriceString.ToString();
                // Same pattern with factor 0.1: gems_3_amount = 1500 gives 150 − 100 = 50, shown
                // as "+50.0%". An amount below 1000 yields a negative number after the "+".
                product_3_off_text.text = "+" + ((0.1f * gems_3_amount) - 100f).ToString("F1") + "%";
            }
            else if (m_StoreController != null)
            {
                gems_3 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.500gems");
            }

            if (gems_4 != null)
            {
                product_4_amount_text.text = gems_4_amount.ToString();
                product_4_text.text = gems_4.metadata.localizedPriceString.ToString();
                // Factor 0.05: gems_4_amount = 4000 gives 200 − 100 = 100, shown as "+100.0%".
                product_4_off_text.text = "+" + ((0.05f * gems_4_amount) - 100f).ToString("F1") + "%";
            }
            else if (m_StoreController != null)
            {
                gems_4 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.1000gems");
            }

            if (promoGems_1 != null && m_StoreController != null)
            {
                promoGems_1 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.100promogems");
            }

            if (promoGems_2 != null && m_StoreController != null)
            {
                promoGems_2 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.600promogems");
            }

            if (promoGems_3 != null && m_StoreController != null)
            {
                promoGems_3 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.1500promogems");
            }

            if (promoGems_4 != null && m_StoreController != null)
            {
                promoGems_4 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.4000promogems");
            }
        }

        /// <summary>
        /// Requires both static references, which OnInitialized sets together.
        /// </summary>
        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// Called with a product ID string. It proceeds only when message, globalControll and
        /// initGooglePlay have all been found, and returns silently otherwise.
        /// </summary>
        public void BuyConsumable(string product)
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            if (message != null && globalControll != null && initGooglePlay != null)
            {
                // Purchases need an authenticated Play Games user. Otherwise the text at index 531
                // is shown, which requires languageManager to have been found in Start.
                if (PlayGamesPlatform.Instance.localUser.authenticated)
                {
                    BuyProductID(product);
                }
                else if (message != null)
                {
                    message.setMessage(languageManager.GetText(531), false, false);
                }
            }
        }

        public void SignInCallback(bool success)
        {
        }

        /// <summary>
        /// Ignores the request without feedback when purchasing isn't initialized, the ID is
        /// unknown to the store, or the product isn't available to purchase.
        /// </summary>
        void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
            }
        }

        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... stop restoring.
                return;
            }
        }

        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;

            // Caches all eight products as soon as the controller arrives, so Update's fallback
            // lookups are only needed when the controller came from an earlier instance.
            gems_1 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.100gems");
            gems_2 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.200gems");
            gems_3 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.500gems");
            gems_4 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.1000gems");

            promoGems_1 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.100promogems");
            promoGems_2 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.600promogems");
            promoGems_3 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.1500promogems");
            promoGems_4 = m_StoreController.products.WithID("com.pelrevo.monsterhunterknight.4000promogems");
        }


        /// <summary>
        /// Only logs the reason. The static references stay null, so BuyProductID ignores requests
        /// and the next Purchaser to start tries to initialize again.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// Chooses a branch by ordinal comparison of the purchased product's ID. Standard packs get
        /// a doubled first purchase, and promo packs always credit the base amount of the pack at
        /// the same position. An ID that matches no branch still plays the sounds when
        /// globalControll is present.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // Credits, messages and sounds all depend on globalControll having been found by tag.
            if (globalControll)
            {
                // A consumable product has been purchased by this user.
                if (String.Equals(args.purchasedProduct.definition.id, "com.pelrevo.monsterhunterknight.100gems", StringComparison.Ordinal))
                {
                    // A marker file in persistentDataPath decides the first-purchase bonus, and it
                    // is shared by all four standard packs. With gems_1_amount = 100, the first
                    // standard purchase adds 200 and creates the marker, and every later one adds
                    // 100.
                    if (!System.IO.File.Exists(Application.persistentDataPath + "/firstPurchase"))
                    {
                        // The Message object is found by tag each time instead of using the
                        // message field. The text joins localized index 333, the base amount and
                        // index 334.
                        if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                        {
                            GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(333) + " " + gems_1_amount + " " + languageManager.GetText(334), false, false);
                        }

                        // Twice the base amount is credited, while the message shows the base
                        // amount.
                        globalControll.diamonds += gems_1_amount * 2;

                        // The marker is created only after crediting, so from now on every
                        // standard pack takes the else branch. Removing the file from
                        // persistentDataPath brings the doubling back.
                        System.IO.File.Create(Application.persistentDataPath + "/firstPurchase");
                    }
                    else
                    {
                        // Repeat purchases use localized index 335 instead of 334 and credit the
                        // plain base amount.
                        if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                        {
                            GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(333) + " " + gems_1_amount + " " + languageManager.GetText(335), false, false);
                        }

                        globalControll.diamonds += gems_1_amount;
                    }
                }

                // A consumable product has been purchased by this user.
                else if (String.Equals(args.purchasedProduct.definition.id, "com.pelrevo.monsterhunterknight.200gems", StringComparison.Ordinal))
                {
                    // Same first-purchase check as the first pack, using gems_2_amount.
                    if (!System.IO.File.Exists(Application.persistentDataPath + "/firstPurchase"))
                    {
                        if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                        {
                            GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(333) + " " + gems_2_amount + " " + languageManager.GetText(334), false, false);
                        }

                        globalControll.diamonds += gems_2_amount * 2;

                        System.IO.File.Create(Application.persistentDataPath + "/firstPurchase");
                    }
                    else
                    {
                        if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                        {
                            GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(333) + " " + gems_2_amount + " " + languageManager.GetText(335), false, false);
                        }

                        globalControll.diamonds += gems_2_amount;
                    }
                }

                // A consumable product has been purchased by this user.
                else if (String.Equals(args.purchasedProduct.definition.id, "com.pelrevo.monsterhunterknight.500gems", StringComparison.Ordinal))
                {
                    // Same first-purchase check, using gems_3_amount.
                    if (!System.IO.File.Exists(Application.persistentDataPath + "/firstPurchase"))
                    {
                        if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                        {
                            GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(333) + " " + gems_3_amount + " " + languageManager.GetText(334), false, false);
                        }

                        globalControll.diamonds += gems_3_amount * 2;

                        System.IO.File.Create(Application.persistentDataPath + "/firstPurchase");
                    }
                    else
                    {
                        if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                        {
                            GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(333) + " " + gems_3_amount + " " + languageManager.GetText(335), false, false);
                        }

                        globalControll.diamonds += gems_3_amount;
                    }
                }

                // A consumable product has been purchased by this user.
                else if (String.Equals(args.purchasedProduct.definition.id, "com.pelrevo.monsterhunterknight.1000gems", StringComparison.Ordinal))
                {
                    // Same first-purchase check, using gems_4_amount.
                    if (!System.IO.File.Exists(Application.persistentDataPath + "/firstPurchase"))
                    {
                        if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                        {
                            GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(333) + " " + gems_4_amount + " " + languageManager.GetText(334), false, false);
                        }

                        globalControll.diamonds += gems_4_amount * 2;

                        System.IO.File.Create(Application.persistentDataPath + "/firstPurchase");
                    }
                    else
                    {
                        if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                        {
                            GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(333) + " " + gems_4_amount + " " + languageManager.GetText(335), false, false);
                        }

                        globalControll.diamonds += gems_4_amount;
                    }
                }


                else if (String.Equals(args.purchasedProduct.definition.id, "com.pelrevo.monsterhunterknight.100promogems", StringComparison.Ordinal))
                {
                    // Promo branches neither read nor create the marker file. Their message uses
                    // localized indices 548 and 550 around the base amount.
                    if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                    {
                        GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(548) + " " + gems_1_amount + " " + languageManager.GetText(550), false, false);
                    }

                    // Credits the first pack's base amount, so changing gems_1_amount changes both
                    // this promo and the first standard pack.
                    globalControll.diamonds += gems_1_amount;
                }

                // A consumable product has been purchased by this user.
                else if (String.Equals(args.purchasedProduct.definition.id, "com.pelrevo.monsterhunterknight.600promogems", StringComparison.Ordinal))
                {
                    if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                    {
                        GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(548) + " " + gems_2_amount + " " + languageManager.GetText(550), false, false);
                    }

                    // Uses gems_2_amount, matching the promo's position in the registration order.
                    globalControll.diamonds += gems_2_amount;
                }

                // A consumable product has been purchased by this user.
                else if (String.Equals(args.purchasedProduct.definition.id, "com.pelrevo.monsterhunterknight.1500promogems", StringComparison.Ordinal))
                {
                    if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                    {
                        GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(548) + " " + gems_3_amount + " " + languageManager.GetText(550), false, false);
                    }

                    // Uses gems_3_amount, the third promo's positional counterpart.
                    globalControll.diamonds += gems_3_amount;
                }

                // A consumable product has been purchased by this user.
                else if (String.Equals(args.purchasedProduct.definition.id, "com.pelrevo.monsterhunterknight.4000promogems", StringComparison.Ordinal))
                {
                    if (GameObject.FindGameObjectWithTag("Message").GetComponent<Message>())
                    {
                        GameObject.FindGameObjectWithTag("Message").GetComponent<Message>().setMessage(languageManager.GetText(548) + " " + gems_4_amount + " " + languageManager.GetText(550), false, false);
                    }

                    // Uses gems_4_amount, the fourth promo's positional counterpart.
                    globalControll.diamonds += gems_4_amount;
                }

                // Both clips play at the main camera's position, so a camera tagged MainCamera
                // must exist when the purchase arrives.
                AudioSource.PlayClipAtPoint(gemsClip, Camera.main.transform.position, 1);
                AudioSource.PlayClipAtPoint(goldClip, Camera.main.transform.position, 1);

            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }


        /// <summary>
        /// Has an empty body, so a failed attempt shows nothing to the user and changes no state.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
        }
    }
}
