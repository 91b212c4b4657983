/*
 * Holds lazily created, static, process-wide services. On first access, each component getter adds
 * its component to a new GameObject and marks it DontDestroyOnLoad so it survives scene changes.
 * Game services, analytics and the native manager use their Android subclasses, while Billing and
 * the house-ad manager use their own types. Only GameServicesInstance calls Create itself.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class PluginInterface
{
	private static PluginInterface instance;
	private static GameServices gameServicesInstance = null;
	private static GoogleAnalytics googleAnalyticsInstance = null;
    private static AVHouseAdManager m_HouseAdInstance;
	/// <summary>
	/// Shared with Billing, which reads it in LoadSKUS and in each handler, so it must be populated
	/// before Billing's Create runs.
	/// </summary>
	public static List<AVIAP> products;
	private static Billing billingInstance;
	private static NativeManager nativeInstance;

    public static PluginInterfaceAndroid Instance
    {
        get
        {
            if (instance == null)
            {
                // Created with new, because this is a plain object rather than a component.
                instance = new PluginInterfaceAndroid();
            }
            return instance as PluginInterfaceAndroid;
        }
    }
	
	public static GameServices GameServicesInstance
	{
		get
		{
			if(gameServicesInstance == null)
			{
				gameServicesInstance = new GameObject().AddComponent<GameServicesAndroid>();
				gameServicesInstance.gameObject.name = "gameServicesManager";
				UnityEngine.Object.DontDestroyOnLoad(gameServicesInstance.gameObject);
				// Runs only when the instance is first created, so leaderboards load a single
				// time.
				gameServicesInstance.Create();
			}
			
			return gameServicesInstance;
		}
	}
	
	public static GoogleAnalytics GoogleAnalyticsInstance
	{
		get
		{
			if(googleAnalyticsInstance == null)
			{
				googleAnalyticsInstance = new GameObject().AddComponent<GoogleAnalyticsAndroid>();
			}
			// The name and DontDestroyOnLoad are reapplied on every access here, not only at
			// creation.
			googleAnalyticsInstance.gameObject.name = "googleAnalyticsManager";
			UnityEngine.Object.DontDestroyOnLoad(googleAnalyticsInstance.gameObject);
			
			return googleAnalyticsInstance;
		}
	}

    public static AVHouseAdManager HouseAdInstance
    {
        get
        {
            if (m_HouseAdInstance == null)
            {
                m_HouseAdInstance = new GameObject().AddComponent<AVHouseAdManager>();
                m_HouseAdInstance.gameObject.name = "AVHouseAdManager";
                UnityEngine.Object.DontDestroyOnLoad(m_HouseAdInstance.gameObject);
            }

            return m_HouseAdInstance;
        }
    }

	public static Billing BillingInstance
	{
		get
		{
			if(billingInstance == null)
			{
				// Create is not called here; callers must call it once products are set.
				billingInstance = new GameObject().AddComponent<Billing>();
			}
			billingInstance.gameObject.name = "BillingManager";
			UnityEngine.Object.DontDestroyOnLoad(billingInstance.gameObject);

			return billingInstance;
		}
	}

	public static NativeManager NativeInstance
	{
		get
		{
			if(nativeInstance == null)
			{
				nativeInstance = new GameObject().AddComponent<NativeManagerAndroid>();
				nativeInstance.gameObject.name = "AVNativeManager";
				UnityEngine.Object.DontDestroyOnLoad(nativeInstance.gameObject);
			}

			return nativeInstance;
		}
	}
}
