/*
 * Creates one shared Purchaser on the first Awake, starts store setup, and keeps this object
 * across scene loads; setLocalPrice forwards to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class IapSingletonController : MonoBehaviour
{
    public static Purchaser m_singleton;

    void Awake()
    {
        if(m_singleton == null)
        {
            m_singleton = new Purchaser();
            m_singleton.InitializePurchasing();
            DontDestroyOnLoad(gameObject);
        }
    }
    public void setLocalPrice()
    {
        m_singleton.setLocalizionPrice();
    }
}
