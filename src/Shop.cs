/*
 * Runs the shop screen. On start it fills three horizontally scrolling card strips from built-in
 * tables and shows one strip per selected tab: coin-priced game actions, coin offers that are
 * either free social or ad actions or real-money store products, and coin-priced crystal bundles.
 * Taps are polled in Update, turned into UI raycasts and routed through ShopItem and TabItem to
 * the click handlers here. Those handlers check the CurrencyManager balance, spend or award coins,
 * update the counters kept in Utils and float +/- numbers beside the counters. While a login, ad
 * or purchase is pending, fadeImage dims the screen and isInterfaceBlocked keeps touches out until
 * a callback lifts both. Leaving the screen fades to black and loads Utils.previousScene.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Holoville.HOTween;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;
using CompilerGenerated;

/// <summary>
/// Scene controller for the shop; it implements OnTabSelectedCallback through onTabSelected.
/// </summary>
[System.Serializable]
public class Shop : MonoBehaviour, OnTabSelectedCallback
{
    public GameObject backButton;
    /// <summary>
    /// The four HUD buttons share a layout: a Text child shows the count held, and an Image child
    /// replays the click animation after a purchase of that kind.
    /// </summary>
    public GameObject UndoButton;
    public GameObject HintButton;
    public GameObject PowerUpButton;
    public GameObject SkipLevelButton;
    public GameObject Buttons;
    public GameObject moneyContainer;
    public GameObject coinsCountText;
    public Text lifesCountText;
    public GameObject itemTemplate;
    public GameObject coinsItemTemplate;
    public GameObject shopContent;
    public GameObject coinsShopContent;
    public GameObject lifesShopContent;
    public GameObject scrollView;
    public AudioSource buySound;
    public RawImage fadeImage;
    /// <summary>
    /// Dialog for insufficient coins; its BuyDialog submit and cancel callbacks are replaced every
    /// time it is shown.
    /// </summary>
    public GameObject buyDialog;
    public GameObject Content;
    public GameObject shop;
    public GameObject tab1;
    public GameObject tab2;
    public GameObject tab3;
    /// <summary>
    /// Tab whose ActiveImage highlight is currently on, so onTabSelected can switch it off; null
    /// until the first tab is chosen.
    /// </summary>
    private GameObject activeTab;
    /// <summary>
    /// Found in Start from an object named GAv3 and left null when that object is absent; the
    /// Google Analytics calls elsewhere are skipped while it is null.
    /// </summary>
    private GoogleAnalyticsV3 googleAnalytics;
    /// <summary>
    /// Message dialog reused for the stage unlock notices and the previous-stage warning.
    /// </summary>
    public GameObject noContentDialog;
    public Transform lifesTransform;
    public Camera MainCamera;
    /// <summary>
    /// Card art arrays indexed by the image value of the matching table entry; an image value past
    /// the end of its array throws while the strip is built.
    /// </summary>
    public UnityEngine.Sprite[] actionsCardsSprites;
    public UnityEngine.Sprite[] coinsCardsSprites;
    public UnityEngine.Sprite[] etherianCrystalsCardsSprites;
    public UnityEngine.Sprite cardGraySprite;
    public UnityEngine.Sprite startSprite;
    /// <summary>
    /// True while the screen is dimmed or a dialog is open, and processTouch ignores every touch
    /// while it is set. It is cleared by fadeOutScreen, the ad and store callbacks, dialog
    /// callbacks or the back key.
    /// </summary>
    private bool isInterfaceBlocked;
    /// <summary>
    /// Coin-priced action packs for the Tab2 strip. count is added to the matching Utils counter,
    /// image indexes actionsCardsSprites and cost is in coins. Each card is named with its table
    /// index, and onPointerClick looks the entry up by position.
    /// </summary>
    private Hashtable[] shopItems = new[] {
            /*
				Actions
		    */
            new Hash {
                { "type", "UNDO" },
                { "count", 1 },
                { "image", 2 },
                { "cost", 5 },
            },
            new Hash {
                { "type", "UNDO" },
                { "count", 5 },
                { "image", 3 },
                { "cost", 25 },
            },
            new Hash {
                { "type", "UNDO" },
                { "count", 10 },
                { "image", 4 },
                { "cost", 40 },
            },

            new Hash {
                { "type", "HINT" },
                { "count", 1 },
                { "image", 5 },
                { "cost", 5 },
            },
            new Hash {
                { "type", "HINT" },
                { "count", 5 },
                { "image", 6 },
                { "cost", 25 },
            },
            new Hash {
                { "type", "HINT" },
                { "count", 10 },
                { "image", 7 },
                { "cost", 40 },
            },

            new Hash {
                { "type", "POWER UP" },
                { "count", 1 },
                { "image", 8 },
                { "cost", 5 },
            },
            new Hash {
                { "type", "POWER UP" },
                { "count", 5 },
                { "image", 9 },
                { "cost", 25 },
            },
            new Hash {
                { "type", "POWER UP" },
                { "count", 10 },
                { "image", 10 },
                { "cost", 40 },
            },

            new Hash {
                { "type", "SKIP LEVEL" },
                { "count", 1 },
                { "image", 11 },
                { "cost", 5 },
            },
            new Hash {
                { "type", "SKIP LEVEL" },
                { "count", 5 },
                { "image", 12 },
                { "cost", 25 },
            },
            new Hash {
                { "type", "SKIP LEVEL" },
                { "count", 10 },
                { "image", 13 },
                { "cost", 40 },
            }
        };
    /// <summary>
    /// Entries for the Tab1 strip. Entries without cost are free actions handled by type in
    /// onCoinsShopItemClick and show the Start badge instead of a price. Entries with cost show it
    /// as a dollar price, and their id goes to the store purchase. OnSocialItemComplete finds the
    /// social cards by the names 1 and 2, their indexes here, so reordering this table changes
    /// which cards it removes.
    /// </summary>
    private Hashtable[] cointShopItems = new[] {
            new Hash {
                { "type", "WATCH AD" },
                { "image", 0 },
            },
            new Hash {
                { "type", "FACEBOOK" },
                { "image", 1 },
            },
            new Hash {
                { "type", "TWITTER" },
                { "image", 2 },
            },
            new Hash {
                { "type", "A PILE OF COINS" },
                { "image", 3 },
                { "cost", 0.99F },
                { "id","100_coins"}
            },
            new Hash {
                { "type", "A HUGE PILE OF COINS" },
                { "image", 4 },
                { "cost", 1.99F },
                { "id","250_coins"}
            },
            new Hash {
                { "type", "ENORMOUS PILE OF COINS" },
                { "image", 5 },
                { "cost", 4.99F },
                { "id","650_coins"}
            }
        };
    /// <summary>
    /// Crystal bundles for the Tab3 strip: cost is in coins, count is passed to
    /// CurrencyManager.AddLife, and image indexes etherianCrystalsCardsSprites.
    /// </summary>
    private Hashtable[] lifesShopItems = new[] {
            new Hash {
                { "type", "SMALL PORTION OF ETHERIAN CRYSTALS" },
                { "image", 0 },
                { "cost", 20 },
                { "count", 500 }
            },
            new Hash {
                { "type", "A BULK OF ETHERIAN CRYSTALS" },
                { "image", 1 },
                { "cost", 40 },
                {  "count", 1000}
            },
            new Hash {
                { "type", "A HUGE AMOUNT OF ETHERIAN CRYSTALS" },
                { "image", 2 },
                { "cost", 60 },
                {  "count", 1500}
            }
        };
    /// <summary>
    /// Set by the first Escape that starts leaving the scene, so further presses during the fade
    /// are ignored.
    /// </summary>
    private bool backClicked;
    /// <summary>
    /// Screen position where the current touch began; reset to zero when the touch ends or is
    /// cancelled.
    /// </summary>
    private UnityEngine.Vector2 startTouchPosition;
    /// <summary>
    /// Scales the fade image up to 2 so it covers the view and tweens it to opaque black over
    /// ConstantContainer.fadeDuration. The scene in Utils.previousScene is loaded only in the
    /// completion callback, so the load happens behind a fully black screen.
    /// </summary>
    public virtual void backToPreviousScene()
    {
        fadeImage.transform.localScale = new Vector3(2, 2, 2);
        Tweener tweener = HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 1)).Ease(EaseType.EaseOutCubic).OnComplete(delegate
        {
            Application.LoadLevel(Utils.previousScene);
        }
        ));
    }

    /// <summary>
    /// Switches the visible strip. It clears the previous tab's highlight, turns on the new one,
    /// points the ScrollRect at that strip's RectTransform and shows only that strip. An
    /// unrecognized name only clears the old highlight and leaves activeTab unchanged.
    /// </summary>
    public virtual void onTabSelected(string tabName)
    {
        if (activeTab != null) activeTab.transform.Find("Images").Find("ActiveImage").gameObject.SetActive(false);
        switch (tabName)
        {
            case "Tab1":
                tab1.transform.Find("Images").Find("ActiveImage").gameObject.SetActive(true);
                coinsShopContent.SetActive(true);
                ((ScrollRect)scrollView.GetComponent(typeof(ScrollRect))).content = ((RectTransform)coinsShopContent.GetComponent(typeof(RectTransform)));
                coinsShopContent.SetActive(true);
                shopContent.SetActive(false);
                lifesShopContent.SetActive(false);
                activeTab = tab1;
                break;
            case "Tab2":
                tab2.transform.Find("Images").Find("ActiveImage").gameObject.SetActive(true);
                ((ScrollRect)scrollView.GetComponent(typeof(ScrollRect))).content = ((RectTransform)shopContent.GetComponent(typeof(RectTransform)));                               coinsShopContent.SetActive(false);
                coinsShopContent.SetActive(false);
                shopContent.SetActive(true);
                lifesShopContent.SetActive(false);
                activeTab = tab2;
                break;
            case "Tab3":
                tab3.transform.Find("Images").Find("ActiveImage").gameObject.SetActive(true);
                ((ScrollRect)scrollView.GetComponent(typeof(ScrollRect))).content = ((RectTransform)lifesShopContent.GetComponent(typeof(RectTransform)));
                coinsShopContent.SetActive(false);
                shopContent.SetActive(false);
                lifesShopContent.SetActive(true);
                activeTab = tab3;
                break;
        };
    }

    /// <summary>
    /// Entry fade: widens the image to 1.2 on x only, tweens its alpha to 0, and then collapses it
    /// to zero scale so it no longer lies over the cards.
    /// </summary>
    public virtual void fadeFromBlack()
    {
        Vector3 scale = fadeImage.transform.localScale;
        scale.x = 1.2F;
        fadeImage.transform.localScale = scale;
        Tweener tweener = HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.EaseOutCubic).OnComplete(delegate {
                    fadeImage.transform.localScale = new Vector3(0, 0, 0);
                }));
    }

    /// <summary>
    /// Builds the Tab3 cards. The strip is sized at 225 units per entry, so 3 entries give 675.
    /// Cards sit at i*225-225, which is -225, 0 and 225, and each price label shows the bare coin
    /// cost.
    /// </summary>
    private void buildLifesShopItems()
    {
        float contentWidth = lifesShopItems.Length * 225;
        Vector2 contentSize = ((RectTransform)lifesShopContent.GetComponent(typeof(RectTransform))).sizeDelta;
        contentSize.x = contentWidth;
        ((RectTransform)lifesShopContent.GetComponent(typeof(RectTransform))).sizeDelta = contentSize;
        int i = 0;
        for (int index = 0; index < lifesShopItems.Length; index++)
        {
            Hashtable shopItem = lifesShopItems[index];
            string type = RuntimeServices.Coerce(shopItem["type"], typeof(string)) as string;
            int image = System.Convert.ToInt32(shopItem["image"]);
            GameObject item = GameObject.Instantiate(itemTemplate);
            item.name = RuntimeServices.op_Addition(string.Empty, index);
            float cost = System.Convert.ToSingle(shopItem["cost"]);
            ((Text)item.transform.Find("Money").Find("Text").GetComponent(typeof(Text))).text = RuntimeServices.op_Addition(string.Empty, cost);
            ((ShopItem)(item.GetComponent(typeof(ShopItem)))).pointerClickCallback = new PointerClickHandler(onLifesItemClick);
            ((Text)item.transform.Find("Text").GetComponent(typeof(Text))).text = type;
            item.transform.parent = lifesShopContent.transform;
            item.transform.localPosition = new Vector3(i++ * 225 - 225, 0, 0);
            item.transform.localScale = UnityEngine.Vector3.one;
            ((Image)item.transform.Find("Image").GetComponent(typeof(Image))).sprite = etherianCrystalsCardsSprites[image];
        }
    }
    /// <summary>
    /// Builds the Tab1 cards. The strip width is 225 per table entry, so 6 entries give 1350. The
    /// slot counter i advances only for cards that are placed, so a skipped social card moves the
    /// following cards one slot left.
    /// </summary>
    private void buildCoinsShopItems()
    {
        float contentWidth = cointShopItems.Length * 225;
        Vector2 contentSize = ((RectTransform)coinsShopContent.GetComponent(typeof(RectTransform))).sizeDelta;
        contentSize.x = contentWidth;
        ((RectTransform)coinsShopContent.GetComponent(typeof(RectTransform))).sizeDelta = contentSize;
        int i = 0;
        for (int index = 0; index < cointShopItems.Length; index++)
        {
            Hashtable shopItem = cointShopItems[index];
            string type = RuntimeServices.Coerce(shopItem["type"], typeof(string)) as string;
            int image = System.Convert.ToInt32(shopItem["image"]);
            // A social card is left out once Utils records that the post was made. index still
            // advances, so the remaining cards keep their table index as their name.
            if (type == "FACEBOOK" && Utils.isPostedToFacebook())
            {
                continue;
            }
            if (type == "TWITTER" && Utils.isPostedToTwitter())
            {
                continue;
            }
            GameObject item = GameObject.Instantiate(itemTemplate);
            item.name = RuntimeServices.op_Addition(string.Empty, index);
            // Priced entries show the cost behind a dollar sign, so 0.99 becomes "$ 0.99", and the
            // price text is moved 30 units right. Free entries hide the Money group and show Start
            // instead.
            if (shopItem.ContainsKey("cost"))
            {
                float cost = System.Convert.ToSingle(shopItem["cost"]);
                ((Text)item.transform.Find("Money").Find("Text").GetComponent(typeof(Text))).text = RuntimeServices.op_Addition("$ ", cost);
                float priceX = item.transform.Find("Money").Find("Text").transform.localPosition.x + 30;
                Vector3 pricePosition = item.transform.Find("Money").Find("Text").transform.localPosition;
                pricePosition.x = priceX;
                item.transform.Find("Money").Find("Text").transform.localPosition = pricePosition;
            }
            else
            {
                item.transform.Find("Start").gameObject.SetActive(true);
                item.transform.Find("Money").gameObject.SetActive(false);
            }
            ((ShopItem)(item.GetComponent(typeof(ShopItem)))).pointerClickCallback = new PointerClickHandler(onCoinsShopItemClick);
            ((Text)item.transform.Find("Text").GetComponent(typeof(Text))).text = type;
            item.transform.parent = coinsShopContent.transform;
            // Slots are 225 wide and each card sits at its slot's center: the first at 112.5, the
            // second at 337.5.
            item.transform.localPosition = new Vector3(i++ * 225 + 112.5F, 0, 0);
            item.transform.localScale = UnityEngine.Vector3.one;
            ((Image)item.transform.Find("Image").GetComponent(typeof(Image))).sprite = coinsCardsSprites[image];
            // The Money group's Image child is hidden on every coin card, priced or free.
            item.transform.Find("Money").Find("Image").gameObject.SetActive(false);
            if (type == "UNLOCK STAGE 2" || type == "UNLOCK STAGE 3")
            {
                ((Image)item.transform.Find("Background").GetComponent(typeof(Image))).sprite = cardGraySprite;
                item.transform.Find("lock_container").gameObject.SetActive(true);
            }
						
						// Only the ad card replaces its Start badge sprite, using startSprite.
						if(type == "WATCH AD") ((Image)item.transform.Find("Start").GetComponent(typeof(Image))).sprite = startSprite;
        }
    }
    /// <summary>
    /// Builds the Tab2 cards: 12 entries give a 2700-wide strip, with cards at i*225+112.5. The
    /// label puts the count before the type, so 5 and HINT become "5 HINT", and falls back to the
    /// bare type when count is missing or not positive.
    /// </summary>
    private void buildGameShopItems()
    {
        float contentWidth = shopItems.Length * 225;
        Vector2 contentSize = ((RectTransform)shopContent.GetComponent(typeof(RectTransform))).sizeDelta;
        contentSize.x = contentWidth;
        ((RectTransform)shopContent.GetComponent(typeof(RectTransform))).sizeDelta = contentSize;
        int i = 0;
        for (int index = 0; index < shopItems.Length; index++)
        {
            Hashtable shopItem = shopItems[index];
            string type = RuntimeServices.Coerce(shopItem["type"], typeof(string)) as string;
            int count = shopItem.ContainsKey("count") ? (int)RuntimeServices.Coerce(shopItem["count"], typeof(int)) : 0;
            int image = System.Convert.ToInt32(shopItem["image"]);
            int cost = System.Convert.ToInt32(shopItem["cost"]);
            GameObject item = GameObject.Instantiate(itemTemplate);
            string countString = count <= 0 ? type : RuntimeServices.op_Addition(RuntimeServices.op_Addition(count, " "), type);
            item.name = RuntimeServices.op_Addition(string.Empty, index);
            ((Image)item.transform.Find("Image").GetComponent(typeof(Image))).sprite = actionsCardsSprites[image];
            ((Text)item.transform.Find("Text").GetComponent(typeof(Text))).text = countString;
            ((Text)item.transform.Find("Money").Find("Text").GetComponent(typeof(Text))).text = RuntimeServices.op_Addition(string.Empty, cost);
            item.transform.parent = shopContent.transform;
            item.transform.localPosition = new Vector3(i * 225 + 112.5F, 0, 0);
            item.transform.localScale = UnityEngine.Vector3.one;
            ((ShopItem)(item.GetComponent(typeof(ShopItem)))).pointerClickCallback = new PointerClickHandler(onPointerClick);
            i++;
        }
    }

    /// <summary>
    /// Floats a crystal change beside the crystal counter. The colour starts at alpha 0 so
    /// animateText can fade it in.
    /// </summary>
    public virtual void animateLifes(int delta)
    {
        animateText(lifesCountText.gameObject, new Color(1F / 255F, 1, 162F / 255F, 0), delta);
    }


    /// <summary>
    /// Floats a coin change beside the coin counter, again starting from a transparent colour.
    /// </summary>
    public virtual void animateCoins(int delta)
    {
			animateText(coinsCountText, new Color(245F / 255F, 215F / 255F, 135F / 255F, 0), delta);
    }


    /// <summary>
    /// Spawns a temporary bold label showing the signed delta, for example "+50" or "-25", under
    /// relObject's parent; a delta of 0 does nothing. The label is at quarter scale, so its font
    /// size growing from 60 to 160 stays moderate on screen. Gains start 160 units below the
    /// counter and rise 150; losses start 10 below and sink 150.
    /// </summary>
    public virtual void animateText(GameObject relObject, Color color, int delta)
    {
        GameObject newText = null;
        Text text = null;
        if (delta > 0 || delta < 0)
        {
            newText = new GameObject();
            text = ((Text)(newText.AddComponent(typeof(Text))));
            newText.transform.SetParent(relObject.transform.parent, false);
            newText.transform.localScale = new Vector3(1 / 4F, 1 / 4F, 1);
            newText.transform.localPosition = relObject.transform.localPosition;
            text.alignment = TextAnchor.MiddleCenter;
            text.text = delta <= 0 ? RuntimeServices.op_Addition(string.Empty, delta) : RuntimeServices.op_Addition("+", delta);
            text.color = color;
            text.fontStyle = FontStyle.Bold;
            text.verticalOverflow = VerticalWrapMode.Overflow;
            text.horizontalOverflow = HorizontalWrapMode.Overflow;
            text.font = (Font)Resources.Load("fonts/MyriadProRegular", typeof(Font));
            text.fontSize = 60;
            Tweener tweener;
            Vector3 destination = Vector3.zero;
            if (delta > 0)
            {
                float startY = (newText.transform.localPosition.y) - 160;
                Vector3 startPosition = newText.transform.localPosition;
                startPosition.y = startY;
                newText.transform.localPosition = startPosition;
                destination = newText.transform.localPosition;
                destination.y += 150F;
            }
            else if (delta < 0)
            {
                float startY = (newText.transform.localPosition.y) - 10;
                Vector3 startPosition = newText.transform.localPosition;
                startPosition.y = startY;
                newText.transform.localPosition = startPosition;
                destination = newText.transform.localPosition;
                destination.y -= 150F;
            }
            // The move lasts 1.5 s, and its completion destroys the label, so each call cleans up
            // its own object.
            tweener = HOTween.To(newText.transform, 1.5F, new TweenParms().Prop("localPosition", destination).Ease(EaseType.Linear).OnComplete(delegate
            {
                Destroy(newText);
            }));
            Color opaqueColor = new Color(color.r, color.g, color.b, 1);
            // The text turns opaque in 0.4 s, then after a 0.7 s delay fades back to the
            // transparent passed colour, ending at 1.1 s, before the move ends.
            Tweener fadeInTween = HOTween.To(text, 0.4F, new TweenParms().Prop("color", opaqueColor).Ease(EaseType.EaseInCubic));
            Tweener fadeOutTween = HOTween.To(text, 0.4F, new TweenParms().Prop("color", color).Ease(EaseType.EaseInCubic).Delay(0.7F));
            Tweener growTween = HOTween.To(text, 0.4F, new TweenParms().Prop("fontSize", 160).Ease(EaseType.EaseInCubic));
        }
    }

    /// <summary>
    /// Dims the screen to half-black while a login, ad or purchase is pending, and blocks touches
    /// until a matching callback or fadeOutScreen runs.
    /// </summary>
    private void fadeScreen()
    {
        isInterfaceBlocked = true;
        fadeImage.transform.localScale = UnityEngine.Vector3.one * 1.2F;
        HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 0.5F)).Ease(EaseType.EaseInCubic));
    }

    /// <summary>
    /// Undoes fadeScreen. Touches are accepted again at once, while the image fades to transparent
    /// and only then collapses to zero scale.
    /// </summary>
    private void fadeOutScreen()
    {
        isInterfaceBlocked = false;
        HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.EaseInCubic).OnComplete(delegate
    {
        fadeImage.transform.localScale = UnityEngine.Vector2.zero;
    }));
    }
    /// <summary>
    /// Buys a crystal bundle with coins when the balance covers cost. It adds count crystals,
    /// spends cost, floats both changes, refreshes the crystal label and plays the card's Anim
    /// state; the small portion gives 500 crystals for 20 coins. The three cases run the same
    /// steps, so an entry whose type matches none of them passes the check but changes nothing
    /// except the coin label refresh and sound.
    /// </summary>
    private void onLifesItemClick(int pos, GameObject card)
    {
        Hashtable item = lifesShopItems[pos];
        string type = RuntimeServices.Coerce(item["type"], typeof(string)) as string;
        int count = item.ContainsKey("count") ? (int)RuntimeServices.Coerce(item["count"], typeof(int)) : 0;
        int cost = (int)RuntimeServices.Coerce(item["cost"], typeof(int));
        if (CurrencyManager.getInstance().getCurrentCurrency() >= cost)
        {
            switch (type)
            {
                case "SMALL PORTION OF ETHERIAN CRYSTALS":
                    CurrencyManager.getInstance().AddLife(count);
                    CurrencyManager.getInstance().Spend(cost);
                    animateCoins(-cost);
									animateLifes(count);
									setLifesCount(CurrencyManager.getInstance().getLifes());
									((Animator)card.transform.Find("Image").GetComponent(typeof(Animator))).Play("Anim");
                    break;
                case "A BULK OF ETHERIAN CRYSTALS":
                    CurrencyManager.getInstance().AddLife(count);
                    CurrencyManager.getInstance().Spend(cost);
                    animateCoins(-cost);
									animateLifes(count);
									setLifesCount(CurrencyManager.getInstance().getLifes());
									((Animator)card.transform.Find("Image").GetComponent(typeof(Animator))).Play("Anim");
                    break;
                case "A HUGE AMOUNT OF ETHERIAN CRYSTALS":
                    CurrencyManager.getInstance().AddLife(count);
                    CurrencyManager.getInstance().Spend(cost);
                    animateCoins(-cost);
									animateLifes(count);
									setLifesCount(CurrencyManager.getInstance().getLifes());
									((Animator)card.transform.Find("Image").GetComponent(typeof(Animator))).Play("Anim");
                    break;
            }
            setCoinsCount(CurrencyManager.getInstance().getCurrentCurrency());
            if (Utils.isSoundActive()) buySound.Play();
        }
        else
        {
            // Short on coins: touches stay blocked while the dialog is up. Confirming unblocks and
            // switches to the coin tab, Tab1; cancelling only unblocks.
            isInterfaceBlocked = true;
            buyDialog.SetActive(true);
            ((Text)buyDialog.transform.Find("Text").GetComponent(typeof(Text))).text = "Not enought coins.\nDo you want to get more?";
            ((BuyDialog)(buyDialog.GetComponent(typeof(BuyDialog)))).OnDialogSubmitted = new ActionCallable(() =>
            {
                isInterfaceBlocked = false;
                onTabSelected("Tab1");
            }
        );
            ((BuyDialog)(buyDialog.GetComponent(typeof(BuyDialog)))).OnDialogCanceled = new BoolFunc(() => isInterfaceBlocked = false);
        }
    }
	
	
		/// <summary>
		/// Public ad-reward entry: credits 10 coins through CurrencyManager.Award, floats +10,
		/// unblocks touches and fades the dim out the same way fadeOutScreen does.
		/// </summary>
		public virtual void SponsorAward()
		{
				CurrencyManager.getInstance().Award(10);
				animateCoins(10);				
				isInterfaceBlocked = false;
				HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.EaseInCubic).OnComplete(delegate
				{
					fadeImage.transform.localScale = UnityEngine.Vector3.zero;
				}));	
		}


    /// <summary>
    /// Handles a tap on a Tab1 card by its type. Social cards post through Facebook or Twitter,
    /// logging in first when needed. The ad card asks the ad plugin object for a video. Any other
    /// card is bought as a real-money store product by its id. The card's Anim state plays first on
    /// every tap, and the paths that wait for a login, video or purchase dim the screen.
    /// </summary>
    private void onCoinsShopItemClick(int pos, GameObject card)
    {
        Hashtable item = cointShopItems[pos];
        string type = RuntimeServices.Coerce(item["type"], typeof(string)) as string;
        // One link is shared by the Facebook feed post and the Twitter story below.
        string facebookLink = "https://play.google.com/store/apps/details?id=com.example.runeguardian";
        ((Animator)card.transform.Find("Image").GetComponent(typeof(Animator))).Play("Anim");
        if (type == "FACEBOOK")
        {
            // When logged out, the login result handler is installed before Login is called and
            // replaces any handler set earlier. It lifts the dim and, only if the login succeeded,
            // posts the feed; the feed's completion awards coins through OnSocialItemComplete.
            if (Soomla.Profile.SoomlaProfile.IsLoggedIn(Soomla.Profile.Provider.FACEBOOK) == false)
            {
                Soomla.Profile.ProfileEvents.OnLoginFinished = (userProfileJson, autoLogin, payload) =>
    {
        fadeOutScreen();
        if (Soomla.Profile.SoomlaProfile.IsLoggedIn(Soomla.Profile.Provider.FACEBOOK))
        {
            FB.Feed(null, facebookLink, "Rune Guardian", "A beautiful, broken world needs you.", "Come solve puzzles in a world of fascinating locations to help restore the Rune Guardians world.", "http://media.example/apps/RuneGuardian/RuneGuardian_FB_image.jpg", null, string.Empty, string.Empty, string.Empty, null, result => OnSocialItemComplete("facebook"));
            if (googleAnalytics != null)
            {
                googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("FACEBOOK").SetEventAction("LOGIN"));
                Kochava.FireEvent("FACEBOOK", "{\"action\":\"LOGIN\"}");
            }
        }
    }
    ;
                Soomla.Profile.SoomlaProfile.Login(Soomla.Profile.Provider.FACEBOOK, null, null);
                fadeScreen();
            }
            else FB.Feed(null, facebookLink, "Rune Guardian", "A beautiful, broken world needs you.", "Come solve puzzles in a world of fascinating locations to help restore the Rune Guardians world.", "http://media.example/apps/RuneGuardian/RuneGuardian_FB_image.jpg", null, string.Empty, string.Empty, string.Empty, null, result => OnSocialItemComplete("facebook"));
            // This event fires on every tap of the card, before any login or post has completed.
            Kochava.FireEvent("free_coins_award", "facebook_post");
        }
        else if (type == "TWITTER")
        {
            // Same login-then-post pattern for Twitter, but no completion callback is passed to
            // UpdateStory. The reward comes from the OnSocialActionFinished handler registered in
            // Start.
            if (Soomla.Profile.SoomlaProfile.IsLoggedIn(Soomla.Profile.Provider.TWITTER) == false)
            {
                Soomla.Profile.ProfileEvents.OnLoginFinished = (userProfileJson, autoLogin, payload) =>
    {
        fadeOutScreen();
        if (Soomla.Profile.SoomlaProfile.IsLoggedIn(Soomla.Profile.Provider.TWITTER)) Soomla.Profile.SoomlaProfile.UpdateStory(Soomla.Profile.Provider.TWITTER, " Rune Guardian - Solving puzzles has never been THIS fun!", "Rune Guardian", "A beautiful, broken world needs you.", "Come solve puzzles in a world of fascinating locations to help restore the Rune Guardians world.", facebookLink, "http://media.example/apps/RuneGuardian/RuneGuardian_FB_image.jpg", string.Empty, null);
    }
    ;
                Soomla.Profile.SoomlaProfile.Login(Soomla.Profile.Provider.TWITTER, null, null);
                fadeScreen();
            }
            else Soomla.Profile.SoomlaProfile.UpdateStory(Soomla.Profile.Provider.TWITTER, " Rune Guardian - Solving puzzles has never been THIS fun!", "Rune Guardian", "A beautiful, broken world needs you.", "Come solve puzzles in a world of fascinating locations to help restore the Rune Guardians world.", facebookLink, "http://media.example/apps/RuneGuardian/RuneGuardian_FB_image.jpg", string.Empty, null);
            Kochava.FireEvent("free_coins_award", "twitter_post");
        }
        else if (type == "WATCH AD")
        {
            // The plugin object is looked up by name on each tap and sent RequestVideo with this
            // shop. The dim stays until SponsorAward, VideoFail or InterstitialCallback lifts it.
            Component sponsorpayObject = GameObject.Find("SponsorPayPluginPrefab").GetComponent("SponsorPayScript");
            sponsorpayObject.SendMessage("RequestVideo", this);
            Kochava.FireEvent("free_coins_award", "watch_ad");
            fadeScreen();
        }
        else if (type == "UNLOCK_STAGE3" && Utils.isStage2Unlocked() == false)
        {
            isInterfaceBlocked = true;
            ((Text)noContentDialog.transform.Find("Text").GetComponent(typeof(Text))).text = "You need to unlock previous stages first";
            noContentDialog.SetActive(true);
            ((BuyDialog)(noContentDialog.GetComponent(typeof(BuyDialog)))).OnDialogSubmitted = new BoolFunc(() => isInterfaceBlocked = false);
        }
        else
        {
            // Any other card is a store product. Its id goes to Soomla's StoreInventory.BuyItem,
            // the screen is dimmed, and the Splash singleton's bought and cancel listeners are
            // replaced with handlers that lift the dim afterwards.
            Debug.Log(RuntimeServices.op_Addition("Will buy ", item["id"] as string));
            Soomla.Store.StoreInventory.BuyItem(item["id"] as string);
            float cost = Convert.ToSingle(item["cost"]);
            fadeScreen();
            // After a successful purchase the dim is lifted and the coin label is reread from
            // CurrencyManager. The ids stage_desert and stage_island also unlock a stage, play the
            // card's open_lock animation and later rearrange the strips.
            Splash.getInstance().onItemBoughtListener = new StringAction(delegate (string id)
            {
                isInterfaceBlocked = false;
                HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.EaseInCubic).OnComplete(delegate
            {
                fadeImage.transform.localScale = UnityEngine.Vector3.zero;
            }));
                setCoinsCount(CurrencyManager.getInstance().getCurrentCurrency());
                if (id == "stage_desert")
                    {
                        Utils.unlockStage2();
                        isInterfaceBlocked = true;
                        ((Text)noContentDialog.transform.Find("Text").GetComponent(typeof(Text))).text = Convert.ToString("Stage 2 unlocked!");
                        ((BuyDialog)(noContentDialog.GetComponent(typeof(BuyDialog)))).OnDialogSubmitted = new BoolFunc(() => isInterfaceBlocked = false);
                        ((Animator)card.gameObject.transform.Find("lock_container").Find("open_lock").GetComponent(typeof(Animator))).Play("open");
                        // Runs 1.75 s after the open animation starts. Cards named 4 to 7 are
                        // found with GameObject.Find, which searches the whole scene by name, and
                        // each tweens its width down by 225 over 1 s.
                        CallDellayed(this, new ActionCallable(() =>
                        {
                            coinsShopContent.transform.Find("3").gameObject.SetActive(false);
                            for (int i = 4; i < 8; i++)
                            {
                                RectTransform cardRect = (RectTransform)GameObject.Find(RuntimeServices.op_Addition(string.Empty, i)).gameObject.GetComponent(typeof (RectTransform));
                                float cardWidth = cardRect.sizeDelta.x - 225;
                                float cardHeight = cardRect.sizeDelta.y;
                                HOTween.To(cardRect, 1.0F, new TweenParms().Prop("sizeDelta", new Vector2(cardWidth, cardHeight)));
                            }
                            noContentDialog.SetActive(true);
                            // The Tab2 strip, shopContent, is narrowed by 225 as well, for example
                            // from 2700 to 2475.
                            float shopContentWidth = ((RectTransform)shopContent.GetComponent(typeof(RectTransform))).sizeDelta.x - 225;
                            Vector2 shopSize = ((RectTransform)shopContent.GetComponent(typeof(RectTransform))).sizeDelta;
                            shopSize.x = shopContentWidth;
                            ((RectTransform)shopContent.GetComponent(typeof(RectTransform))).sizeDelta = shopSize;
                        }
			), 1.75F);
                    }
                    else if (id == "stage_island")
                    {
                        Utils.unlockStage3();
                        // The Stage 3 dialog and layout change run only when coinsShopContent has
                        // a child named UNLOCK STAGE 2; otherwise only the unlock is saved.
                        Transform unlockItem = coinsShopContent.transform.Find("UNLOCK STAGE 2");
                        if (unlockItem != null)
                        {
                            isInterfaceBlocked = true;
                            ((Text)noContentDialog.transform.Find("Text").GetComponent(typeof(Text))).text = Convert.ToString("Stage 3 unlocked!");
                            noContentDialog.SetActive(true);
                            ((BuyDialog)(noContentDialog.GetComponent(typeof(BuyDialog)))).OnDialogSubmitted = new BoolFunc(() => isInterfaceBlocked = false);
                            ((Animator)card.gameObject.transform.Find("lock_container").Find("open_lock").GetComponent(typeof(Animator))).Play("open");
                            CallDellayed(this, new ActionCallable(() =>
                            {
                                coinsShopContent.transform.Find("4").gameObject.SetActive(false);

                                for (int i = 5; i < 8; i++)
                                {
                                    RectTransform cardRect = (RectTransform)GameObject.Find(RuntimeServices.op_Addition(string.Empty, i)).gameObject.GetComponent(typeof (RectTransform));
                                    float cardWidth = cardRect.sizeDelta.x - 225;
                                    float cardHeight = cardRect.sizeDelta.y;
                                    HOTween.To(cardRect, 1.0F, new TweenParms().Prop("sizeDelta", new Vector2(cardWidth, cardHeight)));
                                }


                                noContentDialog.SetActive(true);
                                float shopContentWidth = ((RectTransform)shopContent.GetComponent(typeof(RectTransform))).sizeDelta.x - 225;
                                Vector2 shopSize = ((RectTransform)shopContent.GetComponent(typeof(RectTransform))).sizeDelta;
                                shopSize.x = shopContentWidth;
                                ((RectTransform)shopContent.GetComponent(typeof(RectTransform))).sizeDelta = shopSize;
                            }
				), 1.75F);
                        }
                    }
                });
            // A cancelled purchase only unblocks touches and fades the dim away.
            Splash.getInstance().onItemCancelListener = new ActionCallable(() =>
            {
                isInterfaceBlocked = false;
                HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.EaseInCubic).OnComplete(delegate
                {
                    fadeImage.transform.localScale = UnityEngine.Vector3.zero;
                }));
            }
		);
            // cost here is the table's dollar price, logged with currency code USD.
            if (googleAnalytics != null)
            {
                googleAnalytics.LogItem(new ItemHitBuilder().SetTransactionID("TRANS001").SetName(type).SetSKU(type).SetPrice(cost).SetQuantity(1).SetCurrencyCode("USD"));
                googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Store").SetEventAction("Bought Coins").SetEventLabel(RuntimeServices.op_Addition(RuntimeServices.op_Addition("TAP TO BUY ", item["coins_count"]), " COINS")));
                Kochava.FireEvent("Shop Event", RuntimeServices.op_Addition(RuntimeServices.op_Addition("{\"action\":\"Bought Coins\", \"status\":\"TAP TO BUY ", item["coins_count"]), " COINS\"}"));
            }
        }
    }
		
		/// <summary>
		/// Restarts the click animation on a HUD button image by clearing the Animator's controller
		/// and loading the click controller from Resources again. This reinitializes the Animator
		/// to its default state.
		/// </summary>
		public virtual void ClickAnimationPlay(GameObject item)
    {
        Animator anim = ((Animator)item.GetComponent(typeof(Animator)));
        anim.runtimeAnimatorController = null;
        anim.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load("levels-map/Animations/ClickAnimationContoller", typeof(RuntimeAnimatorController));
    }

    /// <summary>
    /// Buys an action pack with coins. With enough balance it raises the Utils counter by count,
    /// pulses the matching HUD button, spends cost and refreshes the coin label; 5 HINT for 25
    /// coins adds 5 hints and lowers the balance by 25. It then logs the purchase, labelled "HINT
    /// 5", and rewrites all four HUD counters from Utils.
    /// </summary>
    private void onPointerClick(int pos, GameObject card)
    {
        Hashtable item = shopItems[pos];
        string type = RuntimeServices.Coerce(item["type"], typeof(string)) as string;
        int count = item.ContainsKey("count") ? (int)RuntimeServices.Coerce(item["count"], typeof(int)) : 0;
        int cost = (int)RuntimeServices.Coerce(item["cost"], typeof(int));
        if (CurrencyManager.getInstance().getCurrentCurrency() >= cost)
        {
            switch (type)
            {
                case "UNDO":
                    Utils.saveUndoCount(Utils.getUndoCount() + count);
                    ClickAnimationPlay(UndoButton.transform.Find("Image").gameObject);
                    CurrencyManager.getInstance().Spend(cost);
                    animateCoins(-cost);
                    setCoinsCount(CurrencyManager.getInstance().getCurrentCurrency());
                    ((Animator)card.transform.Find("Image").GetComponent(typeof(Animator))).Play("Anim");
                    break;
                case "HINT":
                    Utils.saveHintCount(Utils.getHintCount() + count);
                    ClickAnimationPlay(HintButton.transform.Find("Image").gameObject);
                    CurrencyManager.getInstance().Spend(cost);
                    animateCoins(-cost);
                    setCoinsCount(CurrencyManager.getInstance().getCurrentCurrency());
                    ((Animator)card.transform.Find("Image").GetComponent(typeof(Animator))).Play("Anim");
                    break;
                case "POWER UP":
                    Utils.savePowerUpCount(Utils.getPowerUpCount() + count);
                    ClickAnimationPlay(PowerUpButton.transform.Find("Image").gameObject);
                    CurrencyManager.getInstance().Spend(cost);
                    animateCoins(-cost);
                    setCoinsCount(CurrencyManager.getInstance().getCurrentCurrency());
                    ((Animator)card.transform.Find("Image").GetComponent(typeof(Animator))).Play("Anim");
                    break;
                case "SKIP LEVEL":
                    Utils.saveSkipLevelCount(Utils.getSkipLevelCount() + count);
                    ClickAnimationPlay(SkipLevelButton.transform.Find("Image").gameObject);
                    CurrencyManager.getInstance().Spend(cost);
                    animateCoins(-cost);
                    setCoinsCount(CurrencyManager.getInstance().getCurrentCurrency());
                    ((Animator)card.transform.Find("Image").GetComponent(typeof(Animator))).Play("Anim");
                    break;
            }
            if (Utils.isSoundActive()) buySound.Play();
            if (googleAnalytics != null)
            {
                googleAnalytics.LogItem(new ItemHitBuilder().SetTransactionID("TRANS001").SetName(type).SetSKU(type).SetPrice(cost).SetQuantity(1).SetCurrencyCode("Coins"));
                Kochava.FireEvent("Shop Event", RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("{\"action\":\"", "Bought "), type), "\", \"coins\" : "), cost), "}"));
            }
            if (type == "UNLOCK STAGE 2" || type == "UNLOCK STAGE 3") truckInAppPurchaise(type);
            else truckInAppPurchaise(RuntimeServices.op_Addition(RuntimeServices.op_Addition(type, " "), count));
            ((Text)UndoButton.transform.Find("Text").GetComponent(typeof(Text))).text = RuntimeServices.op_Addition(string.Empty, Utils.getUndoCount());
            ((Text)HintButton.transform.Find("Text").GetComponent(typeof(Text))).text = RuntimeServices.op_Addition(string.Empty, Utils.getHintCount());
            ((Text)PowerUpButton.transform.Find("Text").GetComponent(typeof(Text))).text = RuntimeServices.op_Addition(string.Empty, Utils.getPowerUpCount());
            ((Text)SkipLevelButton.transform.Find("Text").GetComponent(typeof(Text))).text = RuntimeServices.op_Addition(string.Empty, Utils.getSkipLevelCount());
        }
        else if (type == "UNLOCK STAGE 3" && Utils.isStage2Unlocked() == false)
        {
            isInterfaceBlocked = true;
            ((Text)noContentDialog.transform.Find("Text").GetComponent(typeof(Text))).text = "You need to unlock previous stages first";
            noContentDialog.SetActive(true);
            ((BuyDialog)(noContentDialog.GetComponent(typeof(BuyDialog)))).OnDialogSubmitted = new BoolFunc(() => isInterfaceBlocked = false);
        }
        else
        {
            // Not enough coins: shows the same dialog as the crystal tab, where confirming opens
            // Tab1 and cancelling only unblocks.
            isInterfaceBlocked = true;
            buyDialog.SetActive(true);
            ((Text)buyDialog.transform.Find("Text").GetComponent(typeof(Text))).text = "Not enought coins.\nDo you want to get more?";
            ((BuyDialog)(buyDialog.GetComponent(typeof(BuyDialog)))).OnDialogSubmitted = new ActionCallable(() =>
            {
                isInterfaceBlocked = false;
                onTabSelected("Tab1");
            }
        );
            ((BuyDialog)(buyDialog.GetComponent(typeof(BuyDialog)))).OnDialogCanceled = new BoolFunc(() => isInterfaceBlocked = false);
        }
    }

    /// <summary>
    /// Public callback that unblocks touches and fades the dim out, like SponsorAward but without a
    /// reward.
    /// </summary>
    public virtual void InterstitialCallback()
    {
        isInterfaceBlocked = false;
        HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.EaseInCubic).OnComplete(delegate
        {
            fadeImage.transform.localScale = UnityEngine.Vector3.zero;
        }));
    }

    /// <summary>
    /// Same unblock and fade as InterstitialCallback; no coins are awarded.
    /// </summary>
    public virtual void VideoFail()
    {
        isInterfaceBlocked = false;
        HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.EaseInCubic).OnComplete(delegate
        {
            fadeImage.transform.localScale = UnityEngine.Vector3.zero;
        }));
    }

    /// <summary>
    /// Reports a coin-priced purchase label to Google Analytics and Kochava; it does nothing while
    /// googleAnalytics is null.
    /// </summary>
    private void truckInAppPurchaise(string bought)
    {

        if (googleAnalytics != null)
        {
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Store").SetEventAction("Bought with crystal").SetEventLabel(bought));
            Kochava.FireEvent("Shop Event", RuntimeServices.op_Addition(RuntimeServices.op_Addition("{\"action\":\"Bought with crystal\", \"label\" : \"", bought), "\"}"));
        }

    }

    /// <summary>
    /// The coin label is held as a GameObject, so its Text component is fetched on each call; the
    /// crystal label is held as a Text directly.
    /// </summary>
    private void setCoinsCount(int count)
    {
			((Text)(coinsCountText.GetComponent(typeof(Text)))).text = RuntimeServices.op_Addition(string.Empty, count);
    }
    private void setLifesCount(int count)
    {
			lifesCountText.text = RuntimeServices.op_Addition(string.Empty, count);
    }

    /// <summary>
    /// Sets Application.targetFrameRate, a global setting, to 60 before Start runs.
    /// </summary>
    public virtual void Awake()
    {
        Application.targetFrameRate = 60;
    }
    /// <summary>
    /// Rewards a finished social post with 50 coins and removes that card from the coin strip.
    /// After 0.5 s it fades the card's CanvasGroup to alpha 0 over 1 s, deactivates the card and
    /// slides cards left by 225 to close the gap. The post is recorded in Utils so
    /// buildCoinsShopItems leaves the card out on later visits.
    /// </summary>
    public virtual void OnSocialItemComplete(string provider)
    {
        CurrencyManager.getInstance().Award(50);
        animateCoins(50);
        GameObject socialItem = null;
        if (provider == "facebook")
        {
            socialItem = coinsShopContent.transform.Find("1").gameObject;
            CallDellayed(this, new ActionCallable(() =>
            {
                HOTween.To(((CanvasGroup)socialItem.GetComponent(typeof(CanvasGroup))), 1.0F, new TweenParms().Prop("alpha", 0F).OnComplete(() =>
                {
                    socialItem.SetActive(false);
                }
				));
                int itemPosX = 0;
                int itemPosY = 0;
                // Every child except the ad card named 0 moves, including the card that is fading
                // out. Positions are cast to int, so a card at 337.5 lands at 112 rather than
                // 112.5.
                foreach (Transform childTransform in coinsShopContent.transform)
                {
                    if (childTransform.name != "0")
                    {
                        itemPosX = (int)(childTransform.localPosition.x - 225);
                        itemPosY = (int)(childTransform.localPosition.y);
                        HOTween.To(childTransform, 1.0F, new TweenParms().Prop("localPosition", new Vector3(itemPosX, itemPosY, 0)));
                    }
                }
            }
		), 0.5F);
            // Recorded immediately, while the delayed fade and slide are still pending.
            Utils.postedToFacebook();

            if (googleAnalytics != null)
            {
                googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("FACEBOOK").SetEventAction("SHARE"));
                Kochava.FireEvent("FACEBOOK", "{\"action\":\"SHARE\"}");
            }
        }
        else if (provider == "twitter")
        {
            socialItem = coinsShopContent.transform.Find("2").gameObject;
            CallDellayed(this, new ActionCallable(() =>
            {
                HOTween.To(((CanvasGroup)socialItem.GetComponent(typeof(CanvasGroup))), 1.0F, new TweenParms().Prop("alpha", 0F).OnComplete(() =>
                {
                    socialItem.SetActive(false);
                }
				));
                int itemPosX = 0;
                int itemPosY = 0;
                foreach (Transform childTransform in coinsShopContent.transform)
                {
                    // For Twitter the Facebook card, named 1, also stays in place, so only the
                    // cards after it shift.
                    if (childTransform.name != "0" && childTransform.name != "1")
                    {
                        itemPosX = (int)(childTransform.localPosition.x - 225);
                        itemPosY = (int)(childTransform.localPosition.y);
                        HOTween.To(childTransform, 1.0F, new TweenParms().Prop("localPosition", new Vector3(itemPosX, itemPosY, 0)));
                    }
                }
            }
		), 0.5F);
            Utils.postedToTwitter();
        }
    }
    /// <summary>
    /// Escape leaves the scene when buyDialog is hidden. While buyDialog shows, Escape closes
    /// noContentDialog if that is open, and otherwise buyDialog, then unblocks touches.
    /// noContentDialog is checked only in that second case.
    /// </summary>
    private void processBackButton()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (backClicked) return;
            if (buyDialog.active == false)
            {
                backClicked = true;
                backToPreviousScene();
            }
            else if (noContentDialog.active)
            {
                noContentDialog.SetActive(false);
                isInterfaceBlocked = false;
            }
            else
            {
                buyDialog.SetActive(false);
                isInterfaceBlocked = false;
            }
        }
    }
    /// <summary>
    /// Setup order: the billing service starts, the counters are filled from CurrencyManager and
    /// Utils, the layout is adapted to the screen, all three strips are built, and the remembered
    /// tab is opened. Analytics and the event handlers are hooked up last.
    /// </summary>
    public virtual void Start()
    {
        Soomla.Store.SoomlaStore.StartIabServiceInBg();
        setCoinsCount(CurrencyManager.getInstance().getCurrentCurrency());
        setLifesCount(CurrencyManager.getInstance().getLifes());
        ((Text)UndoButton.transform.Find("Text").GetComponent(typeof(Text))).text = RuntimeServices.op_Addition(string.Empty, Utils.getUndoCount());
        ((Text)HintButton.transform.Find("Text").GetComponent(typeof(Text))).text = RuntimeServices.op_Addition(string.Empty, Utils.getHintCount());
        ((Text)PowerUpButton.transform.Find("Text").GetComponent(typeof(Text))).text = RuntimeServices.op_Addition(string.Empty, Utils.getPowerUpCount());
        ((Text)SkipLevelButton.transform.Find("Text").GetComponent(typeof(Text))).text = RuntimeServices.op_Addition(string.Empty, Utils.getSkipLevelCount());
        Vector2 scrollSize = ((RectTransform)(scrollView.GetComponent(typeof(RectTransform)))).sizeDelta;
        // The scroll view's width is set to Screen.width, the screen's pixel width.
        scrollSize.x = Screen.width;
        ((RectTransform)(scrollView.GetComponent(typeof(RectTransform)))).sizeDelta = scrollSize;
        // coef is 0 on a 4:3 screen and grows as screens widen. For 1920x1080,
        // (1.7778-1.3333)/0.4444 = 1, which moves the crystal counter 50 units left; 1024x768
        // leaves it in place.
        float oldRatio = 1.3333334F;
        float coef = ((float)Screen.width / (float)Screen.height - oldRatio) / 0.44444445F;
        Vector3 lifesPosition = lifesTransform.localPosition;
        lifesPosition.x = lifesTransform.localPosition.x - coef * 50;
        lifesTransform.localPosition = lifesPosition;
        this.fadeFromBlack();
        buildGameShopItems();
        buildCoinsShopItems();
        buildLifesShopItems();
        // Utils.selectedShopTab values 0, 1 and 2 open Tab1, Tab2 and Tab3; any other value opens
        // none. The value is then reset to 1, so the next visit opens Tab2 unless a caller sets it
        // again.
        if (Utils.selectedShopTab == 0) this.onTabSelected("Tab1");
        else if (Utils.selectedShopTab == 1) this.onTabSelected("Tab2");
        else if (Utils.selectedShopTab == 2) this.onTabSelected("Tab3");
        Utils.selectedShopTab = 1;
        GameObject ga = GameObject.Find("GAv3");
        if (ga != null)
        {
            googleAnalytics = (GoogleAnalyticsV3)ga.GetComponent(typeof(GoogleAnalyticsV3));
            googleAnalytics.LogScreen("Shop");
            Kochava.FireEvent("Log Screen", "{\"screen\":\"Shop\" }");
        }
        // Coins credited through CurrencyManager update the label and float the change through
        // this callback, until OnDestroy clears it.
        CurrencyManager.getInstance().setAwardCallback(new FloatSetterDelegate((delta) =>
        {
            Debug.Log("AWARDED CURRENCY");
            setCoinsCount(CurrencyManager.getInstance().getCurrentCurrency());
            animateCoins((int)delta);
        }));
        // A cancelled or failed login only lifts the dim; no post is made.
        Soomla.Profile.ProfileEvents.OnLoginCancelled = (provider, autoLogin, payload) =>
        {
            fadeOutScreen();
            Debug.Log(RuntimeServices.op_Addition("OnLoginCancelled ", provider.ToString()));
        }
        ;
        Soomla.Profile.ProfileEvents.OnLoginFailed = (provider, message, autoLogin, payload) =>
        {
            fadeOutScreen();
            Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("onLoginFailed: provider + ", provider.ToString()), " "), message));
        }
        ;
        // Any finished social action goes to OnSocialItemComplete with the provider's ToString
        // value, which that method compares with facebook and twitter.
        Soomla.Profile.ProfileEvents.OnSocialActionFinished = (provider, action, payload) => OnSocialItemComplete(provider.ToString());
    }
    /// <summary>
    /// Stops the billing service and clears the award callback, so CurrencyManager no longer calls
    /// into this destroyed shop.
    /// </summary>
    public virtual void OnDestroy()
    {
        Soomla.Store.SoomlaStore.StopIabServiceInBg();
        CurrencyManager.getInstance().setAwardCallback(null);
    }
    /// <summary>
    /// Input is polled every frame: the back key first, then touches.
    /// </summary>
    public virtual void Update()
    {
        processBackButton();
        processTouch();
    }
    /// <summary>
    /// Touches are read by hand once a frame, not through the UI event system. While a
    /// dialog, login or purchase dims the screen (isInterfaceBlocked), no touch is processed at
    /// all.
    /// </summary>
    private void processTouch()
    {
        if (isInterfaceBlocked) return;
        Touch touch;
        // Only the first touch is followed; other fingers are ignored.
        if (Input.touchCount > 0)
        {
            touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began) startTouchPosition = touch.position;
            else if (touch.phase == TouchPhase.Ended)
            {
                // A touch counts as a tap only when it ends within 30 pixels of where it began.
                // Larger moves, such as drags of the strip, trigger nothing here.
                if (isClickAction(startTouchPosition, touch.position)) RayCastToObjectWithExecute(touch.position);
                startTouchPosition = UnityEngine.Vector2.zero;
            }
            else if (touch.phase == TouchPhase.Canceled) startTouchPosition = UnityEngine.Vector2.zero;
        }
    }

    /// <summary>
    /// From (100,100) to (120,115) the distance is 25, so it is a tap; to (100,140) it is 40, so it
    /// is not.
    /// </summary>
    private bool isClickAction(UnityEngine.Vector2 start, UnityEngine.Vector2 end)
    {
        return (start - end).magnitude < 30;
    }
    /// <summary>
    /// Raycasts the UI at the tap point through the current EventSystem. It calls OnClick on every
    /// hit tagged ShopItem, and for hits tagged TabItem on the TabItem two levels up, so one tap
    /// can trigger both if both lie under the point.
    /// </summary>
    private void RayCastToObjectWithExecute(UnityEngine.Vector2 position)
    {
        PointerEventData pointerDataCurrentPosition = new PointerEventData(EventSystem.current);
        pointerDataCurrentPosition.position = position;
        System.Collections.Generic.List<RaycastResult> results = new System.Collections.Generic.List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerDataCurrentPosition, results);
        foreach (RaycastResult result in results)
        {
            if (result.gameObject.tag == "ShopItem")
            {
                ((ShopItem)(result.gameObject.GetComponent(typeof(ShopItem)))).OnClick();
            }
            if (result.gameObject.tag == "TabItem")
            {
                ((TabItem)(result.gameObject.transform.parent.parent.GetComponent(typeof(TabItem)))).OnClick();
            }
        }
    }
    /// <summary>
    /// Runs func after delay seconds as a coroutine on monoBehaviour, so it stops if that
    /// behaviour's object is destroyed or deactivated. A null func or behaviour schedules nothing.
    /// </summary>
    public virtual void CallDellayed(MonoBehaviour monoBehaviour, ICallable func, float delay)
    {
        if ((RuntimeServices.EqualityOperator(func, null)) == false && (monoBehaviour == null) == false) monoBehaviour.StartCoroutine(MakeDellayAndCall(func, delay));
    }

    /// <summary>
    /// Waits in fixed-update steps until scaled Time.time passes the target. The time is read
    /// before each yield and compared after it, so the call comes one fixed step after the
    /// deadline. An exception from func is logged and swallowed, so the coroutine still ends
    /// normally.
    /// </summary>
    private IEnumerator MakeDellayAndCall(ICallable func, float delay)
    {
        float currentTime = Time.time;
        float destinationTime = Time.time + delay;
        while (currentTime < destinationTime)
        {
            currentTime = Time.time;
            yield return new WaitForFixedUpdate();
        }
        if ((RuntimeServices.EqualityOperator(func, null)) == false)
        {
            try
            {
                func.Call(new object[] { });
            }
            catch (Exception e)
            {
                Debug.Log(RuntimeServices.op_Addition("Exception ", e));
            }
        }
    }
}
