/*
 * Registers the client's startup plugins with Manager by name: two system plugins, DataRefresh and
 * LogUtil, and five UI plugins. The constructor does nothing; only the static PluginRegister has
 * an effect.
 */
using UnityEngine;

public class GamePlugin
{
    public GamePlugin()
    {

    }

    public static void PluginRegister()
    {

        Manager.RegistPlugin("DataRefresh", (int)Plugin.EnumPluginType.SYSTEM);
        Manager.RegistPlugin("LogUtil", (int)Plugin.EnumPluginType.SYSTEM);

        Manager.RegistPlugin("Error", (int)Plugin.EnumPluginType.UI);
        Manager.RegistPlugin("AMeau", (int)Plugin.EnumPluginType.UI);
        Manager.RegistPlugin("Loading", (int)Plugin.EnumPluginType.UI);
        Manager.RegistPlugin("AccountLogin", (int)Plugin.EnumPluginType.UI);
        Manager.RegistPlugin("Maintain", (int)Plugin.EnumPluginType.UI);

    }
}
