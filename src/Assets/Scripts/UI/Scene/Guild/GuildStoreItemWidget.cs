/*
 * Shows one guild store entry and buys it with guild coin: SetSchema fills the labels from the
 * CashStoreItemSchema that GuildStoreWindow matched to this widget, and Buy asks for confirmation
 * before sending the purchase. Labels are chosen by the inspector-set productType enum, while Buy
 * switches on the schema's productType string. A successful purchase writes the new coin balance
 * into GuildScene's shared GuildInfo and refreshes the active store window.
 */
using UnityEngine;

public class GuildStoreItemWidget : MonoBehaviour
{
	public enum ProductType
    {
        energy = 0,
        gold,
        fastgold,
        fastmexp,
        fastmdrop,
        mongotcha
    }

    /// <summary>
    /// GuildStoreWindow.Init compares this against each schema's productId to choose this widget's
    /// schema.
    /// </summary>
    public string productId;
    public ProductType productType;
    
    public UILabel nameLabel;
    public UILabel amountLabel;
    public UILabel priceLabel;
    public UILabel bonusLabel;
    public GameObject eventRoot;
    
    private CashStoreItemSchema schema;

    public void SetSchema(CashStoreItemSchema s)
    {
        schema = s;
        
        // eventRoot is shown only when the active cash store window reports an event schedule for
        // this productId.
        if (eventRoot != null)
        {
            ServiceEventScheduleSchema eventInfo = CashStoreWindow.ActiveWindow.GetEventInfoForProductId(productId);
    
            if (eventInfo != null)
            {
                eventRoot.SetActive(true);
            }
            else
            {
                eventRoot.SetActive(false);
            }
        }
        
        // Each label is filled only when assigned; mongotcha has its own text key, gold and energy
        // get plain names, and the fast items include the rate multiplier.
        if (nameLabel != null)
        {
	        if (productType == ProductType.mongotcha)
            {
                nameLabel.text = Localizer.LT("code.guildstoreitemwidget.cs.1");
            }
	        else if (productType == ProductType.gold)
	        {
	            nameLabel.text = Localizer.LT("code.cashstoreitemwidget.cs.2");
	        }
	        else if (productType == ProductType.energy)
	        {
	            nameLabel.text = Localizer.LT("code.cashstoreitemwidget.cs.5");
	        }
	        else if (productType == ProductType.fastgold)
	        {
	            nameLabel.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.6"), Util.GetMultiplierString(s.rate));
	        }
	        else if (productType == ProductType.fastmexp)
	        {
	            nameLabel.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.7"), Util.GetMultiplierString(s.rate));
	        }
	        else if (productType == ProductType.fastmdrop)
	        {
	            nameLabel.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.8"), Util.GetMultiplierString(s.rate));
	        }
        }

        if (amountLabel != null)
        {
            if (productType == ProductType.mongotcha)
            {
				// Grades are shown one-based: monsterGradeMin 0 and monsterGradeMax 2 display as 1
				// and 3.
				amountLabel.text = string.Format(Localizer.LT("code.guildstoreitemwidget.cs.2"), schema.monsterGradeMin + 1, schema.monsterGradeMax + 1);
            }
	        else if(productType == ProductType.gold)
	        {
	            amountLabel.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.9"), schema.amount.ToString("N0"));
	        }
	        else if(productType == ProductType.energy)
	        {
	            amountLabel.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.12"), schema.amount.ToString("N0"));
	        }
	        else if(productType == ProductType.fastgold || productType == ProductType.fastmexp || productType == ProductType.fastmdrop)
	        {
	            // amount is in hours and becomes milliseconds: 2 gives 2 × 3,600,000 = 7,200,000.
	            amountLabel.text = TimeUtil.GetRemainTimeString(schema.amount * 60 * 60 * 1000, true);
	        }
	   }
	    
	    if (priceLabel != null)
	    {
	    	// The price is shown as a negative guild coin amount with group separators, for
	    	// example 1500 as -1,500 under a comma-grouping culture.
	    	priceLabel.text = "-" + schema.priceGuildCoin.ToString("N0");
	    }
	    
	    if (bonusLabel != null)
	    {
		    // A positive bonus is formatted per type, with fast item bonuses converted from hours
		    // like the amount. Mongotcha has no case, so its label keeps its existing text.
		    if (schema.bonus > 0)
		    {
		    	switch(productType)
		    	{
		    		case ProductType.energy:
						bonusLabel.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.14"), schema.bonus);
						break;
					case ProductType.gold:
						bonusLabel.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.15"), schema.bonus);
						break;
					case ProductType.fastgold:
					case ProductType.fastmexp:
					case ProductType.fastmdrop:
						bonusLabel.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.18"), TimeUtil.GetRemainTimeString(schema.bonus * 60 * 60 * 1000, true));
						break;
				}
		    }
		    else
		    {
		    	// With no bonus the default text is shown, and the color goes both to the
		    	// TweenColor component and to the started tween so the label settles on it.
		    	bonusLabel.text = Localizer.LT("code.cashstoreitemwidget.cs.1");
		    	var color = new Color(202.0f / 255.0f, 201.0f / 255.0f, 176.0f / 255.0f);
		    	bonusLabel.GetComponent<TweenColor>().color = color;
		        TweenColor.Begin(bonusLabel.gameObject, 0.03f, color);
		    }
		}
    }

    /// <summary>
    /// A productType string with no branch below leaves the message empty, and no window is shown.
    /// </summary>
    public void Buy()
    {
        string message = string.Empty;
        // The bonus is included in what the message promises, for example amount 100 plus bonus 20
        // shows 120.
        int totalAmount = schema.amount + schema.bonus;
        
        if (schema.productType == "gold")
        {
            message = string.Format(Localizer.LT("code.guildstoreitemwidget.cs.3"), schema.priceGuildCoin.ToString("N0"), totalAmount.ToString("N0"));
        }
        else if (schema.productType == "energy")
        {
            message = string.Format(Localizer.LT("code.guildstoreitemwidget.cs.4"), schema.priceGuildCoin.ToString("N0"), totalAmount.ToString("N0"));
        }
        else if (schema.productType == "mongotcha")
        {
            message = string.Format(Localizer.LT("code.guildstoreitemwidget.cs.5"), schema.priceGuildCoin.ToString("N0"), schema.monsterGradeMin + 1, schema.monsterGradeMax + 1);
        }
        else if (schema.productType == "fastgold")
        {
            // Hours are converted with a long factor. A red-tagged notice line and the
            // comma-separated names of the flags in schema.type are then appended.
            message = string.Format(Localizer.LT("code.guildstoreitemwidget.cs.6"), schema.priceGuildCoin.ToString("N0"), Util.GetMultiplierString(schema.rate), TimeUtil.GetRemainTimeString(totalAmount * 60L * 60 * 1000, true));
            message += "\n\n[FF0000]" + Localizer.LT("code.guildstoreitemwidget.cs.7") + "[-]\n";
            message += FastItemTypeFlag.CommaSeperatedString(schema.type, true);
        }
        else if (schema.productType == "fastmexp")
        {
            message = string.Format(Localizer.LT("code.guildstoreitemwidget.cs.8"), schema.priceGuildCoin.ToString("N0"), Util.GetMultiplierString(schema.rate), TimeUtil.GetRemainTimeString(totalAmount * 60L * 60 * 1000, true));
            message += "\n\n[FF0000]" + Localizer.LT("code.guildstoreitemwidget.cs.7") + "[-]\n";
            message += FastItemTypeFlag.CommaSeperatedString(schema.type, true);
        }
        else if (schema.productType == "fastmdrop")
        {
            message = string.Format(Localizer.LT("code.guildstoreitemwidget.cs.10"), schema.priceGuildCoin.ToString("N0"), Util.GetMultiplierString(schema.rate), TimeUtil.GetRemainTimeString(totalAmount * 60L * 60 * 1000, true));
            message += "\n\n[FF0000]" + Localizer.LT("code.guildstoreitemwidget.cs.7") + "[-]\n";
            message += FastItemTypeFlag.CommaSeperatedString(schema.type, true);
        }
        
        if (string.IsNullOrEmpty(message) == false)
        {
            string title = Localizer.LT("code.guildstoreitemwidget.cs.12");

            // Only a positive answer sends the purchase request.
            MessageWindow.Show(message, title, delegate (MessageWindowResultType result)
            {
                if (result == MessageWindowResultType.Positive)
                {
                    GameRequestCallback buyProductCallback = new GameRequestCallback(delegate (ResponseType responseType, LitJson.JsonData data)
                    {
                        if (responseType == ResponseType.OK)
                        {
                        	// The server's balance replaces the shared GuildInfo value that
                        	// RefreshGuildCoin reads, so GuildScene.Instance and
                        	// GuildStoreWindow.ActiveWindow must both exist here.
                        	int newGuildCoin = (int) data["newGuildCoin"];
                        	GuildScene.Instance.GuildInfo.guildCoin = newGuildCoin;

							GuildStoreWindow.ActiveWindow.RefreshGuildCoin();
							NoticeWindow.Show(Localizer.LT("code.guildstoreitemwidget.cs.13"), NoticeWindow.NoticeType.Info);
                            
                            return true;
                        }
                        
                        return false;
                    });
                    
                    GameClient.Instance.BuyProductWithGuildCoin(productId, buyProductCallback);
                }
            });
        }
    }
}
