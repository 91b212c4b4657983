/*
 * Empty PluginInterface subclass that PluginInterface.Instance creates and returns.
 */
using UnityEngine;

public class PluginInterfaceAndroid : PluginInterface {

}
