/*
 * Base analytics component; every method does nothing until a platform subclass overrides it.
 */
using UnityEngine;

public partial class PluginInterface
{
	public class GoogleAnalytics : MonoBehaviour
	{
		
		public void Create()
		{
		}

		public virtual void LogEvent(string category, string action, string opt_label, long opt_value)
		{
			
		}

		public virtual void LogPageView(string page)
		{
		}

		public virtual void Dispatch()
		{
		}
	}
}
