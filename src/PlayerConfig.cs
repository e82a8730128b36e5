/*
 * Static asset path settings for player resources. paths stays null until SetPaths runs, which
 * builds a new table mapping numeric ids to animation folders.
 */
using System.Collections;

public class PlayerConfig
{
    public const string ROOT = "Player/";
    public static string[] actions = { "idle,run,bekill,dead,kill,dazhao,dazhaoxuli,shifa,shengli,skill2,jump" };
    public const string ACTIONS = "idle,run,bekill,dead,kill,dazhao,dazhaoxuli,shifa,shengli,skill2,jump";
    private const string PREX = "Player/Animations/";

    public const string BONEPATH = "Player/Bones/";
    public const string WEAPONPATH = "Player/Weapons/";
    public const string TEXTUREPATH = "Player/Textures/";
    public static Hashtable paths = null;

    public static void SetPaths()
    {
        paths = new Hashtable();

        // Id 100 maps to Player/Animations/Knife/.
        paths.Add(100, PREX + "Knife/");
        paths.Add(101, PREX + "Gun/");

    }


}
