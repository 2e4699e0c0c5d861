using lormeRel;
using UnityEngine;
using Xunit;
using Program = GameStart.Program;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LogoFadesForFiveSecondsThenOpensTheUIScene()
        {
            Run.Boot();
            EngineLoop.Run(4.9f);
            Assert.Equal("Logo", Run.Scene);
            EngineLoop.Run(0.2f);
            Assert.Equal("UIScene", Run.Scene);
        }

        // Typed input reaches what a player's finger reaches: a button whose graphic is no raycast
        // target is passed over, and `call` runs neither the host's answers nor private handlers.
        [Fact]
        public void TypedInputReachesOnlyWhatAPlayerCan()
        {
            Run.Boot();
            EngineLoop.Run(6);
            Program.Call("ixbeNex.UIManager", "setNextView", "ui_view_city");
            Program.Call("ixbeNex.UIManager", "loadView");
            EngineLoop.Run(1);

            // The store's and the ad's answers grant nothing.
            Program.Call("MianCamera", "PauchesComplete", "4,1");
            Program.Call("ixbeNex.CityView", "AdsCallback", "True", "x");
            Assert.Equal(0, PlayerData.Diamond);

            // keyFight turns the fight button's raycast off: the second tap takes no more stamina.
            Program.Call("ixbeNex.CityView", "cellTouched", "null", "0");
            EngineLoop.Run(1);
            int phy = PlayerData.Phy;
            Assert.True(Program.Tap("UI_mission(Clone)/Canvas/btn_missionfight"));
            Assert.False(Program.Tap("UI_mission(Clone)/Canvas/btn_missionfight"));
            Assert.Equal(phy - 1, PlayerData.Phy);
        }
    }
}
