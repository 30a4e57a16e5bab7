// The three scenes and the pooled prefabs that the game's unwritten scene files would hold: one root
// per script, plus the minimal layout each script indexes or switches on (arrays, named children,
// buttons where the handlers read them, cameras, colliders). Everything else is left to
// Engine.Build, which fills null object fields with children named after them.
//
// Trees are written as  name[:kind+kind][@x,y[,z]][(children)]  with siblings separated by spaces.
// Kinds: text (TextMesh), tk (tk2dTextMesh), sprite/sliced/clipped/tiled (tk2d sprites), button
// (BoxCollider + tk2dButton), collider, avatar (SpriteRenderer with front_Frame and back_Frame), anim
// (Animation), queue (SetRenderQueue), order (ChangeTextOrder), shader (ChangeTextRenderer), fade
// (TransparencyAnimation), hit (a gameplay button the touch ray hits), off (inactive).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Builds each scene's objects from the tree notation and wires them into the game's scripts. Every
/// builder that makes buttons ends with Take, so a button goes to whichever screen was being built
/// when it was made. Scripts added through Script are queued and get their empty serialized fields
/// filled once the scene or prefab is complete.
/// </summary>
static class Scenes
{
    /// <summary>
    /// Buttons created by the button kind since the last Take or clear, in the order their nodes
    /// appear in the tree strings, depth first. Take hands this list to a screen and empties it.
    /// </summary>
    static readonly List<tk2dButton> made = new List<tk2dButton>();
    /// <summary>
    /// Scripts added through Script while a scene or prefab is built. Scene and Done run
    /// Deserialize on each and then empty the list.
    /// </summary>
    static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();

    public static void Register()
    {
        // Each level number maps to a builder wrapped in Scene, so the shared lists start empty
        // and every script created is deserialized when the build returns.
        Engine.RegisterScene(0, () => Scene(Boot));
        Engine.RegisterScene(1, () => Scene(StartUp));
        Engine.RegisterScene(2, () => Scene(MainScene));
    }

    static void Scene(System.Action build)
    {
        // Clearing first keeps buttons left from an earlier build from being handed to this
        // scene's first Take.
        made.Clear();
        scripts.Clear();
        build();
        // This runs after the whole build, so only fields the builders left null get defaults. A
        // field assigned anywhere in the builder keeps its value, because Deserialize skips
        // non-null fields.
        foreach (MonoBehaviour s in scripts) Deserialize(s);
        scripts.Clear();
    }

    // ---- scene 0: boot ----
    static void Boot()
    {
        // Each scene builds its own tagged camera first.
        Cam();
        Root<Initialization>("Initialization");
        // GameMaterials gets one single-material array per texture group; the group name is the
        // material's name.
        GameMaterials m = Root<GameMaterials>("GameMaterials");
        // One material per texture group, so StartLoadingTextures loads "<Group>_1_<HD|UHD>".
        m.menu_Materials = Mats("Menu"); m.coin_Materials = Mats("Coin"); m.setting_Materials = Mats("Setting");
        m.level_Materials = Mats("Level"); m.personalInfo_Materials = Mats("PersonalInfo"); m.history_Materials = Mats("History");
        m.leaderboard_Materials = Mats("Leaderboard"); m.country_Materials = Mats("Countries"); m.quest_Materials = Mats("Quest");
        m.signIn_Materials = Mats("SignIn"); m.qADaily_Materials = Mats("Q&A&Daily"); m.purchase_Materials = Mats("Purchase");
        m.event_Materials = Mats("Event"); m.alliance_Materials = Mats("Alliance"); m.building_Materials = Mats("Buildings");
        m.gameplay_Materials = Mats("Gameplay");
        Root<LogRouter>("LogRouter");
    }

    // ---- scene 1: start-up loading ----
    static void StartUp()
    {
        Cam();
        // The start-up scene holds only a camera and the StartUpLoading root.
        Root<StartUpLoading>("StartUpLoading");
    }

    // ---- scene 2: main ----
    static void MainScene()
    {
        // The camera is kept so Manager can reference it directly rather than through a lookup.
        Camera cam = Cam();
        // The prefab factories are registered on a pool created here. Each registration passes a
        // function that builds one fresh instance per call, so nothing is spawned at this point.
        Prefabs(PoolManager.Pools.Create("CardSpawner"));

        Manager manager = Root<Manager>("Manager");
        manager.main_Camera = cam;
        // Tree returns its first node, here the avatar itself, which carries the SpriteRenderer
        // and its two frame children.
        manager.profile_Sprite = Tree(manager.transform, "profile_Sprite:avatar").GetComponent<SpriteRenderer>();
        // A 129 by 129 texture at 100 pixels per unit gives a default avatar 1.29 units square,
        // pivoted at its centre.
        manager.profile_Sprite.sprite = Sprite.Create(new Texture2D(129, 129) { name = "DefaultAvatar" }, new Rect(0, 0, 129, 129), new Vector2(0.5f, 0.5f), 100f);
        // The clip array is filled here; left null, Deserialize would give Manager an empty array.
        manager.effect_Clips = new[] { new AudioClip { name = "Button" }, new AudioClip { name = "Deal" }, new AudioClip { name = "SignIn" } };

        // The menu is built first and passed on, since GamePlay stores its GameObject. The
        // builders below that make buttons each finish with their own Take. The ones that don't,
        // such as GamePlay, PopUp's neighbours Toast and Loading, make none, so the call order
        // does not change which screen gets which buttons.
        Menu menu = MenuScreen();
        Level(); Setting(); Rename(); PersonalInfo(); History(); Leaderboard(); Opponent(); SignIn(); Tutorial();
        // Purchase writes the pack price and currency text meshes into Manager, so it needs the
        // Manager built above.
        Quests(); Purchase(manager); Events(); Alliance(); Building(); GamePlay(menu); GameOver();
        Root<BackgroundQuery>("BackgroundQuery");
        PopUp();
        Toast();
        // Loading.Awake positions its parent.
        Loading loading = Script<Loading>(Tree(Go("Loading").transform, "Loading:anim").gameObject);
        // The Animation comes from the anim kind given to the child in the tree string.
        loading.self_Anim = loading.GetComponent<Animation>();
    }

    static Menu MenuScreen()
    {
        Menu menu = Root<Menu>("Menu");
        Transform m = menu.transform;
        // The bars slide to the screen's edges; btn_setting is renamed btn_home on the other screens.
        Tree(m, "Currency_Anchor(Coins:tk Coin Gems:tk Gem btn_Coin:button btn_Diamond:button btn_Purchase:button btn_setting:button+sprite) " +
                "Personal_Anchor(Name:text btn_Personal:button btn_Rename:button) " +
                "Buttons(btn_Play:button btn_More:button(Tip(Number:text)) btn_Daily:button btn_Quest:button(Tip) btn_Alliance:button(Tip) " +
                "btn_Building:button(Tip) btn_Event:button(Tip) btn_Leaderboard:button btn_Tutorial:button) Logo");
        // Obj and At throw if a name in the tree string changes, so these lookups must be kept in
        // step with the layout above.
        menu.currency_Obj = Obj(m, "Currency_Anchor"); menu.personal_Obj = Obj(m, "Personal_Anchor");
        menu.button_Obj = Obj(m, "Buttons"); menu.logo_Obj = Obj(m, "Logo");
        menu.currency_Text = At<tk2dTextMesh>(m, "Currency_Anchor/Coins"); menu.coin_Transform = At(m, "Currency_Anchor/Coin");
        menu.gem_Text = At<tk2dTextMesh>(m, "Currency_Anchor/Gems"); menu.gem_Transform = At(m, "Currency_Anchor/Gem");
        menu.home_Sprite = At<tk2dSprite>(m, "Currency_Anchor/btn_setting");
        menu.name_Text = At<TextMesh>(m, "Personal_Anchor/Name");
        menu.play_Transform = At(m, "Buttons/btn_Play"); menu.more_Transform = At(m, "Buttons/btn_More"); menu.daily_Transform = At(m, "Buttons/btn_Daily");
        menu.more_Tip_Obj = Obj(m, "Buttons/btn_More/Tip"); menu.more_Tip_TextMesh = At<TextMesh>(m, "Buttons/btn_More/Tip/Number");
        menu.questTip_Transform = At(m, "Buttons/btn_Quest/Tip"); menu.allianceTip_Transform = At(m, "Buttons/btn_Alliance/Tip");
        menu.buildingTip_Transform = At(m, "Buttons/btn_Building/Tip"); menu.eventsTip_Transform = At(m, "Buttons/btn_Event/Tip");
        // Fifteen buttons, all made since the scene began, go to the menu in tree order: btn_Coin,
        // btn_Diamond, btn_Purchase and btn_setting first, then btn_Personal and btn_Rename, then
        // the nine under Buttons, ending with btn_Tutorial.
        menu.buttons = Take();
        return menu;
    }

    static void Level()
    {
        Level level = Root<Level>("Level");
        level.level_Obj = Page(level, "level_Obj");
        // Previous, current and next stage: UpdateText renames each panel to its stage id, which
        // btn_Level reads from its parent.
        const string panel = "(Texts(Section:text Price:text Entry:text Condition:text PerCard:text) btn_Level:button)";
        // Current has no @, so it stays at the origin between Previous at x -3.5 and Next at x
        // 3.5.
        Tree(level.level_Obj.transform, "Previous@-3.5,0" + panel + " Current" + panel + " Next@3.5,0" + panel);
        // Kids returns the panels in build order: Previous, Current, Next.
        level.level_Transforms = Kids(level.level_Obj.transform);
        // Three btn_Level buttons, one per panel, in the same order.
        level.buttons = Take();
    }

    static void Setting()
    {
        Setting s = Root<Setting>("Setting");
        s.setting_Obj = Page(s, "setting_Obj");
        // The sprites are the buttons (btn_Leave is renamed btn_Home in a game); labels are their "Text".
        Transform p = Tree(s.setting_Obj.transform, "setting_Transform(Title btn_Music:button+sprite(Text) btn_Effect:button+sprite(Text) " +
            "btn_Speed:button+sprite(Text) btn_History:button+sprite(Text) btn_Leave:button+sprite(Text) btn_Support:button(Text) " +
            "btn_EN_US:button+sprite btn_ZH_TW:button+sprite btn_Exit:button)");
        // p is setting_Transform, the first node of the tree, and every lookup below is relative
        // to it.
        s.setting_Transform = p; s.title_Transform = At(p, "Title");
        s.music_Sprite = At<tk2dSprite>(p, "btn_Music"); s.music_Transform = At(p, "btn_Music/Text");
        s.sfx_Sprite = At<tk2dSprite>(p, "btn_Effect"); s.sfx_Transform = At(p, "btn_Effect/Text");
        s.speed_Sprite = At<tk2dSprite>(p, "btn_Speed"); s.speed_Transform = At(p, "btn_Speed/Text");
        s.history_Sprite = At<tk2dSprite>(p, "btn_History"); s.history_Transform = At(p, "btn_History/Text");
        s.home_Sprite = At<tk2dSprite>(p, "btn_Leave"); s.home_Transform = At(p, "btn_Leave/Text");
        s.support_Tranfsorm = At(p, "btn_Support/Text");
        s.us_Sprite = At<tk2dSprite>(p, "btn_EN_US"); s.tw_Sprite = At<tk2dSprite>(p, "btn_ZH_TW");
        // Nine buttons in tree order, from btn_Music to btn_Exit.
        s.buttons = Take();
    }

    static void Rename()
    {
        Rename r = Root<Rename>("Rename");
        r.rename_Obj = Page(r, "rename_Obj");
        // Rename finds btn_Rename under rename_Obj.
        r.rename_Transform = Tree(r.rename_Obj.transform, "rename_Transform(InputField:button(Text:text) btn_Exit:button) btn_Rename:button");
        r.inputField_TextMesh = At<TextMesh>(r.rename_Transform, "InputField/Text");
        // Three buttons: InputField, btn_Exit, btn_Rename.
        r.buttons = Take();
    }

    static void PersonalInfo()
    {
        PersonalInfo pi = Root<PersonalInfo>("PersonalInfo");
        pi.personal_Obj = Page(pi, "personal_Obj");
        pi.personal_Transform = Tree(pi.personal_Obj.transform, "personal_Transform(self_Sprite:avatar btn_Rename:button btn_AvatarFrame:button btn_Exit:button)");
        pi.self_Sprite = At<SpriteRenderer>(pi.personal_Transform, "self_Sprite");
        pi.buttons = Take();
    }

    static void History()
    {
        History h = Root<History>("History");
        h.history_Obj = Page(h, "history_Obj");
        h.history_Transform = Tree(h.history_Obj.transform, "history_Transform(List btn_Exit:button)");
        h.historyListParent_Transforms = At(h.history_Transform, "List");
        h.buttons = Take();
    }

    static void Leaderboard()
    {
        Leaderboard lb = Root<Leaderboard>("Leaderboard");
        lb.leaderboard_Obj = Page(lb, "leaderboard_Obj");
        // The opponent's quick info opens from a row (whose name is the rank); a touch outside
        // Leaderboard_Info closes it. The tabs and the player's own line sit above the rows, clear of
        // them; the tabs show "<name>_Press" and their "Back" when chosen.
        Tree(lb.leaderboard_Obj.transform, "opponent_Obj:off(opponent_Transform(Leaderboard_Info:button@0,0,-1 Photo:avatar Name:text Level:text " +
            "WinRate:text btn_Opponent:button+sprite@0,-0.7,-1)) leaderboard_Transform(btn_Coin:button+sprite@2.5,2.6(Coin:text Back) " +
            "btn_All_Level:button+sprite@4,2.6(Level:text Back) SelfStat@0,2(Name:text+shader(Shadow:text) Rank:text+shader(Shadow:text) Value:text+shader(Shadow:text)) List)");
        // o is the inner opponent_Transform. Its parent opponent_Obj is the inactive node, reached
        // below through o.parent.
        Transform o = At(lb.leaderboard_Obj.transform, "opponent_Obj/opponent_Transform"), p = At(lb.leaderboard_Obj.transform, "leaderboard_Transform");
        // The info panel's collider is widened to 3 by 2 by 1. Like btn_Opponent, it sits at z -1,
        // nearer the camera at z -100 than anything left at z 0.
        At<BoxCollider>(o, "Leaderboard_Info").size = new Vector3(3, 2, 1);
        lb.opponent_Obj = o.parent.gameObject; lb.opponent_Transform = o; lb.opponent_Sprite = At<SpriteRenderer>(o, "Photo");
        lb.name_TextMesh = At<TextMesh>(o, "Name"); lb.level_TextMesh = At<TextMesh>(o, "Level"); lb.winRate_TextMesh = At<TextMesh>(o, "WinRate");
        lb.opponentButton_Sprite = At<tk2dSprite>(o, "btn_Opponent");
        lb.leaderboard_Transform = p; lb.button_Transforms = new[] { At(p, "btn_Coin"), At(p, "btn_All_Level") };
        lb.selfStat_Transform = At(p, "SelfStat"); lb.leaderboardListParent_Transform = At(p, "List");
        // Four buttons: Leaderboard_Info, btn_Opponent, btn_Coin, btn_All_Level.
        lb.buttons = Take();
        // The flags: "default" (id 0, an unknown country) and the country codes the server gives.
        lb.sprite_Data = Tree(lb.transform, "Countries").gameObject.AddComponent<tk2dSpriteCollectionData>();
        // Sixteen definitions, indexed in the order of this string.
        lb.sprite_Data.spriteDefinitions = "default tw hk mo cn sg my jp kr th ph id vn us ca gb au".Split(' ').Select(n => new tk2dSpriteDefinition { name = n }).ToArray();
    }

    static void Opponent()
    {
        Opponent op = Root<Opponent>("Opponent");
        op.opponent_Obj = Page(op, "opponent_Obj");
        op.opponent_Transform = Tree(op.opponent_Obj.transform, "opponent_Transform(Photo:avatar btn_Exit:button)");
        op.opponent_Sprite = At<SpriteRenderer>(op.opponent_Transform, "Photo");
        op.buttons = Take();
    }

    static void SignIn()
    {
        SignIn s = Root<SignIn>("SignIn");
        s.signIn_Obj = Page(s, "signIn_Obj");
        s.signIn_Transform = Tree(s.signIn_Obj.transform, "signIn_Transform(Title:text Notice:text Reminder_1:text Reminder_2:text SevenDays(List) ThirtyDays(List) btn_Exit:button)");
        s.notice_TextMeshes = new[] { At<TextMesh>(s.signIn_Transform, "Notice") };
        s.title_TextMeshes = new[] { At<TextMesh>(s.signIn_Transform, "Title") };
        s.reminder_1_TextMesh = At<TextMesh>(s.signIn_Transform, "Reminder_1"); s.reminder_2_TextMesh = At<TextMesh>(s.signIn_Transform, "Reminder_2");
        s.sevenDay_Transform = At(s.signIn_Transform, "SevenDays");
        s.thirtyDay_Transform = At(s.signIn_Transform, "ThirtyDays");
        // Cells "1".."N", each with its own btn_On (only today's is shown, so only its
        // TransparencyAnimation runs: today's sign sprites "on"); days 1, 7 and 30 keep their gem
        // reward text, the others show the stage's coins.
        const string cell = "(sign_A_:sprite sign_a_:sprite sign_B_:sprite sign_b_:sprite Value:tk Title:text Check Arrow:sprite btn_On:button+sprite+fade)";
        // Both calendars get the same cell layout: 7 cells for the first and 30 for the second,
        // named by day number.
        foreach (Transform cal in new[] { s.sevenDay_Transform, s.thirtyDay_Transform })
        {
            Transform list = At(cal, "List");
            // The reward test does not depend on the calendar, so day 7 of the thirty-day calendar
            // also gets "100". Every cell other than days 1, 7 and 30 gets an empty text.
            for (int d = 1; d <= (cal == s.sevenDay_Transform ? 7 : 30); d++)
                At<tk2dTextMesh>(Tree(list, d + ":anim" + cell), "Value").text = d == 1 ? "5" : d == 7 || d == 30 ? "100" : "";
        }
        // Thirty-eight buttons. btn_Exit was built with signIn_Transform and comes first, then the
        // 37 btn_On cells, with the seven-day ones before the thirty-day ones.
        s.buttons = Take();
    }

    static void Tutorial()
    {
        Tutorial t = Root<Tutorial>("Tutorial");
        // Icon_Default and Icon are direct children of the Tutorial root, outside every page.
        t.icon_Sprites = new[] { Tree(t.transform, "Icon_Default:sprite").GetComponent<tk2dSprite>(), Tree(t.transform, "Icon:sprite").GetComponent<tk2dSprite>() };
        t.main_Obj = Page(t, "main_Obj"); t.coin_Obj = Page(t, "coin_Obj"); t.diamond_Obj = Page(t, "diamond_Obj"); t.howToPlay_Obj = Page(t, "howToPlay_Obj");
        t.main_Transform = Tree(t.main_Obj.transform, "main_Transform(btn_Coin:button btn_Diamond:button btn_HowToPlay:button)");
        // Cards are named by their Daily text keys; each leads to its source.
        const string card = "(Title:text+order(Outline:text) Content:text+order(Outline:text)";
        // card leaves its parenthesis open, and the text after it adds the card's button and
        // closes it, as in Coin_1(Title… Content… btn_GoToExchange:button). Diamond_4 is closed
        // without a button.
        t.coin_Transform = Tree(t.coin_Obj.transform, "coin_Transform(Coin_1" + card + " btn_GoToExchange:button) Coin_2" + card + " btn_GoToSignIn:button) " +
            "Coin_3" + card + " btn_GoToQuest:button) Coin_4" + card + " btn_GoToChest:button) btn_Exit:button)");
        t.diamond_Transform = Tree(t.diamond_Obj.transform, "diamond_Transform(Diamond_1" + card + " btn_GoToPurchase:button) Diamond_2" + card +
            " btn_GoToMission:button) Diamond_3" + card + " btn_GoToFriend:button) Diamond_4" + card + ") btn_Exit:button)");
        // The prefix filter drops btn_Exit, the last child of each list.
        t.coin_Transforms = Kids(t.coin_Transform).Where(c => c.name.StartsWith("Coin_")).ToArray();
        t.diamond_Transforms = Kids(t.diamond_Transform).Where(c => c.name.StartsWith("Diamond_")).ToArray();
        t.howToPlay_Transform = Tree(t.howToPlay_Obj.transform, "howToPlay_Transform(Title:text tutorial_Transform(Rules:text) btn_Exit:button)");
        t.tutorialTitle_TextMesh = At<TextMesh>(t.howToPlay_Transform, "Title"); t.tutorial_Transform = At(t.howToPlay_Transform, "tutorial_Transform");
        t.tutorial_TextMesh = At<TextMesh>(t.howToPlay_Transform, "tutorial_Transform/Rules");
        // Thirteen buttons: the three main ones, four coin cards plus exit, three diamond cards
        // plus exit, then the how-to-play exit.
        t.buttons = Take();
    }

    static void Quests()
    {
        Quests q = Root<Quests>("Quests");
        q.main_Obj = Page(q, "main_Obj"); q.quests_Obj = Page(q, "quests_Obj");
        // Title and Description are named by their DailyQuest text keys.
        q.main_Transform = Tree(q.main_Obj.transform, "main_Transform(Title:text Description:text btn_DailyQuest:button(Tip) btn_SignIn:button(Tip))");
        q.localization_TextMeshes = new[] { At<TextMesh>(q.main_Transform, "Title"), At<TextMesh>(q.main_Transform, "Description") };
        q.questIcon_Transform = At(q.main_Transform, "btn_DailyQuest/Tip"); q.signInIcon_Transform = At(q.main_Transform, "btn_SignIn/Tip");
        // Panels "1".."4" (4 is the VIP slot): btn_Change and btn_GetReward read the name two levels up.
        const string panel = "(Background:sliced(Deco_:tiled) Normal(Name:text Exp(Progress:text ExpBar:clipped) Icon:sprite Rewards(Title:text Value:text) " +
            "btn_Change:button(Change_:sprite Value:text Icon) btn_GetReward:button(GetReward_:sprite)) VIP:button(Message:text Icon))";
        // The panels step down by 1.3 units each: y 2, 0.7, -0.6, -1.9.
        q.quests_Transform = Tree(q.quests_Obj.transform, "quests_Transform(1@0,2" + panel + " 2@0,0.7" + panel + " 3@0,-0.6" + panel + " 4@0,-1.9" + panel + " btn_Exit:button)");
        // Take(4) keeps the four panels and leaves out btn_Exit, the fifth child.
        q.quest_Transforms = Kids(q.quests_Transform).Take(4).ToArray();
        // Fifteen buttons: btn_DailyQuest and btn_SignIn, then btn_Change, btn_GetReward and VIP
        // for each panel in turn, then btn_Exit.
        q.buttons = Take();
    }

    static void Purchase(Manager manager)
    {
        Purchase pu = Root<Purchase>("Purchase");
        pu.icon_Sprites = new[] { Tree(pu.transform, "Icon_Default:sprite").GetComponent<tk2dSprite>(), Tree(pu.transform, "Icon:sprite").GetComponent<tk2dSprite>() };
        pu.main_Obj = Page(pu, "main_Obj"); pu.coin_Obj = Page(pu, "coin_Obj"); pu.diamond_Obj = Page(pu, "diamond_Obj"); pu.avatarFrame_Obj = Page(pu, "avatarFrame_Obj");
        pu.main_Transform = Tree(pu.main_Obj.transform, "main_Transform(btn_Coin:button btn_Diamond:button btn_AvatarFrame:button)");
        // Coin exchange "1".."5" and gem packs "1".."6" (6 is the offer wall): btn_Exchange and btn_Buy
        // read their parent's name. The store's prices (pile..crate) go on the packs 1..5.
        const string exchange = "(Coin:text Price:text btn_Exchange:button)", pack = "(Price:text Currency:text btn_Buy:button)";
        pu.coin_Transform = Tree(pu.coin_Obj.transform, "coin_Transform(1" + exchange + " 2" + exchange + " 3" + exchange + " 4" + exchange + " 5" + exchange + ")");
        // Pack 6 holds only its button, with no Price or Currency child.
        pu.diamond_Transform = Tree(pu.diamond_Obj.transform, "diamond_Transform(1" + pack + " 2" + pack + " 3" + pack + " 4" + pack + " 5" + pack + " 6(btn_Buy:button))");
        pu.coin_Transforms = Kids(pu.coin_Transform);
        pu.diamond_Transforms = Kids(pu.diamond_Transform);
        // Take(5) stops before pack 6, where At would throw for lack of a Price child.
        TextMesh[] prices = pu.diamond_Transforms.Take(5).Select(c => At<TextMesh>(c, "Price")).ToArray();
        // Index i holds pack i+1, so pile is pack 1 and crate is pack 5.
        manager.pilePrice = prices[0]; manager.pouchPrice = prices[1]; manager.bagPrice = prices[2]; manager.boxPrice = prices[3]; manager.cratePrice = prices[4];
        manager.currencySign = pu.diamond_Transforms.Take(5).Select(c => At<TextMesh>(c, "Currency")).ToArray();
        // Five frames a page (scaled to fit the screen), pages "1".."12".
        pu.avatarFrame_Transform = Tree(pu.avatarFrame_Obj.transform, "avatarFrame_Transform(List Pages@0,-2.8(" +
            string.Join(" ", Enumerable.Range(1, 12).Select(i => i + ":sprite")) + "))");
        pu.avatarFrameParent_Transform = At(pu.avatarFrame_Transform, "List");
        // Scaling avatarFrame_Obj to 0.8 shrinks everything under it, the list and page markers
        // included.
        pu.avatarFrame_Obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        pu.page_Transform = At(pu.avatarFrame_Transform, "Pages");
        // Fourteen buttons: three on the main page, five btn_Exchange, six btn_Buy.
        pu.buttons = Take();
    }

    static void Events()
    {
        Events ev = Root<Events>("Events");
        // The banners are the buttons; an event's sprite sits on its enter button (renamed
        // btn_Next_EventNN while the event is pending).
        const string banner = "(Lock(Description:text Text:text Timer:text) Ready(ready_:sprite) Banner(Title:text))";
        Transform all = Tree(ev.transform, "events_Obj(main_Obj:off(main_Transform(btn_Event01:button" + banner + " btn_Event02:button" + banner + ")) " +
            "event01_Obj:off(freeGem_Transform(Tab List Self btn_Enter_Event01:button(Sprite:sprite))) " +
            "event02_Obj:off(competition_Transform(btn_Rank:button+sprite(Back Rank) btn_RankReward:button+sprite(Back Rank) List(Rows) " +
            "Reward_List(Participate) Self btn_Enter_Event02:button(Sprite:sprite) btn_Comp_GetReward:button(get_price_:sprite))))");
        // all is events_Obj, the first node. Every screen under it starts inactive.
        ev.events_Obj = all.gameObject;
        ev.main_Obj = Obj(all, "main_Obj"); ev.event01_Obj = Obj(all, "event01_Obj"); ev.event02_Obj = Obj(all, "event02_Obj");
        ev.main_Transform = At(all, "main_Obj/main_Transform");
        ev.mainFreeGem_Transform = At(ev.main_Transform, "btn_Event01"); ev.mainCompetition_Transform = At(ev.main_Transform, "btn_Event02");
        // Tip is added after the tree, as the last child of btn_Event02.
        ev.eventIcon_Transform = Tree(ev.mainCompetition_Transform, "Tip");
        Transform f = ev.freeGem_Transform = At(all, "event01_Obj/freeGem_Transform");
        ev.event01Tab_Transform = At(f, "Tab"); ev.event01_Transform = At(f, "List"); ev.event01Text_Transform = At(f, "Self");
        ev.event01_Sprite = At<tk2dSprite>(f, "btn_Enter_Event01/Sprite");
        Transform c = ev.competition_Transform = At(all, "event02_Obj/competition_Transform");
        ev.event02_Transform = At(c, "List/Rows"); ev.participationText_Transform = At(c, "Reward_List/Participate");
        ev.event02Text_Transform = At(c, "Self"); ev.event02_Sprite = At<tk2dSprite>(c, "btn_Enter_Event02/Sprite");
        ev.rewardButton_Transform = At(c, "btn_Comp_GetReward");
        // Seven buttons in tree order: the two banners, btn_Enter_Event01, btn_Rank,
        // btn_RankReward, btn_Enter_Event02, btn_Comp_GetReward.
        ev.buttons = Take();
    }

    static void Alliance()
    {
        Alliance a = Root<Alliance>("Alliance");
        // Descriptions are named by their Alliance text keys; btn_Open reads its chest's name; the
        // labels of add_Transform's children are found by name. Toasts show under alliance_Transform.
        const string chest = "(Text:text Icon:sprite btn_Open:button+sprite(Open_:sprite Counter:tk) Title:text)";
        Transform all = Tree(a.transform, "alliance_Obj(alliance_Transform background_Obj:off " +
            "main_Obj:off(main_Transform(btn_Allies:button(Tip) btn_Storage:button(Tip) btn_Add:button Allies_Description:text Storage_Description:text Add_Description:text)) " +
            "allies_Obj:off(allies_Transform(Total(Value:text) None(Text:text) List btn_Upgrade_Allies:button)) " +
            "storage_Obj:off(storage_Transform(Normal" + chest + " VIP" + chest + " btn_Upgrade_Coin:button btn_Upgrade_Gem:button)) " +
            "add_Obj:off(add_Transform(Share(Text:text btn_Share:button) Refresh(Text:text btn_Refresh:button) EnterID:button(Text:text) btn_Send:button List)))");
        a.alliance_Obj = all.gameObject; a.alliance_Transform = At(all, "alliance_Transform"); a.background_Obj = Obj(all, "background_Obj");
        a.main_Obj = Obj(all, "main_Obj"); a.allies_Obj = Obj(all, "allies_Obj"); a.storage_Obj = Obj(all, "storage_Obj"); a.add_Obj = Obj(all, "add_Obj");
        Transform m = a.main_Transform = At(all, "main_Obj/main_Transform");
        a.alliesIcon_Transform = At(m, "btn_Allies/Tip"); a.storageIcon_Transform = At(m, "btn_Storage/Tip");
        // The array keeps the order Allies, Storage, Add.
        a.description_TextMeshes = new[] { At<TextMesh>(m, "Allies_Description"), At<TextMesh>(m, "Storage_Description"), At<TextMesh>(m, "Add_Description") };
        a.allies_Transform = At(all, "allies_Obj/allies_Transform"); a.alliesList_Transform = At(a.allies_Transform, "List");
        Transform s = a.storage_Transform = At(all, "storage_Obj/storage_Transform");
        a.normalChest_Transform = At(s, "Normal"); a.vipChest_Transform = At(s, "VIP");
        a.coinChestTitle_TextMesh = At<TextMesh>(s, "Normal/Title"); a.gemChestTitle_TextMesh = At<TextMesh>(s, "VIP/Title");
        Transform d = a.add_Transform = At(all, "add_Obj/add_Transform");
        a.refresh_Obj = Obj(d, "Refresh"); a.inviteCode_TextMesh = At<TextMesh>(d, "EnterID/Text"); a.addList_Transform = At(d, "List");
        // Twelve buttons: three on main, btn_Upgrade_Allies, the two chests' btn_Open with both
        // upgrade buttons, then Share, Refresh, EnterID and btn_Send.
        a.buttons = Take();
    }

    static void Building()
    {
        Building b = Root<Building>("Building");
        b.building_Obj = Page(b, "building_Obj");
        b.building_Transform = Tree(b.building_Obj.transform, "building_Transform");
        // One building per save entry, named by its key, 5 units apart along the swipe strip.
        const string building = "(Level(Level:text Requirement:text Level_Description:text) Icon:sprite Lock Complete(complete_:sprite) " +
            "Timer(Timer:text Timer_Description:text) State:sprite btn_BuildingInfo:button Holder)";
        // A fresh GameSave is made only to read its initial building list. The list's names and
        // order decide the strips.
        BuildingInfo[] list = new GameSave().buildingList;
        // Building i is placed at x = 5i, so the third one, i = 2, sits at x 10.
        b.building_Transforms = list.Select((info, i) => Tree(b.building_Transform, info.name + "@" + i * 5 + ",0" + building)).ToArray();
        // One btn_BuildingInfo per building, in list order.
        b.buttons = Take();
        // The info pop; its action button (renamed btn_Upgrade / btn_Speed / btn_Apply / btn_Sync_Building)
        // is button_Transform's parent.
        string[] infos = { "Description", "Coin_Bot", "Timer", "Before", "After", "Capacity", "C_Level_Description", "C_Level", "Level_Description", "Level", "Title", "Requirement", "Cost" };
        // The inner Tree creates the inactive pop_Obj and returns it, so pop_Transform is built
        // under it.
        b.pop_Transform = Tree(Tree(b.transform, "pop_Obj:off"), "pop_Transform(Title:sprite Picture:sprite Requirement Gem Exp Lock Texts(" +
            string.Join(" ", infos.Select(n => n + ":text")) + ") btn_Upgrade:button(Word:sprite) btn_Exit:button)");
        Transform p = b.pop_Transform;
        b.pop_Obj = p.parent.gameObject;
        b.title_Sprite = At<tk2dSprite>(p, "Title"); b.buildingInfo_Sprite = At<tk2dSprite>(p, "Picture");
        b.requirement_Transform = At(p, "Requirement"); b.gem_Transform = At(p, "Gem"); b.exp_Transform = At(p, "Exp");
        b.lock_Transforms = new[] { At(p, "Lock") };
        // The text meshes follow the order of infos, so index 0 is Description and index 12 is
        // Cost.
        b.buildingInfo_TextMeshes = infos.Select(n => At<TextMesh>(p, "Texts/" + n)).ToArray();
        b.button_Transform = At(p, "btn_Upgrade/Word");
        // Only btn_Upgrade and btn_Exit remain in made, because the building buttons were taken
        // above.
        b.pop_Buttons = Take();
        b.mask_Transform = Tree(Tree(b.transform, "mask_Obj:off"), "mask_Transform");
        // mask_Obj is reached through its child, as Tree returned mask_Transform.
        b.mask_Obj = b.mask_Transform.parent.gameObject;
    }

    static void GamePlay(Menu menu)
    {
        // hit nodes add a collider and sprite but no tk2dButton, so GamePlay takes no button list.
        GamePlay gp = Root<GamePlay>("GamePlay");
        gp.menu_Obj = menu.gameObject;                 // the lobby is hidden while a game is on
        gp.gamePlay_Obj = Go("gamePlay_Obj", gp.transform);
        GamePlayManager g = Script<GamePlayManager>(Go("GamePlayManager", gp.gamePlay_Obj.transform));  // its Awake hides its parent
        gp.gamePlay_Manager = g;
        // Children the manager lays out or counts; the player's buttons are colliders the touch ray
        // hits in front of the cards: play, pass, reset and tip at the bottom right, the hand types
        // along the bottom bar, hide and setting apart.
        Transform t = g.transform;
        Tree(t, "Corner(u_Left b_Left u_Right b_Right) Third(u_Left b_Left u_Right b_Right) Curtain(Left(Edge:sprite) Right(Edge:sprite)) " +
            "First(Left Right) Second(Left Right) CPU_1_Table(Effects Pass Clear) CPU_2_Table(Effects Pass Clear) CPU_3_Table(Effects Pass Clear) " +
            "Player_Table(Effects Pass Clear YouWin) Dragon_Cards(YouWin) CPU_1(CPU_1_Avatar:avatar Arrow) CPU_2(CPU_2_Avatar:avatar Arrow) " +
            "CPU_3(CPU_3_Avatar:avatar Arrow) Bottom_Right(btn_Play:hit@-0.8,0.35(Left:sprite Right:sprite btn_word_card_:sprite) " +
            "btn_Pass:hit@-1.7,0.35(Left:sprite Right:sprite btn_word_pass:sprite) btn_Reset:hit@-2.6,0.35(Left:sprite Right:sprite) " +
            "btn_Tip:hit@-3.5,0.35(Left:sprite Right:sprite)) Bottom_Bar(Bottom(btn_Pair:hit@-2.2,0.3 btn_Toak:hit@-1.4,0.3 " +
            "btn_Straight:hit@-0.6,0.3 btn_Flush:hit@0.2,0.3 btn_FullHouse:hit@1,0.3 btn_Foak:hit@1.8,0.3 btn_SF:hit@2.6,0.3 " +
            "btn_Dragon:hit@3.4,0.3) btn_Hide:hit@-2.2,0.9) btn_Setting:hit@5.2,2.8");
        g.corner_Transform = At(t, "Corner"); g.third_Transform = At(t, "Third"); g.curtain_Transform = At(t, "Curtain");
        g.first_Transform = At(t, "First"); g.second_Transform = At(t, "Second");
        g.cpu_1_TableTransform = At(t, "CPU_1_Table"); g.cpu_2_TableTransform = At(t, "CPU_2_Table"); g.cpu_3_TableTransform = At(t, "CPU_3_Table");
        g.playerTableTransforms = At(t, "Player_Table"); g.dragonCards_Transform = At(t, "Dragon_Cards");
        g.cpu_1_Transform = At(t, "CPU_1"); g.cpu_2_Transform = At(t, "CPU_2"); g.cpu_3_Transform = At(t, "CPU_3");
        g.bottom_Left_Transform = At(t, "Bottom_Right"); g.bottom_Transform = At(t, "Bottom_Bar");
        // These fields take the hit objects' Transforms, which carry the sprite the hit kind
        // added.
        g.btn_Play_Sprite = At(t, "Bottom_Right/btn_Play"); g.btn_Pass_Sprite = At(t, "Bottom_Right/btn_Pass");
        g.btn_Reset_Sprite = At(t, "Bottom_Right/btn_Reset"); g.btn_Tip_Sprite = At(t, "Bottom_Right/btn_Tip");
        Transform bar = At(t, "Bottom_Bar/Bottom");
        g.btn_Pair_Transform = At(bar, "btn_Pair"); g.btn_Toak_Transform = At(bar, "btn_Toak"); g.btn_Straight_Transform = At(bar, "btn_Straight");
        g.btn_Flush_Transform = At(bar, "btn_Flush"); g.btn_FullHouse_Transform = At(bar, "btn_FullHouse"); g.btn_Foak_Transform = At(bar, "btn_Foak");
        g.btn_SF_Transform = At(bar, "btn_SF"); g.btn_Dragon_Transform = At(bar, "btn_Dragon");
        g.localization_Sprites = new[] { At<tk2dSprite>(g.btn_Play_Sprite, "btn_word_card_") };   // name + language
        // The child's sprite becomes btn_word_card_EN_US, its tree name with a language suffix.
        g.localization_Sprites[0].SetSprite("btn_word_card_EN_US");
    }

    static void GameOver()
    {
        GameOver go = Root<GameOver>("GameOver");
        go.gameOver_Obj = Page(go, "gameOver_Obj");
        // GameOverManager sits on the page object itself, not on the GameOver root.
        GameOverManager m = Script<GameOverManager>(go.gameOver_Obj);
        go.gameOver_Manager = m;
        // Result lines: fixed children plus slots "1".."6", each holding a TextMesh of its own name
        // with a "Number"; slot "5" has an "Icon". BackgroundQuery puts Next and ScreenShot at y -3.4.
        string row = ":anim(Line Name:text Frame:sliced End:text Card " + string.Join(" ", Enumerable.Range(1, 6).Select(i => i + "(" + i + ":text(Number:text)" + (i == 5 ? " Icon" : "") + ")")) + ")";
        string lines = "(" + string.Join(" ", Enumerable.Range(1, 5).Select(i => "Line_" + i)) + ")";
        Transform page = go.gameOver_Obj.transform;
        // Buttons sits at y 0.6, so btn_Next and btn_ScreenShot, at local y -3.4, end at y -2.8
        // within gameOver_Transform. Gem:off:anim is split into both kinds.
        Tree(page, "end_Transform(btn_End:button) gameOver_Transform(Player" + row + " CPU_1" + row + " CPU_2" + row + " CPU_3" + row +
            " Reward(Text Congrat Value) Gem:off:anim Buttons@0,0.6(btn_Next:button@-1.5,-3.4 btn_ScreenShot:button@1.5,-3.4 btn_Sure:button@4,-3.4)) " +
            "Player_Lines" + lines + " CPU_1_Lines" + lines + " CPU_2_Lines" + lines + " CPU_3_Lines" + lines);
        Transform r = go.gameOver_Transform = At(page, "gameOver_Transform");
        // The winner's banner (placed over the winner's column), faded by its clip through Transparency.
        m.win_Transform = Tree(m.transform, "win_Transform:off:anim(Frame:sprite Ribbon:sprite Text:sprite)");
        Transparency banner = Script<Transparency>(m.win_Transform.gameObject);
        banner.frameSprite = At<tk2dSprite>(m.win_Transform, "Frame"); banner.ribbonSprite = At<tk2dSprite>(m.win_Transform, "Ribbon");
        banner.textSprite = At<tk2dSprite>(m.win_Transform, "Text"); banner.alphaValue = 1;
        go.end_Transform = At(page, "end_Transform");
        m.player_Transform = At(r, "Player"); m.cpu_1_Transform = At(r, "CPU_1"); m.cpu_2_Transform = At(r, "CPU_2"); m.cpu_3_Transform = At(r, "CPU_3");
        // TextCheck collapses the slots; the seat's GameOver_Loser_In clip opens them again.
        var rowsIn = new AnimationClip { name = "GameOver_Loser_In" };
        // Curve paths are relative to the object that carries the Animation. Here "1".."6" name
        // the seat's slot children, and each is scaled in x and y from 0 to 1 over half a second.
        for (int i = 1; i <= 6; i++) { rowsIn.SetCurve("" + i, typeof(Transform), "localScale.x", AnimationCurve.Linear(0, 0, 0.5f, 1)); rowsIn.SetCurve("" + i, typeof(Transform), "localScale.y", AnimationCurve.Linear(0, 0, 0.5f, 1)); }
        // Each seat's Animation comes from the :anim at the head of row.
        foreach (Transform seat in new[] { m.player_Transform, m.cpu_1_Transform, m.cpu_2_Transform, m.cpu_3_Transform }) seat.GetComponent<Animation>().AddClip(rowsIn, rowsIn.name);
        m.player_Line_Obj = Obj(page, "Player_Lines"); m.cpu_1_Obj = Obj(page, "CPU_1_Lines"); m.cpu_2_Obj = Obj(page, "CPU_2_Lines"); m.cpu_3_Obj = Obj(page, "CPU_3_Lines");
        // Gem got its Animation from the anim kind in its tree entry.
        m.rewardTransform = At(r, "Reward"); m.gem_Obj = Obj(r, "Gem"); m.gem_Anim = m.gem_Obj.GetComponent<Animation>();
        m.nextTransform = At(r, "Buttons/btn_Next"); m.screenShotTransform = At(r, "Buttons/btn_ScreenShot");
        // Four buttons: btn_End, btn_Next, btn_ScreenShot, btn_Sure.
        go.buttons = Take();
    }

    static void PopUp()
    {
        PopUp p = Root<PopUp>("PopUp");
        p.popUp_Obj = Page(p, "popUp_Obj");
        // mask_Obj is a sibling of the page under the PopUp root and is inactive from the start.
        p.mask_Obj = Tree(p.transform, "mask_Obj:off").gameObject;
        // The labels are the "Text" under each button; UpdateButton places the buttons.
        p.popUp_Transform = Tree(p.popUp_Obj.transform, "popUp_Transform(Text:text btn_Yes:button(Text:text) btn_No:button(Text:text) btn_Leave:button(Text:text))");
        p.popUp_TextMesh = At<TextMesh>(p.popUp_Transform, "Text");
        p.yes_Transform = At(p.popUp_Transform, "btn_Yes"); p.no_Transform = At(p.popUp_Transform, "btn_No"); p.leave_Transform = At(p.popUp_Transform, "btn_Leave");
        // Three buttons: btn_Yes, btn_No, btn_Leave.
        p.buttons = Take();
    }

    static void Toast()
    {
        Toast t = Root<Toast>("Toast");
        // The toast's parent group moves under the caller and is detached again when hidden.
        t.toast_Transform = Tree(Tree(t.transform, "Toast_Group"), "toast_Transform:off(Background:sprite Text:text)");
        t.toast_Obj = t.toast_Transform.gameObject;
        t.toast_Sprite = At<tk2dSprite>(t.toast_Transform, "Background");
        t.toast_TextMesh = At<TextMesh>(t.toast_Transform, "Text");
    }

    // ---- pooled prefabs ----
    static void Prefabs(SpawnPool pool)
    {
        // Shared by the Leaderboard and Comp_Rank rows. Texts:queue adds a SetRenderQueue script,
        // so each instance has a script for Done to fill.
        const string rank = "Profile:avatar Frame(Background:sliced) s_Icon:sprite Country:sprite Icon:sprite Texts:queue(Rank:text Name:text Value:text)";
        // Shared by the Ally and Add_Ally rows.
        const string backgrounds = "Backgrounds(Background:sliced Name(Text:text) Level(Text:text)) Profile:avatar";
        // The card's sprite, collider and tag are on its "Card" child.
        pool.RegisterPrefab("Card", () => Done(Make("Card", "Card:sprite+collider(Number:sprite Suit:sprite Suit_A:sprite)")));
        pool.RegisterPrefab("History", () => Done(Make("History", "Texts:queue(Date:text Time:text Score:text) Win Lost Frame(Background:clipped)")));
        // A row's name is its rank, which OpponentInfo reads from its button's parent.
        pool.RegisterPrefab("Leaderboard", () =>
        {
            GameObject row = Make("Leaderboard", rank + " btn_Opponent:button");
            // The row holds one button, so Take()[0] is btn_Opponent.
            Script<OpponentInfo>(Obj(row.transform, "btn_Opponent")).self_Button = Take()[0];
            return Done(row);
        });
        pool.RegisterPrefab("Comp_Rank", () => Done(Make("Comp_Rank", rank)));
        pool.RegisterPrefab("Ally", () =>
        {
            GameObject row = Make("Ally", backgrounds + " Request(Text:text Buttons(btn_Respond:button(Sure_:sprite) btn_Ignore:button(Ignore_:sprite) uid:text) " +
                "Ignored(Text:text)) Friend(Icon:sprite Value:text Description:text Gem(Value:text) btn_Heart:button btn_Unfriend:button(uid:text))");
            // Four buttons in order: btn_Respond, btn_Ignore, btn_Heart, btn_Unfriend.
            Script<AllianceButton>(row).buttons = Take();
            return Done(row);
        });
        pool.RegisterPrefab("Add_Ally", () =>
        {
            GameObject row = Make("Add_Ally", backgrounds + " Invite(btn_Invite:button uid:text) Invited(Text:text)");
            // btn_Invite is the row's only button.
            Script<AddButton>(row).buttons = Take();
            return Done(row);
        });
        // The frame id is the name of btn_Purchase's parent.
        pool.RegisterPrefab("AvatarFrame", () =>
        {
            GameObject frame = Make("AvatarFrame", "Profile:avatar Price(Price:text Icon:sprite) LevelRequirement:text btn_Purchase:button@0,-1.4(Text:sprite Background:sprite)");
            // btn_Purchase is the frame's only button and carries its own script.
            Script<BuyAvatarFrame>(Obj(frame.transform, "btn_Purchase")).self_Button = Take()[0];
            return Done(frame);
        });
    }

    // A prefab instance is built by Make, its scripts added, then Done.
    static GameObject Make(string name, string tree)
    {
        // Only made is cleared. Scripts still pending stay queued, and Done deserializes them
        // together with the prefab's own.
        made.Clear();
        // The prefab root has no parent.
        GameObject root = Go(name);
        Tree(root.transform, tree);
        return root;
    }

    static GameObject Done(GameObject root)
    {
        made.Clear();
        // Card has no script-adding kind, so for it this loop has nothing to fill unless scripts
        // were pending.
        foreach (MonoBehaviour s in scripts) Deserialize(s);
        scripts.Clear();
        return root;
    }

    // ---- building blocks ----
    static Camera Cam()
    {
        // The MainCamera tag is what lets Unity's Camera.main find this camera.
        GameObject go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.position = new Vector3(0, 0, -100);   // depth 100 (ViewportToWorldPoint) is z 0
        return go.AddComponent<Camera>();
    }

    static GameObject Go(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false, the local position stays zero under the parent. A later @
        // offset is therefore relative to the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Script<T>(GameObject go) where T : MonoBehaviour
    {
        // Every script added this way is queued for Deserialize.
        T s = go.AddComponent<T>();
        scripts.Add(s);
        return s;
    }

    /// <summary>
    /// A parentless object carrying one queued script.
    /// </summary>
    static T Root<T>(string name) where T : MonoBehaviour { return Script<T>(new GameObject(name)); }

    // A screen's content, hidden until its in-animation shows it.
    static GameObject Page(MonoBehaviour screen, string name) { return Tree(screen.transform, name + ":off").gameObject; }

    static tk2dButton[] Take()
    {
        // An empty list gives an empty array. Emptying made means each button is handed to at most
        // one screen.
        tk2dButton[] list = made.ToArray();
        made.Clear();
        return list;
    }

    /// <summary>
    /// A single material with no shader, named after the group.
    /// </summary>
    static Material[] Mats(string group) { return new[] { new Material((Shader)null) { name = group } }; }

    /// <summary>The child at that path (names of existing children only; a typo fails loudly).</summary>
    static Transform At(Transform root, string path)
    {
        // Each part is matched against direct children by exact name, and the first match wins.
        // For example, "Buttons/btn_More/Tip" goes down three levels.
        foreach (string part in path.Split('/'))
        {
            Transform next = null;
            for (int i = 0; i < root.childCount && next == null; i++) if (root.GetChild(i).name == part) next = root.GetChild(i);
            // The throw reads root.name before the assignment, so the message names the parent
            // that was searched, as in "layout: no Tip under btn_More".
            root = next ?? throw new InvalidOperationException("layout: no " + part + " under " + root.name);
        }
        return root;
    }

    /// <summary>
    /// The same walk as At, returning the named component of the node reached.
    /// </summary>
    static T At<T>(Transform root, string path) where T : Component { return At(root, path).GetComponent<T>(); }
    static GameObject Obj(Transform root, string path) { return At(root, path).gameObject; }
    /// <summary>
    /// Direct children only, in index order, which is the order Tree built them.
    /// </summary>
    static Transform[] Kids(Transform t) { return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray(); }

    /// <summary>Builds a tree under parent (notation at the top of the file); returns its first node.</summary>
    static Transform Tree(Transform parent, string spec)
    {
        // Parsing starts at the beginning of spec. Only the first top-level node is returned, but
        // its siblings are built too.
        int pos = 0;
        return Nodes(parent, spec, ref pos);
    }

    static Transform Nodes(Transform parent, string s, ref int pos)
    {
        // The first node created at this level, returned to the caller.
        Transform first = null;
        while (true)
        {
            while (pos < s.Length && s[pos] == ' ') pos++;
            // A ')' ends this level and is left for the caller to skip. The end of the string also
            // ends it.
            if (pos >= s.Length || s[pos] == ')') return first;
            int start = pos;
            while (pos < s.Length && ":@() ".IndexOf(s[pos]) < 0) pos++;
            GameObject go = Go(s.Substring(start, pos - start), parent);
            string[] kinds = new string[0];
            // Read stops only at "@() ", so "off:anim" comes back whole and is split into both
            // kinds.
            if (pos < s.Length && s[pos] == ':') kinds = Read(s, ref pos).Split('+', ':');
            if (pos < s.Length && s[pos] == '@')
            {
                // Two or three invariant-culture numbers. With two, z stays 0, so "@-0.8,0.35"
                // gives (-0.8, 0.35, 0).
                float[] v = Read(s, ref pos).Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                go.transform.localPosition = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            }
            // Kinds are applied after @ because hit reads the position it set and replaces only z.
            // They are applied before the children, so avatar's loop sees only its own two frames.
            foreach (string k in kinds) Kind(go, k);
            if (pos < s.Length && s[pos] == '(')
            {
                // Skips '(' and parses the children at one level deeper.
                pos++;
                Nodes(go.transform, s, ref pos);
                // Skips the ')' that ended the children.
                pos++;
            }
            // Deactivation comes last, once the node's components and whole subtree exist.
            if (kinds.Contains("off")) go.SetActive(false);
            if (first == null) first = go.transform;
        }
    }

    static string Read(string s, ref int pos)
    {
        // pos is first advanced past the ':' or '@' marker, so the token excludes it.
        int start = ++pos;
        while (pos < s.Length && "@() ".IndexOf(s[pos]) < 0) pos++;
        return s.Substring(start, pos - start);
    }

    static void Kind(GameObject go, string kind)
    {
        switch (kind)
        {
            // Kinds apply left to right, so in text+shader the TextMesh exists before the shader
            // step runs.
            case "text": go.AddComponent<TextMesh>(); break;
            case "tk": go.AddComponent<tk2dTextMesh>(); break;
            case "sprite": go.AddComponent<tk2dSprite>(); break;
            case "sliced": go.AddComponent<tk2dSlicedSprite>(); break;
            case "clipped": go.AddComponent<tk2dClippedSprite>(); break;
            case "tiled": go.AddComponent<tk2dTiledSprite>(); break;
            case "anim": go.AddComponent<Animation>(); break;
            case "collider": go.AddComponent<BoxCollider>(); break;
            case "queue": Script<SetRenderQueue>(go); break;
            case "order": Script<ChangeTextOrder>(go); break;
            case "shader":
                // The shader step needs the node's MeshRenderer, so it is written after text in
                // the tree strings. It gives ChangeTextRenderer a text shader and the renderer a
                // shaderless material named "Font".
                Script<ChangeTextRenderer>(go).textShader = Shader.Find("GUI/Text Shader");
                go.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "Font" };
                break;
            // Animated in Unity by the sign-in cell's clips; at rest fully opaque, showing "on".
            case "fade": Script<TransparencyAnimation>(go).alphaValue = 1; break;
            case "button":
                go.AddComponent<BoxCollider>();
                // Every button is a collider plus tk2dButton. Only this kind records into made for
                // Take.
                made.Add(go.AddComponent<tk2dButton>());
                break;
            case "avatar":
                // The frames are added as children before the node's own parenthesised children
                // are built, so the loop below touches only front_Frame and back_Frame.
                go.AddComponent<SpriteRenderer>();
                Tree(go.transform, "front_Frame back_Frame");
                foreach (Transform frame in go.transform) frame.gameObject.AddComponent<SpriteRenderer>();
                break;
            case "hit":
                // The x and y from @ are kept and z is forced to -30, nearer the camera than the
                // cards.
                Vector3 p = go.transform.localPosition;
                go.transform.localPosition = new Vector3(p.x, p.y, -30);
                go.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.5f, 1);
                // The sprite is named after the object itself, so btn_Pass shows sprite
                // "btn_Pass".
                go.AddComponent<tk2dSprite>().SetSprite(go.name);
                break;
            // Handled in Nodes after the children are built.
            case "off": break;
            // An unknown kind stops the build instead of being ignored.
            default: throw new InvalidOperationException("layout: unknown kind " + kind);
        }
    }

    /// <summary>
    /// What Unity's scene loading gives a script's serialized fields that the scene leaves empty:
    /// empty arrays, lists and strings; materials and clips are the scene's assets.
    /// </summary>
    static void Deserialize(MonoBehaviour script)
    {
        // Only fields declared on each type itself are read, and the loop walks up through base
        // types, stopping before MonoBehaviour.
        const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(flags))
            {
                // Readonly fields, NonSerialized fields, and non-public fields without
                // SerializeField are skipped.
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                // Value-type fields box to non-null and are always skipped. So are fields a
                // builder already set.
                if (f.GetValue(script) != null) continue;
                Type ft = f.FieldType;
                // Types not listed, such as Transform or GameObject, stay null here.
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (ft == typeof(Material)) v = new Material((Shader)null);
                else if (ft == typeof(AudioClip) || ft == typeof(AnimationClip)) v = Activator.CreateInstance(ft);
                // Unity objects are named after their field, so a null Material field named glow
                // gets a shaderless material named "glow".
                if (v is UnityEngine.Object o) o.name = f.Name;
                if (v != null) f.SetValue(script, v);
            }
    }
}
