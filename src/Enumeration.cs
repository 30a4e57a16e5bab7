// Tab
public enum Tab
{
    /// <summary>
    /// Default comes first, so it is value 0 and is what default(Tab) and unassigned Tab fields
    /// hold.
    /// </summary>
    Default, Main, Coin, Level, Rank, Rewards
};

// Page
public enum Page
{
    /// <summary>
    /// Values follow declaration order across all four lines; for example, Event01 is 19 here but 4
    /// in Action, so casting between these enums by integer does not keep the name.
    /// </summary>
    Default, Daily, Achievement, MainQuest, Quest, Main, All, HowToPlay,
    Coin, Level, Diamond, MainDaily, Other, MainPurchase, AvatarFrame,
    MainUpgrade, Titles, CoinUpgrade, MainEvent, Event01, Event02, Allies,
    Storage, Add
}

// Action
public enum Action
{
    Default, SignIn, Alliance, AllEvent, Event01, Event02, Building, RandomUser
};

// Difficulty
enum Difficulty
{
    /// <summary>
    /// With no access modifier this enum is internal; Easy is 0 and is the default.
    /// </summary>
    Easy, Hard
}

// Enum
public enum Achievement { Default, Played, Wins, Loses, Raised, Coins, Shares, Pair, TwoPair, ThreeOfAKind, Straight, FullHouse, Flush, FourOfAKind, StraightFlush, RoyalStraightFlush, KnockOuts, AllIn, ShowHand, Folded, LastIsTwo, LastIsFoak, LastIsFlush, LastIsFullHouse, LastIsStraight, EXP };
/// <summary>
/// Null is last (4), so default(HandOrder) is East, not Null.
/// </summary>
enum HandOrder { East, West, North, South, Null };

// Scene
public enum CurrentScene { Default, Initialization, Menu, Purchase, Rank, Quest, Friend, Leaderboard, Chest, SignIn, Daily, Level, Gameplay, GameOver, Titles, History, Setting, Rename, PopUpMessage, Personal, WIP, Building, Alliance, Events, Transition };
/// <summary>
/// The first 25 names match CurrentScene in the same order, so they share integer values; Tutorial
/// and Opponent have no match there.
/// </summary>
public enum Scene { Default, Initialization, Menu, Purchase, Rank, Quest, Friend, Leaderboard, Chest, SignIn, Daily, Level, Gameplay, GameOver, Titles, History, Setting, Rename, PopUpMessage, Personal, WIP, Building, Alliance, Events, Transition, Tutorial, Opponent };

// Coordinates
public enum CCCoordinate // Cocos2d Coordinate
{
    Local, World, Transform
};

// State
public enum State
{
    /// <summary>
    /// Values are positional, so adding a member before the end renumbers every later one.
    /// </summary>
    Default, Initialization, Transition, TextureLoading, LoadingComplete, Idle, WaitingForCallBack, Listening, ClosingUp, WaitingForAnimation, AutoReturning, VersionCheck, WaitingForResponse, WaitingForSignIn, QueryTreasure, LoadingSave, GettingName, LoadingProfile, LoadingHistory, LoadingAvatarFrames, FinalSetUp, EnteringMenu, QueryIAB, QuerySubscription, SignInCheck, AllianceCheck, WaitingForAlliance, EnteringGamePlay, MenuEntered, WaitingForMenuAnimation, Reset, QueryInvite, QueryLeaderboards, QuerySignIn, GamePlayEntered, WaitingForUpgrade, Up, Down,
    /// <summary>
    /// Numbering continues from the line above, so Playing comes right after Down.
    /// </summary>
    Playing, InitializingSetting, TransitionSetting, CloseSetting, LeavingGamePlay, EnteringGameOver, ShowAd, Calculating, NextGame, WaitingForCalculation, QueryBuilding, Requesting, QueryAlliance, QueryEvent01, QueryEvent02, Giveaway, Competition
};

// Building Action
public enum BuildingAction { Upgrade, UpgradeImmediately, Apply, Sync };

// Chest State
public enum ChestState { Default, CanOpen, Opened, Closed }

// Message
public enum Message
{
    Default, RenameError, Rename, FreeRename, LeaveGame, NoNetwork, FreeQuestChange, GemQuestChange,
    NoGem, ExchangeCoin, StorageGoldReturn, NoAction, ReturnToBuildingPop, BuyFrame, JalreTo,
    Lobby, LobbyPurchase, Unfriend, LeaveGameplay, NextGame, NextGameAdd, NextLevel, GoToCoin, NotEnoughCoin
}
