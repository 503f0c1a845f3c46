using UnityEngine;

public class GamePlugin
{
    public GamePlugin()
    {

    }

    /// <summary>
    /// The second argument is passed through to Manager as is; its meaning is set there.
    /// </summary>
    public static void PluginRegister()
    {

        Manager.RegistPlugin("DataRefresh", 1);
        Manager.RegistPlugin("LogUtil", 1);

        Manager.RegistPlugin("Error", 0);
        Manager.RegistPlugin("AMeau", 0);
        Manager.RegistPlugin("Loading", 0);
        Manager.RegistPlugin("AccountLogin", 0);
        Manager.RegistPlugin("Maintain", 0);

    }
}
