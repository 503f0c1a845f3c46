/*
 * Hosts the coroutines that the static IapPurchase class cannot start on its own. Each wrapper
 * holds a shared static flag false while its IapPurchase coroutine runs and sets it true once that
 * coroutine ends. InitIapUtil also starts a poll that runs every two seconds. Each call to
 * RequestIapProductList makes that poll issue at most one inventory query, and
 * RequestIapProdectListSuc ends the loop. The poll flags are static, so every instance sees the
 * same request and completion state.
 */
using Prime31;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class IOSPurchaseHelper : MonoBehaviour
{
    private static IOSPurchaseHelper m_instance;
    private static readonly float CHECK_INTERVAL = 180f;
    private static bool m_iap_init = false;
    private static bool m_need_request = false;

    public void InitIapUtil()
    {
        StartCoroutine(InitIapUtilHelper());
        StartCoroutine(RequestProductList());//重试机制
    }

    public void Purchase(string product_id, long instant_id = 0, long project_id = 0, bool retry = false, int uid = 0, long gem_seq = 0)
    {
        StartCoroutine(PurchaseHelper(product_id, instant_id, project_id, retry,uid,gem_seq));
    }

    private IEnumerator PurchaseHelper(string product_id, long instant_id = 0, long project_id = 0, bool retry = false, int uid = 0, long gem_seq = 0)
    {
        IapPurchase.m_last_purchase_over = false;
        // yield return waits for the inner coroutine to finish, so the flag turns true only after
        // the whole purchase, server step included.
        yield return  StartCoroutine(IapPurchase.Purchase(product_id, instant_id, project_id, retry,uid,gem_seq));
        IapPurchase.m_last_purchase_over = true;
    }

    private IEnumerator InitIapUtilHelper()
    {
        IapPurchase.m_init_over = false;
        yield return StartCoroutine(IapPurchase.InitIapUtil());
        IapPurchase.m_init_over = true;
    }

    IEnumerator RequestProductList()
    {
        while (!m_iap_init)
        {
            if (m_need_request)
            {
                // Cleared before querying, so one request yields at most one query even if the
                // reply takes several polls.
                m_need_request = false;
                if (GoogleIAB.isBillingSupported())
                {
                    GoogleIAB.queryInventory(IapUtil.m_real_product_id);
                }
            }
            yield return new WaitForSeconds(2f);
        }
    }

    public static void RequestIapProductList()
    {
        m_need_request = true;
    }

    public static void RequestIapProdectListSuc()
    {
        m_iap_init = true;
    }

    public IEnumerator CheckExceptionPurchase(IapGem iap_gem)
    {
        IapPurchase.m_is_delay_purchasing = true;
        yield return StartCoroutine(IapPurchase.DelayServerPuchase(iap_gem));
        IapPurchase.m_is_delay_purchasing = false;
    }
}
