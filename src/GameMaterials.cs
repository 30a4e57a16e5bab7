/*
 * Copies the material arrays and the two single materials set in the Unity inspector on this
 * component into static fields during Awake, so other scripts can read them by class name.
 * Tutorial, for example, hands GameMaterials.QADaily_Materials to the texture loader. The statics
 * stay null until Awake runs. If a second instance wakes, its values overwrite the earlier ones.
 * DontDestroyOnLoad then keeps the object alive across scene loads.
 */
using UnityEngine;

public class GameMaterials : MonoBehaviour {
    /// <summary>
    /// Static mirrors of the instance fields below, written in Awake and read by other scripts.
    /// </summary>
    public static Material[] Menu_Materials;
    public static Material[] Coin_Materials;
    public static Material[] Setting_Materials;
    public static Material[] Level_Materials;
    public static Material[] PersonalInfo_Materials;
    public static Material[] History_Materials;
    public static Material[] Leaderboard_Materials;
    public static Material[] Country_Materials;
    public static Material[] Quest_Materials;
    public static Material[] SignIn_Materials;
    public static Material[] QADaily_Materials;
    public static Material[] Purchase_Materials;
    public static Material[] Event_Materials;
    public static Material[] Alliance_Materials;
    public static Material[] Building_Materials;
    public static Material[] Gameplay_Materials;
    public static Material Dark_Material;
    public static Material Light_Material;
    /// <summary>
    /// Instance fields filled in the inspector. They are only the source for the statics and are
    /// not read anywhere else here.
    /// </summary>
    public Material[] menu_Materials;
    public Material[] coin_Materials;
    public Material[] setting_Materials;
    public Material[] level_Materials;
    public Material[] personalInfo_Materials;
    public Material[] history_Materials;
    public Material[] leaderboard_Materials;
    public Material[] country_Materials;
    public Material[] quest_Materials;
    public Material[] signIn_Materials;
    public Material[] qADaily_Materials;
    public Material[] purchase_Materials;
    public Material[] event_Materials;
    public Material[] alliance_Materials;
    public Material[] building_Materials;
    public Material[] gameplay_Materials;
    public Material dark_Material;
    public Material light_Material;
    /// <summary>
    /// Awake on objects present at scene load runs before any Start, so scripts reading these
    /// statics in their own Start on that load find them assigned.
    /// </summary>
    void Awake() {
        Menu_Materials = menu_Materials;
        Coin_Materials = coin_Materials;
        Setting_Materials = setting_Materials;
        Level_Materials = level_Materials;
        PersonalInfo_Materials = personalInfo_Materials;
        History_Materials = history_Materials;
        Leaderboard_Materials = leaderboard_Materials;
        Country_Materials = country_Materials;
        Quest_Materials = quest_Materials;
        SignIn_Materials = signIn_Materials;
        QADaily_Materials = qADaily_Materials;
        Purchase_Materials = purchase_Materials;
        Event_Materials = event_Materials;
        Alliance_Materials = alliance_Materials;
        Building_Materials = building_Materials;
        Gameplay_Materials = gameplay_Materials;
        Dark_Material = dark_Material;
        Light_Material = light_Material;
        // Keeping the object across scene loads keeps the referenced materials alive with it.
        DontDestroyOnLoad(this.gameObject);
    }
}
