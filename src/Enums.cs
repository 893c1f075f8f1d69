/// <summary>
/// Fruit weapons; a value is an index into WeaponsAsset.Collection (and the store's Fruits).
/// </summary>
public enum WeaponType
{
    Pistol = 0
}

/// <summary>
/// Bots of the bot tree; the name of each is its localisation key. Bots.GetRandBot draws 0 to 10.
/// </summary>
public enum BotsID
{
    Bot_0, Bot_1, Bot_2, Bot_3, Bot_4, Bot_5, Bot_6, Bot_7, Bot_8, Bot_9, Bot_10
}

/// <summary>
/// State of a bot in the tree (none: locked, reback: open, forward: beaten), and of a transition.
/// </summary>
public enum ActionState
{
    none,
    forward,
    reback
}

/// <summary>
/// Animation direction of a menu panel or a button press.
/// </summary>
public enum Action_UI
{
    none,
    forward,
    reback
}

/// <summary>
/// Who drives a HUD or a Gun: the local player, a local bot, or a player over the network.
/// </summary>
public enum ControlMODE
{
    PLAYER,
    AUTO_ENEMY,
    AUTO_NET_ENEMY
}

/// <summary>
/// Action of a game message, sent after the sender's ID.
/// </summary>
public enum gameAction
{
    playerControl,
    gunControl,
    damager,
    ask,
    answer,
    inicialization
}

public enum NetworkMode
{
    Offline,
    Online,
    OfflineSerch
}

public enum NetSDKType
{
}

public static class MatcMakingProperties
{
    public enum PlayerCount
    {
        x2 = 2,
        x3 = 3,
        x4 = 4
    }
}
