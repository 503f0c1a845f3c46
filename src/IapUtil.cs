/*
 * Wraps the GoogleIAB billing plugin behind static state. Init subscribes handlers to the
 * GoogleIABManager events once and calls GoogleIAB.init. The billing-supported event then starts
 * an inventory query, and its result fills m_product_list, sets hasReceivedEvent and consumes any
 * owned purchases. Purchase forwards to GoogleIAB.purchaseProduct only after an inventory result
 * has arrived. A successful purchase is recorded locally and then consumed, and only the consume
 * success reaches purchaseSuccessCallBack. Product ids are read by their text before the first 'g'
 * and mapped to in-game gem counts by two paired switches.
 */
using Prime31;

using System.Collections.Generic;

using System;
using System.IO;
using UnityEngine;


public class IapUtil : MonoBehaviour
{
    
    /// <summary>
    /// Handed to GoogleIAB.init in InitIapDelegate.
    /// </summary>
    private static string m_public_key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    /// <summary>
    /// This is the id set actually queried. It stays an empty array until Init assigns m_product_id
    /// to it, which shares the same array.
    /// </summary>
    public static string[] m_real_product_id = new string[] {};
    /// <summary>
    /// The number before the first 'g' is what the gem mapping uses. SetFakeProductList reads
    /// indexes 0 to 5, so this array needs at least six entries.
    /// </summary>
    private static string[] m_product_id = new string[] { "10gems6", "50gems6", "100gems6", "240gems6", "665gems6", "1600gems6" };//与后台和iTune Connection协商后确定，注意id必须保证唯一, 非自动续费类型
    /// <summary>
    /// Null until an inventory result with at least one sku arrives, and set back to null by Clear.
    /// GetProductByGems and HasProduct iterate it without a null check, so call them only when
    /// IsProductListValid is true.
    /// </summary>
    public static List<GoogleSkuInfo> m_product_list = null;    //product info list

    /// <summary>
    /// Invoked from the consume-success handler, not from purchaseSuccessful, so the game sees a
    /// purchase only after the item has been consumed.
    /// </summary>
    public static IapPurchaseCallBack purchaseSuccessCallBack = null;
    /// <summary>
    /// Shared by purchase failure, consume failure and by Purchase before inventory has arrived.
    /// Purchase retries the inventory query only when this callback is set.
    /// </summary>
    public static IapStringCallBack purchaseFailedCallBack = null;
    public static IapReceivedEventCallBack receivedEventCallBack = null;
    public static IapStringCallBack receivedFailEventCallBack = null;

    /// <summary>
    /// Set on the first inventory result that contains skus. Nothing in this class resets it, Clear
    /// included, and it gates Purchase.
    /// </summary>
    private static bool hasReceivedEvent = false;
    /// <summary>
    /// Makes Init subscribe only once. Clear resets it, so the next Init subscribes again.
    /// </summary>
    private static bool hasRegistEvent = false;
    /// <summary>
    /// Guards GoogleIAB.init against a second call; it is reset after every inventory result,
    /// success or failure, and when billing is reported as not supported.
    /// </summary>
    private static bool m_can_init_iab = true;
	// Helper methods
	private static ProductInfo GetProductById( string id )
	{
		if( m_product_list == null )
		{
			return null;
		}
		
		foreach( var product in m_product_list )
		{
			if( product.productId == id )
			{
				ProductInfo info = new ProductInfo();
				info.formattedPrice = product.price;
				info.productIdentifier = product.productId;
				info.currencyCode = product.priceCurrencyCode;
				return info;
			}
		}

        return null;
	}
    /// <summary>
    /// Matches on the id text before the first 'g'. For example, 1100 gems maps to "100", which
    /// matches "100gems6". Unmatched counts log an error and return null.
    /// </summary>
    public static ProductInfo GetProductByGems(int gems)
    {
        foreach (var product in m_product_list)
        {
            if (product.productId.Split('g')[0] == RealGemToProductGems(gems) )
            {
                ProductInfo info = new ProductInfo();
                info.formattedPrice = product.price;
                info.productIdentifier = product.productId;
                info.currencyCode = product.priceCurrencyCode;
                return info;
            }
        }

        Debuger.LogError("Can't StoreKitProduct: " + gems);
        return null;
    }
    public static int GetGemByProductId(string product_id)
    {
        // An id without a 'g', or with an unparsable prefix, leaves gem at 0, which the mapping
        // then keeps at 0.
        int gem = 0;
        // 解析product_id
        if (product_id.Contains("g"))
        {
            // xxxgem* 格式
            int.TryParse(product_id.Split('g')[0], out gem);
        }
        // For example, "240gems6" parses to 240 and maps to 2500 gems.
        return ProductGemToRealGems(gem);
    }

    /// <summary>
    /// Only 50, 100, 240, 665 and 1600 have fixed amounts. Any other number, 10 from "10gems6"
    /// included, takes the default branch: it is multiplied by 10 and an error is logged, so 10
    /// becomes 100.
    /// </summary>
    private static int ProductGemToRealGems(int gem)
    {
        switch (gem)
        {
            case 50:
                gem = 500;
                break;
            case 100:
                gem = 1100;
                break;
            case 240:
                gem = 2500;
                break;
            case 665:
                gem = 7500;
                break;
            case 1600:
                gem = 18000;
                break;
            default:
                gem = gem * 10; 
                Debug.LogError("Gem id : " + gem + " not use now!");
                break;
        }
        return gem;
    }
    /// <summary>
    /// The inverse of ProductGemToRealGems. Counts outside the five fixed ones are divided by 10
    /// using integer division, so 100 gives "10" and so does 105.
    /// </summary>
    private static string RealGemToProductGems(int gem)
    {
        string product_gem;
        switch (gem)
        {
            case 500:
                product_gem = "50";
                break;
            case 1100:
                product_gem = "100";
                break;
            case 2500:
                product_gem = "240";
                break;
            case 7500:
                product_gem = "665";
                break;
            case 18000:
                product_gem = "1600";
                break;
            default:
                product_gem = (gem / 10).ToString();
                Debug.LogError("Gem id : " + product_gem + " not use now!");
                break;
        }
        return product_gem;
    }
	// Event handling
	public static void Purchase(string productIdentifier, string instant_id = "0_0")
    {
        Debug.LogError("[IAP_TRACK]Purchase");
        Debug.LogError("[IAP_TRACK]productIdentifier " + productIdentifier);

        // The operate log includes price and currency only when the sku is already in the product
        // list.
        ProductInfo product = GetProductById(productIdentifier);
        if (product != null)
        {
            LogUtil.OperateLog("[IAP_TRACK]IAP_PLUG_PURCHASE:" + productIdentifier +
                ",price:" + product.formattedPrice + ",code:" + product.currencyCode);
        }
        else
        {
            LogUtil.OperateLog("[IAP_TRACK]IAP_PLUG_PURCHASE:" + productIdentifier);
        }
        
        // Before any inventory result, no purchase is attempted. If a failure callback is set, the
        // query is retried when billing is supported and the failure is reported at once. With no
        // failure callback, the call does nothing further.
        if (hasReceivedEvent)
        {
            Debug.LogError("[IAP_TRACK]purchaseProduct " + productIdentifier);
            GoogleIAB.purchaseProduct(productIdentifier, instant_id);
        }
        else
        {
            if (purchaseFailedCallBack != null)
            {
                if (GoogleIAB.isBillingSupported())
                {
                    GoogleIAB.queryInventory(m_real_product_id);
                }
                purchaseFailedCallBack("PURCHASE_CALL_Don't have Recieve event.");
            }
        }
    }

	/// <summary>
	/// True only after a non-empty sku list has been stored.
	/// </summary>
	public static bool IsProductListValid()
	{
        return m_product_list != null && m_product_list.Count != 0;
	}

    /// <summary>
    /// Event handlers are hooked up only once until Clear runs; init may be called again whenever
    /// the previous query has finished or billing was reported as not supported.
    /// </summary>
    public static void Init()
    {
        if (!hasRegistEvent)
        {
            hasRegistEvent = true;
            Debuger.LogError("Iap Regist Event");

            GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += productListReceivedEvent;
            GoogleIABManager.queryInventoryFailedEvent += productListRequestFailed;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += productPurchaseAwaitingConfirmationEvent;
            GoogleIABManager.purchaseSucceededEvent += purchaseSuccessful;
            GoogleIABManager.purchaseFailedEvent += purchaseFailed;
            GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
            // Inventory queries read m_real_product_id, so it is set here, before init can lead to
            // billingSupportedEvent.
            m_real_product_id = m_product_id;
        }
        // Runs on every Init, even when already subscribed. m_can_init_iab stops a second
        // GoogleIAB.init while one is still pending.
        InitIapDelegate();
    }

    public static void InitIapDelegate()
    {
        if (m_can_init_iab)
        {
            m_can_init_iab = false;
            GoogleIAB.init(m_public_key);
        }
    }
    /// <summary>
    /// Builds six entries with fixed US-dollar prices, one for each m_real_product_id index from 0
    /// to 5. It needs Init to have filled m_real_product_id first.
    /// </summary>
    private static void SetFakeProductList()
    {
        Debug.LogError("--------------- init product_list.");
        m_product_list = new List<GoogleSkuInfo>();
        GoogleSkuInfo product = new GoogleSkuInfo(m_real_product_id[0], "US$0.99");
        m_product_list.Add(product);

        product = new GoogleSkuInfo(m_real_product_id[1], "US$4.99");
        m_product_list.Add(product);

        product = new GoogleSkuInfo(m_real_product_id[2], "US$9.99");
        m_product_list.Add(product);

        product = new GoogleSkuInfo(m_real_product_id[3], "US$19.99");
        m_product_list.Add(product);

        product = new GoogleSkuInfo(m_real_product_id[4], "US$49.99");
        m_product_list.Add(product);

        product = new GoogleSkuInfo(m_real_product_id[5], "US$99.99");
        m_product_list.Add(product);
    }
    /// <summary>
    /// Unsubscribes only when subscribed and drops the product list. hasReceivedEvent and
    /// m_can_init_iab keep their values.
    /// </summary>
    public static void Clear()
    {
        if (hasRegistEvent)
        {
            hasRegistEvent = false;
            Debuger.LogError("Iap UnRegist Event");
            GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= productListReceivedEvent;
            GoogleIABManager.queryInventoryFailedEvent -= productListRequestFailed;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= productPurchaseAwaitingConfirmationEvent;
            GoogleIABManager.purchaseSucceededEvent -= purchaseSuccessful;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
            GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
            m_product_list = null;
        }
    }

    #region listener
	/// <summary>
	/// Queries inventory only when no product list is stored yet, so a re-init after a successful
	/// query does not query again.
	/// </summary>
	private static void billingSupportedEvent()
	{
        GoogleIAB.setBillingSupported(true);
        if ((m_product_list == null || m_product_list.Count == 0) )
        {
            Debug.Log("queryInventory list:" + m_real_product_id.Length);
            GoogleIAB.queryInventory(m_real_product_id);
        }
	}

	/// <summary>
	/// Reopens init so that a later Init call can try again.
	/// </summary>
	private static void billingNotSupportedEvent( string error )
	{
		GoogleIAB.setBillingSupported(false);
        Debug.Log( "billingNotSupportedEvent: " + error );
        m_can_init_iab = true;
	}

	/// <summary>
	/// An empty skus result keeps the previous list and leaves hasReceivedEvent unchanged, but the
	/// callback still runs and init is reopened. Each owned purchase found here is consumed, and
	/// its consume success reaches purchaseSuccessCallBack just like a fresh purchase.
	/// </summary>
	private static void productListReceivedEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
        IOSPurchaseHelper.RequestIapProdectListSuc();
        Debug.Log("productListReceivedEvent. total products received: " + skus.Count);

        if (skus.Count > 0)
        {
            foreach (var sku in skus)
            {
                Debug.Log(sku.ToString() + "\n");
            }
            hasReceivedEvent = true;
			m_product_list = skus;
        }
        if (purchases.Count > 0)
        {
            foreach (var purchase in purchases)
            {
                GoogleIAB.consumeProduct(purchase.productId);
            }
        }
        if (receivedEventCallBack != null)
        {
            receivedEventCallBack(purchases, skus);
        }
        m_can_init_iab = true;
    }
    /// <summary>
    /// Reopens init so the next Init can retry. The stored product list and hasReceivedEvent keep
    /// their earlier values.
    /// </summary>
    private static void productListRequestFailed(string error)
    {
        Debug.Log("productListRequestFailed. : " + error);
        IOSPurchaseHelper.RequestIapProductList();
        if(receivedFailEventCallBack != null)
        {
            receivedFailEventCallBack(error);
        }
        m_can_init_iab = true;
    }

	private static void productPurchaseAwaitingConfirmationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}
	
	/// <summary>
	/// The payload's first two '_' parts become the promotion and project ids, so "0_0" gives 0 and
	/// 0. Fewer parts, or text that does not parse, leave them at 0. purchaseToken fills the
	/// transaction id, the receipt and the token fields.
	/// </summary>
	private static void purchaseSuccessful( GooglePurchase purchase ){
        Debug.LogError("[IAP_TRACK]PURCHASE_SUCC_" + purchase.ToString());

        // parse developerPayload
        string[] parts = purchase.developerPayload.Split('_');
        int record_step = 2;
        IapPurchase.IapLocalBrief rcd = default(IapPurchase.IapLocalBrief);
        if (parts.Length >= 2)
        {
            long.TryParse(parts[0], out rcd.m_promotion_id);
            long.TryParse(parts[1], out rcd.m_project_id);
        }

        rcd.user_id = UtilUserData.GetUserId();
        rcd.m_transaction_id = purchase.purchaseToken;
        rcd.m_gem_num = GetGemByProductId(purchase.productId);
        rcd.m_product_id = purchase.productId;
        rcd.m_receipt = purchase.purchaseToken;
		
		const int ANDROID_IAP_ID = 10105;
        rcd.m_error_code = ANDROID_IAP_ID;
        rcd.m_step = record_step;
        rcd.m_is_retry = false;
        rcd.m_purchase_token = purchase.purchaseToken;
        rcd.m_package_name = purchase.packageName;
        // An empty or null orderId is recorded as sandbox (1).
        rcd.m_sand_box = string.IsNullOrEmpty(purchase.orderId) ? 1 : 0;
        // The record is written before the consume call, so the purchase is stored even if the
        // consume then fails.
        IapPurchase.RecordLocalData(rcd);

        GoogleIAB.consumeProduct(purchase.productId);//allow can buy these thing repeat
	}
	
	/// <summary>
	/// response is only logged; the game receives just the error string.
	/// </summary>
	private static void purchaseFailed( string error, int response )
	{
        Debug.Log("PURCHASE_FAILED_" + error + "_response_" + response);
        if(purchaseFailedCallBack != null)
        {
            purchaseFailedCallBack(error);
        }
    }

    private static void consumePurchaseSucceededEvent( GooglePurchase purchase )
    {
        Debug.LogError("[IAP_TRACK]consumePurchaseSucceededEvent" );
        if (purchaseSuccessCallBack != null)
        {
            purchaseSuccessCallBack(purchase);
        }
        Debug.Log( "consumePurchaseSucceededEvent: " + purchase.ToString() );
    }
	
	private static void consumePurchaseFailedEvent( string error )
	{
        Debug.LogError("[IAP_TRACK]consumePurchaseFailedEvent" + error);

        if (purchaseFailedCallBack != null)
        {
            purchaseFailedCallBack(error);
        }
		Debug.Log( "consumePurchaseFailedEvent: " + error );
	}
    #endregion
    /// <summary>
    /// Exact id match over m_product_list, with no null check.
    /// </summary>
    public static bool HasProduct(string product_id)
    {
        foreach (var product in m_product_list)
        {
            if (product.productId == product_id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns "0" when the list has not arrived or the id is unknown.
    /// </summary>
    public static string GetProductFormattedPrice(string product_id)
    {
        string price = "0";
        ProductInfo product = GetProductById(product_id);
        if (product != null)
        {
            price = product.formattedPrice;
        }
        return price;
    }

    /// <summary>
    /// Decrypts iap_info.txt from the persistent data path as a JSON table and lists up to n
    /// entries, starting from the last key. With 5 keys and n = 2, it reports entries 4 and then 3.
    /// A file that does not decrypt to a table is deleted, and an empty string is returned.
    /// </summary>
    public static string GetIapBoughtBrief(int n)
    {
        string info = string.Empty;
        string path = Util.GetPersistentDataPath() + "iap_info.txt";
        if (!File.Exists(path))
        {
            return string.Empty;
        }
        string str = string.Empty;
        str = CFileUtil.LoadFile(path);
        str = ExternalLib.DecryptString(str);
        JSONObject j = new JSONObject(str);
        if (JSONObject.IsValid(j) && j.IsTable())
        {
            for (int i = 0; i < n; i++)
            {
                // Entries beyond the file's count are skipped, so an n larger than the count is
                // harmless.
                if (j.keys_count - i > 0)
                {
                    JSONObject obj = j[j.keys_count - 1 - i];
                    info += "time:" + obj["game_time"];
                    info += ",gem:" + obj["gem_num"];
                    info += ",trans_id:" + obj["transaction_id"];
                    info += ",product:" + obj["product_id"];
                    info += ",project:" + obj["project_id"] + "\n";
                }
            }
            
        }
        else
        {
            // 删除不完整文件
            CFileUtil.DeleteFile(path);
        }
        return info;
    }

    public delegate void IapPurchaseCallBack(GooglePurchase purchase);
    public delegate void IapReceivedEventCallBack(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus);
    public delegate void IapStringCallBack(string error);
   
}
