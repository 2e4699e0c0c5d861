using UnityEngine;
using Xunit;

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
    }
}
