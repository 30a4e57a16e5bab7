/*
 * Boots the whole game under xUnit and checks the start-up path: the logo fades in, textures load,
 * and the level moves from 0 to 1 and then 2. It also checks that the first start stores the
 * system language from LANG, and that a later start on the same saved data keeps it.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

public class BootTests
{
    [Fact]
    public void StartFadesTheLogoLoadsTexturesAndMovesOnToTheMainScene()
    {
        using var game = new Game();
        SpriteRenderer logo = Game.Root<Initialization>().logoSprite;
        game.Host.Wait(0.5f);
        Assert.InRange(logo.color.a, 0.3f, 0.7f);
        game.Host.Wait(1.5f);
        Assert.Equal(1f, logo.color.a);
        Assert.Equal(0, Engine.LoadedLevel);
        Assert.Null(GameMaterials.Menu_Materials[0].mainTexture);
        // By about 2 s the logo is fully shown, but level 0 is still loaded and the menu materials
        // have no texture yet; within 3 more seconds level 1 must load, by which time the logo is
        // faded out and all three material groups have textures.
        Assert.True(game.Host.WaitUntil(() => Engine.LoadedLevel == 1, 3));
        Assert.Equal(0f, logo.color.a);
        foreach (Material[] group in new[] { GameMaterials.Menu_Materials, GameMaterials.Coin_Materials, GameMaterials.Setting_Materials })
            Assert.NotNull(group[0].mainTexture);
        game.Host.Wait(0.9f);
        Assert.Equal(1, Engine.LoadedLevel);
        game.Host.Wait(0.2f);
        Assert.Equal(2, Engine.LoadedLevel);
    }

    [Fact]
    public void FirstStartTakesTheSystemLanguageAndLaterStartsKeepIt()
    {
        string lang = Environment.GetEnvironmentVariable("LANG");
        try
        {
            // LANG stands for the system language here; the finally block puts back the old value
            // so other tests see it.
            Environment.SetEnvironmentVariable("LANG", "zh_TW.UTF-8");
            using (var game = new Game())
            {
                game.Host.Wait(0.1f);
                Assert.Equal("ZH_TW", GameVariables.Language);
                Assert.Equal(JalreTo.Language.ZH_TW, JalreTo.LanguageSetting);
                Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
                // new Game(game.Data) starts on the first game's saved data, so the stored ZH_TW
                // wins over the now-English LANG.
                using var again = new Game(game.Data);
                again.Host.Wait(0.1f);
                Assert.Equal("ZH_TW", GameVariables.Language);
            }
            // A game with fresh data reads LANG again and stores EN_US under the Language key.
            using var english = new Game();
            english.Host.Wait(0.1f);
            Assert.Equal("EN_US", GameVariables.Language);
            Assert.Equal("EN_US", ObscuredPrefs.GetString("Language", ""));
        }
        finally { Environment.SetEnvironmentVariable("LANG", lang); }
    }
}
