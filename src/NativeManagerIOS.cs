/*
 * iOS NativeManager subclass with no overrides, so base no-ops apply.
 */
using UnityEngine;

public partial class PluginInterface
{
	public class NativeManagerIOS : NativeManager
	{
	}
}
